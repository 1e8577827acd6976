/*
 * Moves newly created grid objects to a spawn point beside the room grid and takes them away
 * again. PopOutObject and PopOffObject first check whether the previously popped object is still
 * off the grid. If it is, that object is popped off, and once its OnPopOff fires it is removed
 * from the room and destroyed before the requested object is handled. Between the request and that
 * callback, the requested object waits in poppingOutObject or poppingOffObject, and the later step
 * reads it from there.
 */
using System;
using UnityEngine;

public class GridObjectPopper
{
    private RoomController roomController;
    /// <summary>
    /// Object most recently placed at the spawn point; cleared when a pop-off sequence completes.
    /// </summary>
    private GridObject lastPopoutGridObject;

    private GridObject poppingOutObject;
    private GridObject poppingOffObject;

    public Action<GridObject> OnPopOff;
    public Action<GridObject> OnStartPopOut;

    public GridObjectPopper(RoomController roomController)
    {
        this.roomController = roomController;
    }

    /// <summary>
    /// Returns the last popped object only while it is still off the grid; null otherwise.
    /// </summary>
    public GridObject GetObjectAtInitialPosition()
    {
        if (LastPopupGridObjectIsAtInitialPlace())
        {
            return lastPopoutGridObject;
        }

        return null;
    }

    #region Pop Out

    public void PopOutObject(GridObject gridObject)
    {
        poppingOutObject = gridObject;

        // A previous object still waiting at the spawn point must leave first; the new one appears
        // only in its pop-off callback.
        if (LastPopupGridObjectIsAtInitialPlace())
        {
            lastPopoutGridObject.SetDraggable(false);
            lastPopoutGridObject.PopOff(true);
            lastPopoutGridObject.OnPopOff += HandleInitialPositionObjectPopOff;
        }
        else
        {
            PopOutNewObject();
        }
    }

    private void HandleInitialPositionObjectPopOff(GridObject gridObject)
    {
        lastPopoutGridObject.OnPopOff -= HandleInitialPositionObjectPopOff;

        // Removes the waiting object from the room's bookkeeping before destroying it, then
        // continues with the pending pop-out.
        roomController.RemoveGridObject(gridObject);
        GameObject.Destroy(gridObject.gameObject);
        PopOutNewObject();
    }

    private void PopOutNewObject()
    {
        if (OnStartPopOut != null)
        {
            OnStartPopOut(poppingOutObject);
        }

        Transform firstRenderPoint = roomController.GetGridController().GridVisualizer.NewObjectPoint;
        // Offsets by half the object's Size along world left, so a Size of 2 puts the object one
        // unit left of the spawn point.
        poppingOutObject.transform.position = firstRenderPoint.position - 0.5f*poppingOutObject.Size * Vector3.right;
        poppingOutObject.transform.rotation = firstRenderPoint.rotation;
        poppingOutObject.transform.parent = HouseController.Instance.ElementsInHouseParent;

        poppingOutObject.PopOut();
        poppingOutObject.SetDraggable(true);
        poppingOutObject.DeactivateInteractions();
        poppingOutObject.Float();

        // Remembered so the next request can tell whether it is still waiting off the grid.
        lastPopoutGridObject = poppingOutObject;
        poppingOutObject = null;
    }
    #endregion

    #region Pop Off

    public void PopOffObject(GridObject gridObject)
    {
        poppingOffObject = gridObject;

        // Any drag in progress is cancelled before the object is animated away.
        if (poppingOffObject.BeingDragged)
        {
            poppingOffObject.CancelDrag(false);
        }

        // Only a different object still waiting at the spawn point is removed first; if the object
        // being popped off is that one, it takes the direct path.
        if (gridObject != lastPopoutGridObject && LastPopupGridObjectIsAtInitialPlace())
        {
            lastPopoutGridObject.SetDraggable(false);
            lastPopoutGridObject.PopOff(true);
            lastPopoutGridObject.OnPopOff += HandleObjectToDestroyPopOff;
        }
        else
        {
            PopOffObject();
        }
    }

    private void HandleObjectToDestroyPopOff(GridObject gridObject)
    {
        roomController.RemoveGridObject(gridObject);
        GameObject.Destroy(gridObject.gameObject);

        PopOffObject();
    }

    private void PopOffObject()
    {
        poppingOffObject.SetDraggable(false);
        poppingOffObject.PopOff(false);
        poppingOffObject.OnPopOff += HandleOnObjectPopOff;
    }

    private void HandleOnObjectPopOff(GridObject gridObject)
    {
        gridObject.OnPopOff -= HandleOnObjectPopOff;

        // Both references are cleared, so GetObjectAtInitialPosition returns null afterwards.
        poppingOffObject = null;
        lastPopoutGridObject = null;

        if (OnPopOff != null)
        {
            OnPopOff(gridObject);
        }
    }

    #endregion

    private bool LastPopupGridObjectIsAtInitialPlace()
    {
        if (lastPopoutGridObject != null && lastPopoutGridObject.IsNotPlacedOnGrid())
        {
            return true;
        }

        return false;
    }
}
