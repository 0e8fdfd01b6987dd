// Stand-in for UnityEngine.Debug: one line per message on standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        static void Write(string level, object message)
        {
            // Line breaks become " | ", while Unity's console keeps multi-line messages.
            Console.Error.WriteLine(level + (message ?? "Null").ToString().Replace("\r", "").Replace("\n", " | "));
        }
    }
}
