using UnityEngine;

namespace ZenvoRix
{
    /// <summary>
    /// Drags a 3D object by touch. A touch on one of its receivers (touchReceivers, by default the
    /// DPRaycastReceivers on it and its children) starts the drag, unless automatic drag is off,
    /// in which case only ForceStartDragging starts it. The drag follows that finger until it is
    /// lifted. Subclasses move the object in the ApplySpecificBehaviour hooks, which run every frame
    /// (while dragged or not) and on touch and release; while dragged, ApplyClamping keeps the
    /// object on screen.
    /// </summary>
    public class DPDrag : MonoBehaviour
    {
        public delegate void DragHandler(DPDrag drag);

        /// <summary>
        /// Keeps the object's position inside the camera's viewport.
        /// </summary>
        public bool clampIntoScreen;

        /// <summary>
        /// Keeps the screen distance between the finger and the object that the touch started with.
        /// </summary>
        public bool keepInitialTouchOffset;

        [SerializeField]
        private DPRaycastReceiver[] touchReceivers;

        protected DPTouch currentTouch;
        protected Camera raycastCamera;
        /// <summary>Finger minus object, in screen pixels, at the start of the drag.</summary>
        protected Vector2 initialOffset;
        protected Transform cacheTransform;
        protected Rigidbody myRigidbody;
        protected bool isInSurface = true;

        private bool _automaticDrag = true;
        private bool _listeningToReceivers;
        private DPInput _listenedInput;

        public event DragHandler OnDragStart;
        public event DragHandler OnDragging;
        public event DragHandler OnDragStop;

        /// <summary>
        /// The dragging touch; still set while OnDragStop runs, null otherwise when not dragged.
        /// </summary>
        public DPTouch CurrentTouch
        {
            get { return currentTouch; }
        }

        public bool IsDragging
        {
            get { return currentTouch != null; }
        }

        protected virtual void Awake()
        {
            cacheTransform = transform;
            myRigidbody = GetComponent<Rigidbody>();
            if (touchReceivers == null || touchReceivers.Length == 0)
            {
                touchReceivers = GetComponentsInChildren<DPRaycastReceiver>();
            }
            if (_automaticDrag)
            {
                ListenToReceivers(true);
            }
        }

        protected void OnDestroy()
        {
            ListenToReceivers(false);
            ListenToInput(false);
        }

        protected void Update()
        {
            if (currentTouch != null)
            {
                ApplySpecificBehaviourOnUpdateWhileDragging();
                ApplyClamping();
            }
            else
            {
                ApplySpecificBehaviourOnUpdateWhenNotDragged();
            }
        }

        protected void FixedUpdate()
        {
            if (currentTouch != null)
            {
                ApplySpecificBehaviourOnFixedUpdateWhileDragging();
            }
            else
            {
                ApplySpecificBehaviourOnFixedUpdateWhenNotDragged();
            }
        }

        /// <summary>
        /// Touches on the receivers no longer start a drag; ForceStartDragging still does.
        /// </summary>
        public void DisableAutomaticDrag()
        {
            _automaticDrag = false;
            ListenToReceivers(false);
        }

        public void EnableAutomaticDrag()
        {
            _automaticDrag = true;
            ListenToReceivers(true);
        }

        /// <summary>
        /// Starts dragging with that hit's touch and camera; ignored while already dragging.
        /// </summary>
        public void ForceStartDragging(DPRaycastHit hit)
        {
            StartDragging(hit);
        }

        /// <summary>
        /// Ends the drag as if the finger were lifted; raiseDragStop false ends it silently.
        /// </summary>
        public void CancelDrag(bool raiseDragStop = true)
        {
            if (currentTouch != null)
            {
                EndDrag(currentTouch, raiseDragStop);
            }
        }

        protected virtual void ApplySpecificBehaviourOnTouch(DPRaycastHit raycastHit)
        {
        }

        protected virtual void ApplySpecificBehaviourOnReleased(DPTouch releasedTouch)
        {
        }

