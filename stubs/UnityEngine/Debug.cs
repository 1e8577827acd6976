// Part of the engine stand-in (Unity is not rebuilt): the log. Lines go to the console with their level
// and to EngineHost.LogMessage.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("Log", "[LOG] ", ToText(message));
        }

        public static void LogWarning(object message)
        {
            Write("Warning", "[WARNING] ", ToText(message));
        }

        public static void LogError(object message)
        {
            Write("Error", "[ERROR] ", ToText(message));
        }

        public static void LogException(Exception exception)
        {
            // Exceptions are reported with the level "Error", whereas Unity logs them with their
            // own LogType.Exception.
            Write("Error", "[ERROR] ", exception == null ? "null" : exception.ToString());
        }

        private static string ToText(object message)
        {
            if (message == null)
                return "Null";
            Object o = message as Object;
            if ((object)o != null && o._destroyed)
                return "null";
            return message.ToString();
        }

        private static void Write(string level, string prefix, string text)
        {
            Console.WriteLine(prefix + text);
            EngineHost.RaiseLog(level, text);
        }
    }
}
