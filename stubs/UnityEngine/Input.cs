// Part of the engine stand-in (Unity is not rebuilt): input as the host sets it. EngineHost.SetTouches
// gives what Input reports during the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    // Subset of Unity's key codes (same values).
    public enum KeyCode
    {
        Escape = 27
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }

        public Touch(int fingerId, Vector2 position, TouchPhase phase) : this()
        {
            this.fingerId = fingerId;
            this.position = position;
            this.phase = phase;
        }

        public Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase) : this(fingerId, position, phase)
        {
            this.deltaPosition = deltaPosition;
        }
    }

    public static class Input
    {
        private static Touch[] s_pending;
        private static Touch[] s_current = new Touch[0];
        private static List<KeyCode> s_pendingKeys;
        private static List<KeyCode> s_keys = new List<KeyCode>();

        public static int touchCount
        {
            get { return s_current.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_current.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_current.Length)
                throw new UnityException("Index out of bounds.");
            return s_current[index];
        }

        // Keys: pressed for one frame when set through SetPendingKeys (the Android back button is Escape).
        public static bool GetKeyDown(KeyCode key)
        {
            return s_keys.Contains(key);
        }

        internal static void SetPendingKeys(params KeyCode[] keys)
        {
            s_pendingKeys = new List<KeyCode>(keys ?? new KeyCode[0]);
        }

        internal static void SetPending(Touch[] touches)
        {
            s_pending = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        // Start of a frame: the touches that the host set become current (none if it set none).
        internal static void BeginFrame()
        {
            s_current = s_pending ?? new Touch[0];
            s_pending = null;
            s_keys = s_pendingKeys ?? new List<KeyCode>();
            s_pendingKeys = null;
        }

        internal static void Reset()
        {
            s_pending = null;
            s_current = new Touch[0];
            s_pendingKeys = null;
            s_keys = new List<KeyCode>();
        }
    }
}
