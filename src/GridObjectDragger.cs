using System;
using UnityEngine;
using ZenvoRix;

/// <summary>
/// Drags a grid object over its room's grid. It sits on the object's dragger (with the DPDrag and
/// the drag colliders): a touch that moves far enough turns into a drag (OnTouchChangedToDrag, and
/// the object calls ActivateDrag), a touch released without moving is a click (OnClicked). While
/// dragged the dragger follows the finger on the grid's drag plane, kept inside the object's area,
/// and asks for the tile under it (OnTryMoveToNormalizedPosition); reaching a screen edge is
/// reported for room switches.
/// </summary>
public class GridObjectDragger : MonoBehaviour
{
    /// <summary>
    /// Squared finger movement over the screen width that turns a touch into a drag (as
    /// ClickTransferer).
    /// </summary>
    private const float MinDragDistance = 0.1f;

    private DPDrag _drag;
    private DPRaycastReceiver[] _touchReceivers;
    private Collider[] _touchColliders;
    private Collider _draggedCollider;
    private Collider _draggingCollider;
    private GridRaycaster _gridRaycaster;
    private Vector3 _raycasterOffset;
    private ScreenSideDetector _screenSideDetector;

    private Bounds _area;
    private bool _hasArea;

    private bool _initialized;
    private bool _draggable = true;
    private bool _locked;

    private bool _touchPending;
    private bool _touchBecameDrag;
    private DPRaycastHit _pendingHit;

    private bool _dragging;
    private int _draggingFingerId = -1;
    private Camera _dragCamera;
    private float _dragPlaneHeight;
    private Vector3 _grabOffset;
    private Vector2 _lastNormalizedPosition = new Vector2(float.NaN, float.NaN);

    public event Action OnClicked;
    public event Action OnDragStart;
    public event Action OnDragStop;
    public event Action OnTouchChangedToDrag;
    public event Action<ScreenSide> OnReachScreenSide;
    public event Action<ScreenSide, bool> OnLeaveScreenSide;
    public event Action<Vector2> OnTryMoveToNormalizedPosition;

    /// <summary>
    /// The collider that is touched to drag the object.
    /// </summary>
    public Collider DraggedCollider
    {
        get { return _draggedCollider; }
    }

    /// <summary>
    /// Where the dragger sits in its grid object when the object rests on its tile.
    /// </summary>
    public Vector3 OriginalLocalPosition { get; private set; }

    public void Initialize()
    {
        if (_initialized)
        {
            return;
        }
        _initialized = true;

        OriginalLocalPosition = transform.localPosition;

        _drag = GetComponent<DPDrag>();
        _touchReceivers = GetComponentsInChildren<DPRaycastReceiver>();
        _touchColliders = new Collider[_touchReceivers.Length];
        for (int i = 0; i < _touchReceivers.Length; i++)
        {
            _touchColliders[i] = _touchReceivers[i].GetComponent<Collider>();
            _touchReceivers[i].OnTouch += HandleOnTouch;
        }
        _draggedCollider = _touchColliders.Length > 0 && _touchColliders[0] != null ? _touchColliders[0] : GetComponentInChildren<Collider>();

        InitGridRaycaster();

        if (_drag != null)
        {
            // Drags start only when this dragger (or a ClickTransferer) asks for them.
            _drag.DisableAutomaticDrag();
            _drag.OnDragStart += HandleOnDPDragStart;
            _drag.OnDragStop += HandleOnDPDragStop;
        }
    }

    /// <summary>
    /// The raycaster may sit in the dragger or beside it in the grid object; its offset from the
    /// dragger is kept so it moves with the dragged object either way.
    /// </summary>
    private void InitGridRaycaster()
    {
        _gridRaycaster = GetComponentInChildren<GridRaycaster>();
        if (_gridRaycaster == null && transform.parent != null)
        {
            _gridRaycaster = transform.parent.GetComponentInChildren<GridRaycaster>();
        }

        _raycasterOffset = _gridRaycaster != null ? _gridRaycaster.transform.position - transform.position : Vector3.zero;
    }

