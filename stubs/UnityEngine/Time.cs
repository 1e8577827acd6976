// Part of the engine stand-in (Unity is not rebuilt): game time, advanced by EngineHost by a fixed step
// per frame (nothing reads the wall clock).
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;
        internal static double s_unscaledTime;
        internal static double s_fixedTime;
        internal static float s_deltaTime;
        internal static float s_unscaledDeltaTime;
        internal static int s_frameCount;
        internal static bool s_inFixedUpdate;
        private static float s_timeScale = 1f;
        private static float s_fixedDeltaTime = 0.02f;

        public static float time
        {
            get { return s_inFixedUpdate ? (float)s_fixedTime : (float)s_time; }
        }

        public static float deltaTime
        {
            get { return s_inFixedUpdate ? s_fixedDeltaTime : s_deltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_unscaledDeltaTime; }
        }

        public static float fixedDeltaTime
        {
            get { return s_fixedDeltaTime; }
            set { s_fixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
        }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }

        public static int frameCount
        {
            get { return s_frameCount; }
        }

        // Simulated: host frames, not the wall clock.
        public static float realtimeSinceStartup
        {
            get { return (float)s_unscaledTime; }
        }

        internal static void Reset()
        {
            s_time = 0;
            s_unscaledTime = 0;
            s_fixedTime = 0;
            s_deltaTime = 0f;
            s_unscaledDeltaTime = 0f;
            s_frameCount = 0;
            s_inFixedUpdate = false;
            s_timeScale = 1f;
            s_fixedDeltaTime = 0.02f;
        }
    }
}
