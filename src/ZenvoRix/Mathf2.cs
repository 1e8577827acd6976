namespace ZenvoRix
{
    /// <summary>
    /// Math helpers beside UnityEngine.Mathf.
    /// </summary>
    public static class Mathf2
    {
        /// <summary>
        /// A random integer from min to max, both included (UnityEngine.Random, so seedable).
        /// </summary>
        public static int BetterRandomInt(int min, int max)
        {
            if (max < min)
            {
                int swap = min;
                min = max;
                max = swap;
            }
            return UnityEngine.Random.Range(min, max + 1);
        }
    }
}
