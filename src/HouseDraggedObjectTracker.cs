/*
 * Tracks which grid objects and small objects are being dragged, and turns a dragged object held
 * at a screen edge into a room-switch request. Objects must be passed to RegisterGridObject or
 * RegisterSO so their drag and screen-side events reach the handlers here. Drag start and stop
 * update two lists and fire events when the first object is picked up and when the last one is
 * released. Edge contacts are queued in objectsOnSide. The newest contact whose side leads to a
 * neighbouring room nudges the camera toward that side; after the nudge and a further half second,
 * OnRoomSwitcherReachScreenSide is raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class HouseDraggedObjectTracker
{
    public bool GridObjectBeingDragged
    {
        get
        {
            return gridObjectsBeingDragged.Count > 0;
        }
    }

    public bool SOBeingDragged
    {
        get
        {
            return sOsBeingDragged.Count > 0;
        }
    }

    private List<SmallObject> sOsBeingDragged = new List<SmallObject>();
    private List<GridObject> gridObjectsBeingDragged = new List<GridObject>();

    /// <summary>
    /// Pairs a room switcher with the screen side it touched, so a later leave event can find its
    /// entry.
    /// </summary>
    private class ObjectOnSide
    {
        public IRoomSwitcher roomSwitcher;
        public ScreenSide screenSide;

        public ObjectOnSide(IRoomSwitcher roomSwitcher, ScreenSide screenSide)
        {
            this.roomSwitcher = roomSwitcher;
            this.screenSide = screenSide;
        }
    }

    private List<ObjectOnSide> objectsOnSide = new List<ObjectOnSide>();
    /// <summary>
    /// Entry currently driving the camera nudge; null when no nudge is in progress.
    /// </summary>
    private ObjectOnSide _currentObjectOnSide;

    public Action OnFirstObjectDragged;
    public Action OnLastObjectReleased;

    public Action<GridObject> OnStartDragGridObject;
    public Action<GridObject> OnStopDragGridObject;

    public Action<SmallObject> OnStartDragSO;
    public Action<SmallObject> OnStopDragSO;

    public Action<IRoomSwitcher, ScreenSide, bool> OnRoomSwitcherReachScreenSide;

    private const float HoldTime = 0.5f;

    /// <summary>
    /// Camera position taken before the nudge and restored by MoveCameraBack.
    /// </summary>
    private Vector3 _cameraOriginalPosition;
    private Tweener _cameraTween;

    /// <summary>
    /// Delayed switch started once the nudge completes; stopped if the object leaves the edge
    /// first.
    /// </summary>
    private Task _prepareSwitchScreen;

    #region Collider

    public void RegisterGridObject(GridObject gridObject)
    {
        gridObject.OnDragStart += HandleOnGridObjectStartDrag;
        gridObject.OnDragEnd += HandleOnGridObjectStoptDrag;

        gridObject.OnReachScreenSide += HandleOnRoomSwitcherReachSide;
        gridObject.OnLeaveScreenSide += HandleOnRoomSwitcherLeaveSide;
    }

    public void RegisterSO(SmallObject smallObject)
    {
        smallObject.OnDragStart += HandleOnSOStartDrag;
        smallObject.OnDragStop += HandleOnSOStopDrag;

        smallObject.OnReachScreenSide += HandleOnRoomSwitcherReachSide;
        smallObject.OnLeaveScreenSide += HandleOnRoomSwitcherLeaveSide;
    }

    #endregion

    #region Drag events

    private void HandleOnGridObjectStartDrag(GridObject gridObject)
    {
        gridObjectsBeingDragged.Add(gridObject);
        // Called after adding, so the count check already includes the new object.
        SendNecessaryEventsOnDragStart();

        if (OnStartDragGridObject != null)
        {
            OnStartDragGridObject(gridObject);
        }
    }

    private void HandleOnSOStartDrag(SmallObject so)
    {
        sOsBeingDragged.Add(so);
        SendNecessaryEventsOnDragStart();

        if (OnStartDragSO != null)
        {
           OnStartDragSO(so);
        }
    }

    private void HandleOnGridObjectStoptDrag(GridObject gridObject)
    {
        // List.Remove ignores objects that are not in the list, so a repeated stop event leaves
        // the counts unchanged.
        gridObjectsBeingDragged.Remove(gridObject);
        SendNecessaryEventsOnDragStop();

        if (OnStopDragGridObject != null)
        {
            OnStopDragGridObject(gridObject);
        }
    }

    private void HandleOnSOStopDrag(SmallObject so)
    {
        sOsBeingDragged.Remove(so);
        SendNecessaryEventsOnDragStop();

        if (OnStopDragSO != null)
        {
            OnStopDragSO(so);
        }
    }

    private void HandleOnRoomSwitcherReachSide(IRoomSwitcher roomSwitcher, ScreenSide screenSide)
    {
        // Every contact is queued even when it cannot act now, so ProcessObjectReachedSide can
        // pick it up after the camera returns.
        objectsOnSide.Add(new ObjectOnSide(roomSwitcher, screenSide));

        // Acts only when no room switch is running, no nudge is active, and the touched side has a
        // room next to the current one.
        if (!HouseController.Instance.IsSwitchingRoom() && 
            _currentObjectOnSide == null &&
            HouseController.GetRoomPositionOnSide(screenSide, HouseController.Instance.CurrentRoom.RoomPosition) != RoomPosition.None)
        {
            ProcessObjectReachedSide();
            
        }
    }

    private void ProcessObjectReachedSide()
    {
        // Looks only at the most recent entry; if that side has no neighbouring room, nothing
        // happens even when older entries would qualify.
        if (objectsOnSide.Count > 0 &&
            HouseController.GetRoomPositionOnSide(objectsOnSide[objectsOnSide.Count - 1].screenSide, HouseController.Instance.CurrentRoom.RoomPosition) != RoomPosition.None)
        {
            _currentObjectOnSide = objectsOnSide[objectsOnSide.Count - 1];
            MoveCamera(_currentObjectOnSide.screenSide);
        }
    }

    private void HandleOnRoomSwitcherLeaveSide(IRoomSwitcher roomSwitcher, ScreenSide screenSide, bool triggeringFingerStillOnScreen)
    {
        ObjectOnSide removedOOS = GetObjectOnSide(roomSwitcher);

        // Removes the first entry for this switcher; a null lookup removes nothing because the
        // list never holds null.
        objectsOnSide.Remove(removedOOS);
        if (!HouseController.Instance.IsSwitchingRoom() &&
            _currentObjectOnSide != null && 
            removedOOS == _currentObjectOnSide)
        {
            // If the finger is still down, the object was dragged back off the edge and the nudge
            // is undone. If the finger has lifted, the object was dropped at the edge and the
            // switch is requested at once with false.
            if (triggeringFingerStillOnScreen)
            {
                CancelCameraMoved();
                MoveCameraBack();
            }
            else
            {
                CancelCameraMoved();
                TriggerSwitchRoom(false);
            }
        }

    }

    /// <summary>
    /// Once the camera is back, the nudge is cleared and any object still waiting at an edge is
    /// considered again.
    /// </summary>
    private void OnCameraBack()
    {
        _currentObjectOnSide = null;
        ProcessObjectReachedSide();
    }

    private void MoveCamera(ScreenSide screenSide)
    {
        _cameraOriginalPosition = Camera.main.transform.position;

        Vector3 distanceDirection = Vector3.zero;

        // Each screen side maps to a world axis; any other value leaves the direction zero, so the
        // tween still runs and completes in place.
        switch (screenSide)
        {
            case ScreenSide.Left:
                distanceDirection = Vector3.left;
                break;

            case ScreenSide.Right:
                distanceDirection = Vector3.right;
                break;

            case ScreenSide.Top:
                distanceDirection = Vector3.up;
                break;

            case ScreenSide.Bottom:
                distanceDirection = Vector3.down;
                break;
        }

        Camera.main.transform.DOKill(false);
        // Nudges the camera 0.3 units toward the side over 0.2 seconds; for Right, starting from
        // x=0, the camera ends at x=0.3.
        _cameraTween = Camera.main.transform.DOMove(Camera.main.transform.position + distanceDirection * 0.3f, 0.2f).SetEase(Ease.OutQuad).OnComplete(OnCameraMoved);
    }

    private void MoveCameraBack()
    {
        // Kills the outbound tween without completing it, so OnCameraMoved does not start the
        // delayed switch.
        _cameraTween.Kill(false);
        Camera.main.transform.DOMove(_cameraOriginalPosition, 0.2f).SetEase(Ease.OutQuad).OnComplete(OnCameraBack);
    }

    private void OnCameraMoved()
    {
        // Stops any earlier delayed switch so only one is pending.
        CancelCameraMoved();
        _prepareSwitchScreen = new Task(PrepareSwitchRoom(), true);
    }

    private void CancelCameraMoved()
    {
        if (_prepareSwitchScreen != null)
        {
            _prepareSwitchScreen.Stop();
        }
    }

    private IEnumerator PrepareSwitchRoom()
    {
        // Half-second hold at the edge before the switch is requested.
        yield return new WaitForSeconds(0.5f);
        TriggerSwitchRoom(true);
    }

    private void TriggerSwitchRoom(bool triggeringFingerStillOnScreen = true)
    {
        _cameraTween.Kill(false);
        if (OnRoomSwitcherReachScreenSide != null)
        {
            // Listeners receive the entry's switcher and side before _currentObjectOnSide is
            // cleared.
            OnRoomSwitcherReachScreenSide(_currentObjectOnSide.roomSwitcher, _currentObjectOnSide.screenSide, triggeringFingerStillOnScreen);
        }
        _currentObjectOnSide = null;
    }

    #endregion

    #region OOS

    private ObjectOnSide GetObjectOnSide(IRoomSwitcher roomSwitcher)
    {
        for (int i = 0; i < objectsOnSide.Count; i++)
        {
            if (objectsOnSide[i].roomSwitcher == roomSwitcher)
            {
                return objectsOnSide[i];
            }
        }

        return null;
    }

    #endregion

    private void SendNecessaryEventsOnDragStart()
    {
        // Fires only when the total has just reached one: exactly one small object and no grid
        // object, or the reverse.
        if ((sOsBeingDragged.Count == 1 && gridObjectsBeingDragged.Count == 0) ||
           (sOsBeingDragged.Count == 0 && gridObjectsBeingDragged.Count == 1))
        {
            if (OnFirstObjectDragged != null)
            {
                OnFirstObjectDragged();
            }
        }

    }

    private void SendNecessaryEventsOnDragStop()
    {
        // Fires only when both lists are empty after a removal.
        if (sOsBeingDragged.Count == 0 && gridObjectsBeingDragged.Count == 0 && OnLastObjectReleased != null)
        {
            OnLastObjectReleased();
        }
    }

    #region Getters

    public bool RoomObjectBeingDragged
    {
        get
        {
            return SOBeingDragged || GridObjectBeingDragged;
        }
    }

    /// <summary>
    /// Returns the earliest small object still being dragged, or null when only grid objects or
    /// nothing are being dragged.
    /// </summary>
    public SmallObject GetFirstObjectDragged()
    {
        if (sOsBeingDragged.Count > 0)
        {
            return sOsBeingDragged[0];
        }

        return null;
    }

    #endregion
}
