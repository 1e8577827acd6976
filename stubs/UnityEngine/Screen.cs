// Part of the engine stand-in (Unity is not rebuilt): the screen, whose size the host sets.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public static class Screen
    {
        private static int s_width = 1920;
        private static int s_height = 1080;

        public static int width
        {
            get { return s_width; }
        }

        public static int height
        {
            get { return s_height; }
        }

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        internal static void SetSize(int width, int height)
        {
            s_width = width;
            s_height = height;
        }
    }
}
