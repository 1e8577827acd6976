namespace DP
{
    /// <summary>
    /// Logger of the DP libraries; it writes through the game's logger.
    /// </summary>
    public static class Logger
    {
        public static void Log(object message)
        {
            AR.Logger.Log(message);
        }

        public static void LogWarning(object message)
        {
            AR.Logger.LogWarning(message);
        }

        public static void LogError(object message)
        {
            AR.Logger.LogError(message);
        }
    }
}
