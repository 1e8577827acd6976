using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZenvoRix
{
    /// <summary>
    /// Turns the engine's touches into DPTouch events, once per frame: OnTouchDown when a finger
    /// goes down, OnTouching each frame while it stays down, OnTouchUp when it is lifted (or no
    /// longer reported). One per scene.
    /// </summary>
    public class DPInput : MonoBehaviour
    {
        private static DPInput _instance;

        private readonly Dictionary<int, DPTouch> _touches = new Dictionary<int, DPTouch>();
        private readonly List<int> _reportedFingers = new List<int>();
        private readonly List<int> _lostFingers = new List<int>();

        public event Action<DPTouch> OnTouchDown;
        public event Action<DPTouch> OnTouching;
        public event Action<DPTouch> OnTouchUp;

        /// <summary>
        /// The scene's input, found on first use if its Awake has not run yet; null without one.
        /// </summary>
        public static DPInput Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<DPInput>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The touch of that finger while it is down, else null.
        /// </summary>
        public static DPTouch GetTouch(int fingerId)
        {
            DPInput input = Instance;
            if (input == null)
            {
                return null;
            }
            DPTouch touch;
            input._touches.TryGetValue(fingerId, out touch);
            return touch;
        }

        protected void Awake()
        {
            if (_instance != null && _instance != this)
            {
                AR.Logger.LogWarning("Only one DPInput can be in a scene. This one is removed.");
                Destroy(this);
                return;
            }
            _instance = this;
        }

        protected void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        /// <summary>
        /// Drops every listener, e.g. those of the scene being left while a new one loads.
        /// </summary>
        public void CleanEvent()
        {
            OnTouchDown = null;
            OnTouching = null;
            OnTouchUp = null;
        }

        protected void Update()
        {
            _reportedFingers.Clear();
            int touchCount = Input.touchCount;
            for (int i = 0; i < touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                _reportedFingers.Add(touch.fingerId);
                HandleTouch(touch);
            }

            // A finger that is no longer reported was lifted without an Ended phase.
            _lostFingers.Clear();
            foreach (int fingerId in _touches.Keys)
            {
                if (!_reportedFingers.Contains(fingerId))
                {
                    _lostFingers.Add(fingerId);
                }
            }
            for (int i = 0; i < _lostFingers.Count; i++)
            {
                DPTouch lostTouch;
                if (_touches.TryGetValue(_lostFingers[i], out lostTouch))
                {
                    ReleaseTouch(lostTouch);
                }
            }
        }

        private void HandleTouch(Touch touch)
        {
            DPTouch dpTouch;
            bool known = _touches.TryGetValue(touch.fingerId, out dpTouch);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    if (known)
                    {
                        ReleaseTouch(dpTouch);
                    }
                    PressTouch(touch);
                    break;

                case TouchPhase.Moved:
                case TouchPhase.Stationary:
                    if (!known)
                    {
                        // The Began frame was missed: the finger counts as down from now.
                        PressTouch(touch);
                    }
                    else
                    {
                        MoveTouch(dpTouch, touch.position);
                        if (OnTouching != null)
                        {
                            OnTouching(dpTouch);
                        }
                    }
                    break;

                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    if (known)
                    {
                        MoveTouch(dpTouch, touch.position);
                        ReleaseTouch(dpTouch);
                    }
                    break;
            }
        }

        private void PressTouch(Touch touch)
        {
            DPTouch dpTouch = new DPTouch(touch.fingerId, touch.position);
            _touches[touch.fingerId] = dpTouch;
            if (OnTouchDown != null)
            {
                OnTouchDown(dpTouch);
            }
        }

        private static void MoveTouch(DPTouch dpTouch, Vector2 position)
        {
            dpTouch.deltaPosition = position - dpTouch.touchPosition;
            dpTouch.touchPosition = position;
        }

        /// <summary>
        /// The touch stays readable through GetTouch while OnTouchUp runs.
        /// </summary>
        private void ReleaseTouch(DPTouch dpTouch)
        {
            if (OnTouchUp != null)
            {
                OnTouchUp(dpTouch);
            }
            DPTouch current;
            if (_touches.TryGetValue(dpTouch.fingerId, out current) && current == dpTouch)
            {
                _touches.Remove(dpTouch.fingerId);
            }
        }
    }
}
