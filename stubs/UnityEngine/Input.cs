// Part of the engine stand-in (Unity is not rebuilt): input as the host sets it. EngineHost.SetTouches
// gives what Input reports during the next frame; the mouse follows the first touch.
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
        Escape = 27    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }

        public Touch(int fingerId, Vector2 position, TouchPhase phase) : this()
        {
            this.fingerId = fingerId;
            this.position = position;
            rawPosition = position;
            this.phase = phase;
            tapCount = 1;
            pressure = 1f;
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
        private static bool s_mouseHeld;
        private static bool s_mouseDown;
        private static bool s_mouseUp;
        private static Vector3 s_mousePosition;
        private static List<KeyCode> s_pendingKeys;
        private static List<KeyCode> s_keys = new List<KeyCode>();
        private static List<KeyCode> s_keysUp = new List<KeyCode>();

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
            List<KeyCode> previous = s_keys;
            s_keys = s_pendingKeys ?? new List<KeyCode>();
            s_pendingKeys = null;
            s_keysUp = previous.FindAll(k => !s_keys.Contains(k));
            s_mouseDown = false;
            s_mouseUp = false;
            if (s_current.Length > 0)
            {
                Touch t = s_current[0];
                s_mousePosition = new Vector3(t.position.x, t.position.y, 0f);
                switch (t.phase)
                {
                    case TouchPhase.Began:
                        s_mouseDown = true;
                        s_mouseHeld = true;
                        break;
                    case TouchPhase.Moved:
                    case TouchPhase.Stationary:
                        s_mouseHeld = true;
                        break;
                    default:
                        if (s_mouseHeld)
                            s_mouseUp = true;
                        s_mouseHeld = false;
                        break;
                }
            }
            else if (s_mouseHeld)
            {
                s_mouseHeld = false;
                s_mouseUp = true;
            }
        }

        internal static void Reset()
        {
            s_pending = null;
            s_current = new Touch[0];
            s_mouseHeld = false;
            s_mouseDown = false;
            s_mouseUp = false;
            s_mousePosition = Vector3.zero;
            s_pendingKeys = null;
            s_keys = new List<KeyCode>();
            s_keysUp = new List<KeyCode>();
        }
    }
}
