// Part of the engine stand-in (Unity is not rebuilt): facts about the device (a fixed, plain device).
namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }

    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return "Engine stand-in device"; }
        }

        public static string deviceName
        {
            get { return "stand-in"; }
        }

        public static string deviceUniqueIdentifier
        {
            get { return "00000000-0000-0000-0000-000000000000"; }
        }

        public static DeviceType deviceType
        {
            get { return DeviceType.Handheld; }
        }

        public static string operatingSystem
        {
            get { return "Android OS (engine stand-in)"; }
        }

        public static int systemMemorySize
        {
            get { return 4096; }
        }

        public static int graphicsMemorySize
        {
            get { return 1024; }
        }

        public static int maxTextureSize
        {
            get { return 8192; }
        }

        public static bool supportsGyroscope
        {
            get { return false; }
        }
    }
}
