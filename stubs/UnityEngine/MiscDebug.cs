// Stand-in for the Unity engine (UnityEngine): Debug (log to stderr only when GAME_DEBUG is set) and Gizmos (state only).
using System;

namespace UnityEngine
{
    /// <summary>Logging; silent unless the GAME_DEBUG environment variable is set.</summary>
    public static class Debug
    {
        public static void LogWarning(object message) { Write("Warning: ", message); }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        private static void Write(string prefix, object message)
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DEBUG")))
                Console.Error.WriteLine(prefix + message);
        }
    }

    /// <summary>Editor gizmo drawing; keeps the colour and draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
