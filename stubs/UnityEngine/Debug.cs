// Stand-in for UnityEngine.Debug (Unity engine): each call writes one line to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }

        /// <summary>Not Unity API: how many errors and exceptions were logged since the last reset.</summary>
        public static int ErrorCount { get; internal set; }

        private static void Write(string level, object message)
        {
            var text = (message == null ? "Null" : message.ToString()).Replace('\n', ' ').Replace('\r', ' ');
            Console.Error.WriteLine(level + text);
        }

        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { ErrorCount++; Write("Error: ", message); }
        public static void LogError(object message, Object context) { ErrorCount++; Write("Error: ", message); }
        public static void LogException(Exception exception) { ErrorCount++; Write("Exception: ", exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
    }
}
