// Stand-in for UnityEngine.StackTraceUtility (Unity engine): the stack trace of the calling thread.
using System;

namespace UnityEngine
{
    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() { return Environment.StackTrace; }
    }
}