    #region Settings

    /// <summary>
    /// The box (centre and size) that the dragger is kept in while dragged.
    /// </summary>
    public void SetAreaSize(Vector3 areaSize, Vector3 areaPosition)
    {
        _area = new Bounds(areaPosition, areaSize);
        _hasArea = true;
    }

    /// <summary>
    /// The grid's drag plane, which the finger is followed on and the tile is read from.
    /// </summary>
    public void SetDraggingCollider(Collider collider)
    {
        _draggingCollider = collider;
    }

    /// <summary>
    /// A non-draggable object takes no touches at all, so touches reach what lies behind it.
    /// </summary>
    public void SetDraggable(bool draggable)
    {
        Initialize();
        _draggable = draggable;

        for (int i = 0; i < _touchColliders.Length; i++)
        {
            if (_touchColliders[i] != null)
            {
                _touchColliders[i].enabled = draggable;
            }
        }

        if (!draggable)
        {
            ClearPendingTouch();
        }
    }

    public void LockDraggable()
    {
        _locked = true;
        ClearPendingTouch();
    }

    public void UnlockDraggable()
    {
        _locked = false;
    }

    public void DisableAutomaticDrag()
    {
        if (_drag != null)
        {
            _drag.DisableAutomaticDrag();
        }
    }

    #endregion

    #region Touch and click

    private void HandleOnTouch(DPRaycastHit hit)
    {
        if (!_draggable || _locked || _dragging || _touchPending || hit.touch == null || DPInput.Instance == null)
        {
            return;
        }

        _touchPending = true;
        _touchBecameDrag = false;
        _pendingHit = hit;
        DPInput.Instance.OnTouching += HandleOnTouching;
        DPInput.Instance.OnTouchUp += HandleOnPendingTouchUp;
    }

    private void HandleOnTouching(DPTouch touch)
    {
        if (!_touchPending || _touchBecameDrag || touch.fingerId != _pendingHit.touch.fingerId)
        {
            return;
        }

        if (Vector2.SqrMagnitude(touch.touchPosition - touch.startPosition) / Screen.width > MinDragDistance)
        {
            _touchBecameDrag = true;
            if (OnTouchChangedToDrag != null)
            {
                OnTouchChangedToDrag();
            }
        }
    }

    private void HandleOnPendingTouchUp(DPTouch touch)
    {
        if (!_touchPending || touch.fingerId != _pendingHit.touch.fingerId)
        {
            return;
        }

        bool wasClick = !_touchBecameDrag && !_dragging;
        ClearPendingTouch();

        if (wasClick && OnClicked != null)
        {
            OnClicked();
        }
    }

    private void ClearPendingTouch()
    {
        _touchPending = false;
        _touchBecameDrag = false;
        if (DPInput.Instance != null)
        {
            DPInput.Instance.OnTouching -= HandleOnTouching;
            DPInput.Instance.OnTouchUp -= HandleOnPendingTouchUp;
        }
    }

    /// <summary>
    /// A click that reached the object through something on it (an animal in a rocking chair).
    /// </summary>
    public void TransferClick(DPTouch touch)
    {
        if (OnClicked != null)
        {
            OnClicked();
        }
    }

    #endregion

    #region Drag

    /// <summary>
    /// Starts dragging with the touch that turned into a drag.
    /// </summary>
    public void ActivateDrag()
    {
        if (!_touchPending || _dragging || !_draggable || _locked)
        {
            return;
        }

        DPRaycastHit hit = _pendingHit;
        if (_drag != null)
        {
            _drag.ForceStartDragging(hit);
        }

        // Without a DPDrag, or when it did not take the touch, the drag starts here.
        if (!_dragging)
        {
            StartDrag(hit.touch, hit.camera);
        }
    }

