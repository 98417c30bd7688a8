// Stand-in for Unity's engine (UnityEngine.Input): keys, mouse and scroll wheel, set by the host for each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> previous = new HashSet<KeyCode>();

        public static Vector3 mousePosition;
        /// <summary>Host side: how far the wheel moves on the next frame.</summary>
        public static float scrollWheel;

        /// <summary>Host side: the keys held from now on; KeyCode.Mouse0 is the left button.</summary>
        public static void Hold(IEnumerable<KeyCode> keys) { held = new HashSet<KeyCode>(keys); }

        internal static void EndFrame()
        {
            previous = new HashSet<KeyCode>(held);
            scrollWheel = 0f;
        }

        internal static void Clear()
        {
            held.Clear();
            previous.Clear();
            scrollWheel = 0f;
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !previous.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return previous.Contains(KeyCode.Mouse0 + button) && !GetKey(KeyCode.Mouse0 + button); }

        public static float GetAxis(string axisName)
        {
            if (axisName != "Mouse ScrollWheel")
            {
                throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
            return scrollWheel;
        }
    }
}
