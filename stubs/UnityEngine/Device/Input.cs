// Stand-in for the Unity engine (UnityEngine.Input, Touch, KeyCode): fed by the console (EngineConsole).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>
    /// Only six keys are defined, unlike Unity's KeyCode, which names many more; the values given
    /// match Unity's.
    /// </summary>
    public enum KeyCode { Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] current = new Touch[0];
        static bool held, down, up;
        static Vector3 mouse;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        /// <summary>
        /// Nothing reads this setting, and the console only ever sets a single touch.
        /// </summary>
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static Vector3 mousePosition { get { return mouse; } }

        public static Touch GetTouch(int index) { return current[index]; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        internal static void SetTouch(Vector2 position, TouchPhase phase)
        {
            current = new[] { new Touch { position = position, phase = phase } };
            mouse = position;
            down = phase == TouchPhase.Began;
            up = phase == TouchPhase.Ended;
            held = !up;
        }

        internal static void PressKey(KeyCode key) { keys.Add(key); }

        internal static void Clear()
        {
            current = new Touch[0];
            held = down = up = false;
            keys.Clear();
        }
    }
}
