// Part of the engine stand-in (Unity is not rebuilt): the screen, whose size the host sets.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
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

        public static float dpi { get; set; } = 326f;

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static bool fullScreen { get; set; } = true;

        public static int sleepTimeout { get; set; }

        public static bool autorotateToPortrait { get; set; }

        public static bool autorotateToPortraitUpsideDown { get; set; }

        public static bool autorotateToLandscapeLeft { get; set; } = true;

        public static bool autorotateToLandscapeRight { get; set; } = true;

        public static Rect safeArea
        {
            get { return new Rect(0f, 0f, s_width, s_height); }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetSize(width, height);
            fullScreen = fullscreen;
        }

        internal static void SetSize(int width, int height)
        {
            s_width = width;
            s_height = height;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
