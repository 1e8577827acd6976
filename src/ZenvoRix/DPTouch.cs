using UnityEngine;

namespace ZenvoRix
{
    /// <summary>
    /// One finger on the screen, from touch down to touch up. DPInput keeps the same object for the
    /// finger's whole touch and updates it each frame, so it can be compared and held.
    /// </summary>
    public class DPTouch
    {
        public int fingerId;

        /// <summary>Screen position where the finger went down.</summary>
        public Vector2 startPosition;

        /// <summary>Screen position now.</summary>
        public Vector2 touchPosition;

        /// <summary>Screen movement since the previous frame.</summary>
        public Vector2 deltaPosition;

        public DPTouch(int fingerId, Vector2 position)
        {
            this.fingerId = fingerId;
            startPosition = position;
            touchPosition = position;
            deltaPosition = Vector2.zero;
        }
    }
}
