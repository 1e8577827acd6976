// Part of the engine stand-in (Unity is not rebuilt): random numbers, seedable with InitState.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_random = new System.Random();

        public static void InitState(int seed)
        {
            s_random = new System.Random(seed);
        }

        // Inclusive of both ends, as Unity's float Range.
        public static float Range(float min, float max)
        {
            return min + (float)(s_random.NextDouble() * (max - min));
        }

        // Max exclusive, as Unity's int Range; returns min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min)
                return min;
            return s_random.Next(min, max);
        }
    }
}
