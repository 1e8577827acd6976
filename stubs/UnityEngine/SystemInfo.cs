// Part of the engine stand-in (Unity is not rebuilt): facts about the device (a fixed, plain device).
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel
        {
            get { return "Engine stand-in device"; }
        }
    }
}
