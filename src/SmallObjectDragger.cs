using System;
using UnityEngine;
using ZenvoRix;

/// <summary>
/// Drags a small object on its room's dragging plane through the object's DPDragOnPlane: a drag
/// start or stop of the plane drag becomes SmallObject.DoDragStart/DoDragStop, and reaching a
/// screen edge is reported for room switches. A cancelled drag (the object is carried to another
/// room) can be taken up again with the same finger.
/// </summary>
public class SmallObjectDragger
{
    private readonly SmallObject _smallObject;
    private readonly DPDragOnPlane _drag;
    private readonly Collider _collider;
    private readonly BoxCollider _boxCollider;
    private readonly Vector3 _originalColliderSize;

    private ScreenSideDetector _screenSideDetector;
    private bool _dragging;
    private bool _dragCancelled;
    private bool _enabled = true;

    public event Action<ScreenSide> OnReachScreenSide;
    public event Action<ScreenSide, bool> OnLeaveScreenSide;

    /// <summary>
    /// The finger of the current or last drag, -1 before any.
    /// </summary>
    public int LastFingerIDDragging { get; private set; }

    public SmallObjectDragger(SmallObject smallObject, DPDragOnPlane drag, Collider collider)
    {
        _smallObject = smallObject;
        _drag = drag;
        _collider = collider;
        _boxCollider = collider as BoxCollider;
        _originalColliderSize = _boxCollider != null ? _boxCollider.size : Vector3.zero;
        LastFingerIDDragging = -1;

        if (_drag != null)
        {
            _drag.OnDragStart += HandleOnDragStart;
            _drag.OnDragStop += HandleOnDragStop;
        }
    }

    public void AssignPlane(DPPlaneController plane)
    {
        if (_drag != null && plane != null)
        {
            _drag.planeController = plane;
        }
    }

    /// <summary>
    /// The object can be touched and dragged again.
    /// </summary>
    public void Enable()
    {
        _enabled = true;
        if (_collider != null)
        {
            _collider.enabled = true;
        }
        if (_drag != null)
        {
            _drag.enabled = true;
        }
    }

    /// <summary>
    /// The object takes no touch; a drag already running goes on until its finger is lifted.
    /// </summary>
    public void Disable()
    {
        _enabled = false;
        if (_collider != null)
        {
            _collider.enabled = false;
        }
        if (!_dragging && _drag != null)
        {
            _drag.enabled = false;
        }
    }

    public bool IsDragCancelled()
    {
        return _dragCancelled;
    }

    /// <summary>
    /// Ends the drag at once (the object is carried to another room); the finger stays known.
    /// </summary>
    public void CancelDrag()
    {
        if (!_dragging)
        {
            return;
        }

        _dragCancelled = true;
        _dragging = false;
        if (_drag != null)
        {
            // The plane drag ends without its stop event, so it no longer moves the object.
            _drag.CancelDrag(false);
        }
        StopScreenSideDetection();
        _smallObject.DoDragStop();
    }

    /// <summary>
    /// Takes the drag up again with the finger that dragged before the cancel, if it is still down.
    /// </summary>
    public void ReactivateDragAfterCancel()
    {
        DPTouch touch = DPInput.GetTouch(LastFingerIDDragging);
        if (touch == null || _dragging)
        {
            return;
        }

        if (_drag != null)
        {
            _drag.enabled = true;
            _drag.ForceStartDragging(new DPRaycastHit(Camera.main, touch, _smallObject.transform.position));
        }

        // Without a plane drag the drag goes on from here.
        if (!_dragging)
        {
            StartDrag(touch.fingerId);
        }
    }

    public void SetDragColliderSize(Vector3 size)
    {
        if (_boxCollider != null)
        {
            _boxCollider.size = size;
        }
    }

    public void ResetDragColliderSize()
    {
        if (_boxCollider != null)
        {
            _boxCollider.size = _originalColliderSize;
        }
    }

    public void DoOnDestroy()
    {
        if (_drag != null)
        {
            _drag.OnDragStart -= HandleOnDragStart;
            _drag.OnDragStop -= HandleOnDragStop;
        }
        StopScreenSideDetection();
    }

    private void HandleOnDragStart(DPDrag drag)
    {
        if (_dragging || !_enabled)
        {
            return;
        }

        int fingerId = drag.CurrentTouch != null ? drag.CurrentTouch.fingerId : LastFingerIDDragging;
        StartDrag(fingerId);
    }

    private void StartDrag(int fingerId)
    {
        _dragging = true;
        _dragCancelled = false;
        LastFingerIDDragging = fingerId;

        _smallObject.DoDragStart();
        StartScreenSideDetection();
    }

    private void HandleOnDragStop(DPDrag drag)
    {
        if (!_dragging)
        {
            return;
        }

        _dragging = false;
        StopScreenSideDetection();
        _smallObject.DoDragStop();

        if (!_enabled && _drag != null)
        {
            _drag.enabled = false;
        }
    }

    private void StartScreenSideDetection()
    {
        if (_screenSideDetector == null && InGameUI.GetCurrentUI<InHouseUI>() != null)
        {
            _screenSideDetector = new ScreenSideDetector();
            _screenSideDetector.OnReachScreenSide += HandleOnReachScreenSide;
            _screenSideDetector.OnLeaveScreenSide += HandleOnLeaveScreenSide;
        }

        if (_screenSideDetector != null && LastFingerIDDragging >= 0 && DPInput.GetTouch(LastFingerIDDragging) != null)
        {
            _screenSideDetector.StartDetection(LastFingerIDDragging);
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
}
