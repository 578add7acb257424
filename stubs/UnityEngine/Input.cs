// Stand-in for UnityEngine.Input (Unity engine): keys held and released by the host, arrow/WASD axes.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static HashSet<KeyCode> up = new HashSet<KeyCode>();

        /// <summary>True while any key or mouse button is held.</summary>
        public static bool anyKey { get { return held.Count > 0; } }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        /// <summary>True in the frame the key went down.</summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        /// <summary>True in the frame after the key was released.</summary>
        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal")
                return Direction(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A);
            if (axisName == "Vertical")
                return Direction(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S);
            return 0;
        }

        private static float Direction(KeyCode plus, KeyCode plus2, KeyCode minus, KeyCode minus2)
        {
            return (GetKey(plus) || GetKey(plus2) ? 1 : 0) - (GetKey(minus) || GetKey(minus2) ? 1 : 0);
        }

        public static string[] GetJoystickNames()
        {
            return new string[0];
        }

        /// <summary>Host: the key goes down now and stays held until Release.</summary>
        public static void Press(KeyCode key)
        {
            if (held.Add(key))
                down.Add(key);
        }

        /// <summary>Host: the key is let go; GetKeyUp reports it in the next frame.</summary>
        public static void Release(KeyCode key)
        {
            if (held.Remove(key))
                up.Add(key);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void ResetState()
        {
            held.Clear();
            down.Clear();
            up.Clear();
        }
    }
}