    private void HandleOnDPDragStart(DPDrag drag)
    {
        if (_dragging || !_draggable || _locked)
        {
            return;
        }

        DPTouch touch = drag.CurrentTouch != null ? drag.CurrentTouch : (_touchPending ? _pendingHit.touch : null);
        StartDrag(touch, _touchPending ? _pendingHit.camera : _dragCamera);
    }

    private void HandleOnDPDragStop(DPDrag drag)
    {
        StopDrag();
    }

    private void StartDrag(DPTouch touch, Camera camera)
    {
        if (touch == null)
        {
            return;
        }

        _dragging = true;
        _draggingFingerId = touch.fingerId;
        _dragCamera = camera != null ? camera : Camera.main;
        _dragPlaneHeight = _draggingCollider != null ? _draggingCollider.bounds.center.y : transform.position.y;
        _lastNormalizedPosition = new Vector2(float.NaN, float.NaN);

        Vector3 touchPoint;
        _grabOffset = TouchOnDragPlane(touch.touchPosition, out touchPoint) ? transform.position - touchPoint : Vector3.zero;
        _grabOffset.y = 0f;

        if (DPInput.Instance != null)
        {
            DPInput.Instance.OnTouchUp -= HandleOnDragTouchUp;
            DPInput.Instance.OnTouchUp += HandleOnDragTouchUp;
        }

        if (OnDragStart != null)
        {
            OnDragStart();
        }

        StartScreenSideDetection();
    }

    private void HandleOnDragTouchUp(DPTouch touch)
    {
        if (_dragging && touch.fingerId == _draggingFingerId)
        {
            StopDrag();
        }
    }

    private void StopDrag()
    {
        if (!_dragging)
        {
            return;
        }

        _dragging = false;
        if (DPInput.Instance != null)
        {
            DPInput.Instance.OnTouchUp -= HandleOnDragTouchUp;
        }
        ClearPendingTouch();
        StopScreenSideDetection();

        if (OnDragStop != null)
        {
            OnDragStop();
        }
    }

    /// <summary>
    /// Ends the drag at once (a room switch takes the object along); the finger stays known so the
    /// drag can be taken up again.
    /// </summary>
    public void CancelDrag()
    {
        if (!_dragging)
        {
            return;
        }

        if (_drag != null)
        {
            _drag.CancelDrag(false);
        }
        StopDrag();
    }

    /// <summary>
    /// Takes the drag up again with the finger that dragged before the cancel, if it is still down.
    /// </summary>
    public void ReactivateDragAfterCancel()
    {
        DPTouch touch = DPInput.GetTouch(_draggingFingerId);
        if (touch == null || _dragging)
        {
            return;
        }

        if (_drag != null)
        {
            _drag.ForceStartDragging(new DPRaycastHit(_dragCamera, touch, transform.position));
        }
        if (!_dragging)
        {
            StartDrag(touch, _dragCamera);
        }
    }

    public int GetDraggingFingerID()
    {
        return _draggingFingerId;
    }

    /// <summary>
    /// Follows the finger after the drag components have moved for this frame.
    /// </summary>
    private void LateUpdate()
    {
        if (!_dragging)
        {
            return;
        }

        DPTouch touch = DPInput.GetTouch(_draggingFingerId);
        if (touch == null)
        {
            return;
        }

        Vector3 touchPoint;
        if (TouchOnDragPlane(touch.touchPosition, out touchPoint))
        {
            Vector3 target = touchPoint + _grabOffset;
            if (_hasArea)
            {
                target.x = Mathf.Clamp(target.x, _area.min.x, _area.max.x);
                target.z = Mathf.Clamp(target.z, _area.min.z, _area.max.z);
            }
            target.y = _dragPlaneHeight;
            transform.position = target;
        }

        Vector2 normalizedPosition;
        if (RaycastOnGrid(out normalizedPosition) && normalizedPosition != _lastNormalizedPosition)
        {
            _lastNormalizedPosition = normalizedPosition;
            if (OnTryMoveToNormalizedPosition != null)
            {
                OnTryMoveToNormalizedPosition(normalizedPosition);
            }
        }
    }

