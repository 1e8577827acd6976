// Part of the engine stand-in (Unity is not rebuilt): application facts. The host sets
// persistentDataPath; the platform is a fixed device platform.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        private static string s_persistentDataPath;

        // The game runs as on a phone (Android): no editor-only branches.
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static int targetFrameRate { get; set; } = -1;

        // Folder beside the program (its copied data files live in dataPath/Resources).
        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                    SetPersistentDataPath(Path.Combine(Directory.GetCurrentDirectory(), "persistent-data"));
                return s_persistentDataPath;
            }
        }

        internal static void SetPersistentDataPath(string path)
        {
            string full = Path.GetFullPath(path).TrimEnd('/', '\\');
            Directory.CreateDirectory(full);
            s_persistentDataPath = full;
            PlayerPrefs.OnDataPathChanged();
        }
    }
}
