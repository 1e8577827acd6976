using UnityEngine;

namespace AR
{
    /// <summary>
    /// The game's logger. Always written qualified (AR.Logger) because UnityEngine has its own
    /// Logger type. Messages go to the engine log with their level.
    /// </summary>
    public static class Logger
    {
        public static void Log(object message)
        {
            Debug.Log(message);
        }

        public static void LogWarning(object message)
        {
            Debug.LogWarning(message);
        }

        public static void LogError(object message)
        {
            Debug.LogError(message);
        }
    }
}
