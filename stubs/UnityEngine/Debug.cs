// Stand-in for UnityEngine.Debug (Unity engine): the console, and lines drawn nowhere.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Where the console goes; a host or a test may catch it.</summary>
        public static Action<string, string> logger = (level, text) => Console.WriteLine(level + text);

        public static void Log(object message) { logger("", message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { logger("Warning: ", message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { logger("Error: ", message == null ? "Null" : message.ToString()); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0) { }
    }
}