    /// <summary>
    /// Looks straight down from the object's grid point onto the grid's drag plane and gives the
    /// point's place on the grid (0..1 on both axes inside it). False when the plane is missing,
    /// off, or not under the point.
    /// </summary>
    public bool RaycastOnGrid(out Vector2 normalizedPosition)
    {
        normalizedPosition = Vector2.zero;

        if (_draggingCollider == null || !_draggingCollider.enabled || !_draggingCollider.gameObject.activeInHierarchy)
        {
            return false;
        }

        GridDraggingPlane draggingPlane = _draggingCollider.GetComponent<GridDraggingPlane>();
        if (draggingPlane == null || draggingPlane.GroundVisualizer == null || draggingPlane.GroundVisualizer.GridVisualizer == null)
        {
            return false;
        }

        Vector3 origin = transform.position + _raycasterOffset;
        Bounds bounds = _draggingCollider.bounds;
        if (origin.x < bounds.min.x || origin.x > bounds.max.x || origin.z < bounds.min.z || origin.z > bounds.max.z)
        {
            return false;
        }

        Vector3 pointOnPlane = new Vector3(origin.x, bounds.center.y, origin.z);
        normalizedPosition = draggingPlane.GroundVisualizer.GridVisualizer.GetNormalizedPositionTouched(pointOnPlane);
        return true;
    }

    /// <summary>
    /// Where the ray through a screen point meets the horizontal drag plane.
    /// </summary>
    private bool TouchOnDragPlane(Vector2 screenPosition, out Vector3 point)
    {
        point = Vector3.zero;
        if (_dragCamera == null)
        {
            return false;
        }

        Ray ray = _dragCamera.ScreenPointToRay(new Vector3(screenPosition.x, screenPosition.y, 0f));
        if (Mathf.Abs(ray.direction.y) < 1e-5f)
        {
            return false;
        }

        float distance = (_dragPlaneHeight - ray.origin.y) / ray.direction.y;
        if (distance < 0f)
        {
            return false;
        }

        point = ray.origin + ray.direction * distance;
        return true;
    }

    #endregion

    #region Screen sides

    private void StartScreenSideDetection()
    {
        if (_screenSideDetector == null && InGameUI.GetCurrentUI<InHouseUI>() != null)
        {
            _screenSideDetector = new ScreenSideDetector();
            _screenSideDetector.OnReachScreenSide += HandleOnReachScreenSide;
            _screenSideDetector.OnLeaveScreenSide += HandleOnLeaveScreenSide;
        }

        if (_screenSideDetector != null)
        {
            _screenSideDetector.StartDetection(_draggingFingerId);
        }
    }

    private void StopScreenSideDetection()
    {
        if (_screenSideDetector != null)
        {
            _screenSideDetector.StopDetection();
        }
    }

    private void HandleOnReachScreenSide(ScreenSide screenSide)
    {
        if (OnReachScreenSide != null)
        {
            OnReachScreenSide(screenSide);
        }
    }

    private void HandleOnLeaveScreenSide(ScreenSide screenSide, bool triggeringFingerStillOnScreen)
    {
        if (OnLeaveScreenSide != null)
        {
            OnLeaveScreenSide(screenSide, triggeringFingerStillOnScreen);
        }
    }

    #endregion

    private void OnDestroy()
    {
        ClearPendingTouch();
        if (DPInput.Instance != null)
        {
            DPInput.Instance.OnTouchUp -= HandleOnDragTouchUp;
        }
        if (_screenSideDetector != null)
        {
            _screenSideDetector.StopDetection();
        }
        if (_touchReceivers != null)
        {
            for (int i = 0; i < _touchReceivers.Length; i++)
            {
                if (_touchReceivers[i] != null)
                {
                    _touchReceivers[i].OnTouch -= HandleOnTouch;
                }
            }
        }
        if (_drag != null)
        {
            _drag.OnDragStart -= HandleOnDPDragStart;
            _drag.OnDragStop -= HandleOnDPDragStop;
        }
    }
}
