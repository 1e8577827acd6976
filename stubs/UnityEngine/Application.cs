// Part of the engine stand-in (Unity is not rebuilt): application facts. The host sets
// persistentDataPath; the platform is a fixed device platform.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Spanish = 34,
        Unknown = 42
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

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static string version
        {
            get { return "1.0"; }
        }

        public static string productName
        {
            get { return "Game"; }
        }

        public static string identifier
        {
            get { return "com.game.app"; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        // Folder beside the program (its copied data files live in dataPath/Resources).
        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string temporaryCachePath
        {
            get { return Path.GetTempPath().TrimEnd('/', '\\'); }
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

        public static void Quit()
        {
            EngineHost.ApplicationQuit();
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }
    }
}