        protected virtual void ApplySpecificBehaviourOnUpdateWhileDragging()
        {
        }

        protected virtual void ApplySpecificBehaviourOnUpdateWhenNotDragged()
        {
        }

        protected virtual void ApplySpecificBehaviourOnFixedUpdateWhileDragging()
        {
        }

        protected virtual void ApplySpecificBehaviourOnFixedUpdateWhenNotDragged()
        {
        }

        /// <summary>
        /// Moves the object back inside the dragging camera's viewport when clampIntoScreen is on;
        /// true when it had to move. Runs each frame while dragged.
        /// </summary>
        protected virtual bool ApplyClamping()
        {
            if (!clampIntoScreen || raycastCamera == null)
            {
                return false;
            }
            Vector3 viewportPoint = raycastCamera.WorldToViewportPoint(cacheTransform.position);
            Vector3 clampedPoint = new Vector3(Mathf.Clamp01(viewportPoint.x), Mathf.Clamp01(viewportPoint.y), viewportPoint.z);
            if (Mathf.Approximately(viewportPoint.x, clampedPoint.x) && Mathf.Approximately(viewportPoint.y, clampedPoint.y))
            {
                return false;
            }
            cacheTransform.position = raycastCamera.ViewportToWorldPoint(clampedPoint);
            return true;
        }

        private void HandleOnReceiverTouch(DPRaycastHit hit)
        {
            if (enabled)
            {
                StartDragging(hit);
            }
        }

        private void StartDragging(DPRaycastHit hit)
        {
            if (currentTouch != null || hit.touch == null)
            {
                return;
            }
            currentTouch = hit.touch;
            raycastCamera = hit.camera;
            initialOffset = CalculateInitialOffset();
            ListenToInput(true);

            ApplySpecificBehaviourOnTouch(hit);
            if (OnDragStart != null)
            {
                OnDragStart(this);
            }
        }

        private Vector2 CalculateInitialOffset()
        {
            if (raycastCamera == null)
            {
                return Vector2.zero;
            }
            Vector2 objectOnScreen = raycastCamera.WorldToScreenPoint(cacheTransform.position);
            return currentTouch.touchPosition - objectOnScreen;
        }

        private void HandleOnTouching(DPTouch touch)
        {
            if (currentTouch != null && touch.fingerId == currentTouch.fingerId)
            {
                currentTouch = touch;
                if (OnDragging != null)
                {
                    OnDragging(this);
                }
            }
        }

        private void HandleOnTouchUp(DPTouch touch)
        {
            if (currentTouch != null && touch.fingerId == currentTouch.fingerId)
            {
                EndDrag(touch, true);
            }
        }

        private void EndDrag(DPTouch releasedTouch, bool raiseDragStop)
        {
            ListenToInput(false);
            ApplySpecificBehaviourOnReleased(releasedTouch);
            if (raiseDragStop && OnDragStop != null)
            {
                OnDragStop(this);
            }
            currentTouch = null;
            raycastCamera = null;
        }

        private void ListenToReceivers(bool listen)
        {
            if (touchReceivers == null || listen == _listeningToReceivers)
            {
                return;
            }
            _listeningToReceivers = listen;
            for (int i = 0; i < touchReceivers.Length; i++)
            {
                if (touchReceivers[i] == null)
                {
                    continue;
                }
                touchReceivers[i].OnTouch -= HandleOnReceiverTouch;
                if (listen)
                {
                    touchReceivers[i].OnTouch += HandleOnReceiverTouch;
                }
            }
        }

        private void ListenToInput(bool listen)
        {
            if (_listenedInput != null)
            {
                _listenedInput.OnTouching -= HandleOnTouching;
                _listenedInput.OnTouchUp -= HandleOnTouchUp;
                _listenedInput = null;
            }
            if (listen)
            {
                _listenedInput = DPInput.Instance;
                if (_listenedInput != null)
                {
                    _listenedInput.OnTouching += HandleOnTouching;
                    _listenedInput.OnTouchUp += HandleOnTouchUp;
                }
            }
        }
    }
}
