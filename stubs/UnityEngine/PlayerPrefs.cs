// Part of the engine stand-in (Unity is not rebuilt): PlayerPrefs kept in a JSON file in
// Application.persistentDataPath, written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private class Entry
        {
            public string Type;
            public string Value;
        }

        private static Dictionary<string, Entry> s_values;
        private static string s_loadedFrom;

        internal static void OnDataPathChanged()
        {
            s_values = null;
            s_loadedFrom = null;
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        private static Dictionary<string, Entry> Values
        {
            get
            {
                string path = FilePath;
                if (s_values != null && s_loadedFrom == path)
                    return s_values;
                s_loadedFrom = path;
                s_values = new Dictionary<string, Entry>();
                if (File.Exists(path))
                {
                    try
                    {
                        Dictionary<string, Entry> read = JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(path));
                        if (read != null)
                            s_values = read;
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs file could not be read: " + e.Message);
                    }
                }
                return s_values;
            }
        }

        private static void Set(string key, string type, string value)
        {
            Entry e = new Entry();
            e.Type = type;
            e.Value = value;
            Values[key] = e;
            Save();
        }

        private static string Get(string key, string type)
        {
            Entry e;
            if (Values.TryGetValue(key, out e) && e.Type == type)
                return e.Value;
            return null;
        }

        /// <summary>
        /// Only int accessors exist here. Unity's PlayerPrefs also stores floats and strings
        /// (SetFloat, GetString and the like) and removes keys with DeleteKey and DeleteAll.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, "int");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void Save()
        {
            string path = FilePath;
            if (s_values == null || s_loadedFrom != path)
                return;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(s_values, Formatting.Indented));
        }
    }
}
