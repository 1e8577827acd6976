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

        public static void SetFloat(string key, float value)
        {
            Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, "float");
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value)
        {
            Set(key, "string", value ?? "");
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            string v = Get(key, "string");
            return v ?? defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
                Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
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
