// Stand-in for the Unity engine (UnityEngine): Input (keys and mouse position), values the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Keyboard and mouse state; the host sets keys with SetKey and calls Tick() at the start of every frame.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Set = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_Previous = new HashSet<KeyCode>();

        /// <summary>Mouse position in screen pixels, set by the host.</summary>
        public static Vector3 mousePositionValue;

        public static Vector3 mousePosition { get { return mousePositionValue; } }

        /// <summary>Presses or releases a key; it shows from the next Tick().</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) s_Set.Add(key); else s_Set.Remove(key);
        }

        /// <summary>Takes this frame's key state and its Down/Up edges against the last frame.</summary>
        public static void Tick()
        {
            HashSet<KeyCode> previous = s_Held;
            s_Held = s_Previous;
            s_Previous = previous;
            s_Held.Clear();
            s_Held.UnionWith(s_Set);
        }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
    }
}
