// Stand-in for UnityEngine.Input (mouse and keys fed by the host; no touches), Touch, TouchPhase, KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static Vector3 mouse;
        internal static bool held;
        internal static int downFrame = -1, upFrame = -1;
        internal static readonly Dictionary<KeyCode, int> keys = new Dictionary<KeyCode, int>();

        public static Vector3 mousePosition { get { return mouse; } }
        /// <summary>
        /// Only button 0 is tracked, so the right and middle buttons always read false here, unlike
        /// Unity, which reports them too.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && downFrame == Engine.frame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && upFrame == Engine.frame; }
        public static bool GetKeyDown(KeyCode key) { return keys.TryGetValue(key, out var f) && f == Engine.frame; }
        public static bool multiTouchEnabled { get { return false; } }
        public static int touchCount { get { return 0; } }
        /// <summary>
        /// Returns an empty Touch for any index, where Unity throws for an index out of range.
        /// </summary>
        public static Touch GetTouch(int index) { return default(Touch); }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape = 27 }
}
