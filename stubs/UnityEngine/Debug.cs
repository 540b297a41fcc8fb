// Stand-in for UnityEngine.Debug (Unity engine): each call writes one line to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Not Unity API: how many errors and exceptions were logged since the last reset.</summary>
        public static int ErrorCount { get; internal set; }

        private static void Write(string level, object message)
        {
            var text = (message == null ? "Null" : message.ToString()).Replace('\n', ' ').Replace('\r', ' ');
            Console.Error.WriteLine(level + text);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { ErrorCount++; Write("Error: ", message); }
        public static void LogException(Exception exception) { ErrorCount++; Write("Exception: ", exception); }
    }
}
