/*
 * Drives a trash bin button for dragged house objects. Drag events from the house's drag tracker
 * fill a list of dragged objects, and the first one makes the button visible. Pointer enter and
 * exit match the pointer ID to a dragged object and move it in and out of a hover list, opening
 * the bin model for the first and closing it when the last one leaves. When a drag stops over the
 * bin, the object is eaten unless its drag was canceled. Init must run before any event arrives,
 * since it creates both lists.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class TrashButton : UIButton, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Objects currently being dragged, in drag-start order, looked up by finger ID on pointer
    /// events.
    /// </summary>
    private List<IDeletable> _deletablesBeingDragged;
    /// <summary>
    /// Dragged objects whose pointer is over the button and that have been pre-deleted.
    /// </summary>
    private List<IDeletable> _deletablesOnTrashbin;
    private TrashModel _trashModel;
    private HouseDraggedObjectTracker _dragObjectTracker;
    private HouseObjectSoundPlayer _mSoundPlayer;

    public void Init(HouseController houseController)
    {
        _deletablesBeingDragged = new List<IDeletable>();
        _deletablesOnTrashbin = new List<IDeletable>();
        _trashModel = GetComponentInChildren<TrashModel>();
        _trashModel.OnFinishClose += HandleOnFinishTrashbinClose;
        _dragObjectTracker = houseController.HouseDraggedObjectTracker;
        _dragObjectTracker.OnStartDragGridObject += HandleOnGridObjectStartDrag;
        _dragObjectTracker.OnStopDragGridObject += HandleOnGridObjectStoptDrag;
        _dragObjectTracker.OnStartDragSO += HandleOnSOStartDrag;
        _dragObjectTracker.OnStopDragSO += HandleOnSOStopDrag;

        _mSoundPlayer = GetComponent<HouseObjectSoundPlayer>();
        _mSoundPlayer.Initialize();
    }

    void HandleOnGridObjectStartDrag(GridObject gridObject)
    {
        AddDraggedDeletable(gridObject);
    }

    void HandleOnSOStartDrag(SmallObject so)
    {
        AddDraggedDeletable(so);
    }

    void HandleOnGridObjectStoptDrag(GridObject gridObject)
    {
        HandleReleasedDeletable(gridObject);
    }

    void HandleOnSOStopDrag(SmallObject so)
    {
        HandleReleasedDeletable(so);
    }

    void AddDraggedDeletable(IDeletable deletable)
    {
        // Only the first concurrent drag shows the button, and later drags just join the list.
        if (_deletablesBeingDragged.Count == 0)
        {
            ShowTrashBin();
        }
        _deletablesBeingDragged.Add(deletable);
    }

    void HandleReleasedDeletable(IDeletable deletable)
    {
        // On a release over the bin, the bin closes if this was the last hovering object, then a
        // normal release deletes the object and a canceled drag only reverts the pre-delete.
        if (IsDeletableOnTrash(deletable))
        {
            RemoveFromTrashbinDeletable(deletable);
            if (!deletable.IsDragCanceled())
            {
                DeleteDeletable(deletable);
            }
            else
            {
                HandleDragCancelBySwitchRoom(deletable);
            }
        }
        // Runs in every case, so the object never stays in the dragged list after its drag ends.
        RemoveDraggedDeletable(deletable);
    }

    void DeleteDeletable(IDeletable deletable)
    {
        _trashModel.EatDeletable(deletable);
        _mSoundPlayer.Play("SO_UI_delete");
    }

    static void HandleDragCancelBySwitchRoom(IDeletable deletable)
    {
        deletable.CancelPreDelete();
    }

    bool IsDeletableOnTrash(IDeletable deletable)
    {
        bool onTrash = false;
        for (int i = 0; i < _deletablesOnTrashbin.Count; i++)
        {
            if (deletable == _deletablesOnTrashbin[i])
            {
                onTrash = true;
                break;
            }
        }
        return onTrash;
    }

    void RemoveDraggedDeletable(IDeletable deletable)
    {
        _deletablesBeingDragged.Remove(deletable);
        // If the bin is still closing, hiding waits for HandleOnFinishTrashbinClose instead.
        if (_deletablesBeingDragged.Count == 0 && _trashModel.IsClosed)
        {
            HideTrashBin();
        }
    }

    void HandleOnFinishTrashbinClose()
    {
        // Hides only when no room object is still being dragged, so a drag started during the
        // close animation keeps the button shown.
        if (!_dragObjectTracker.RoomObjectBeingDragged)
        {
            HideTrashBin();
        }
    }

    void ShowTrashBin()
    {
        CameraOnTop.SetCamera(Camera.main);
        InGameUI.GetCurrentUI<InHouseUI>().SetTrashButtonVisible(true);
    }

    void HideTrashBin()
    {
        InGameUI.GetCurrentUI<InHouseUI>().SetTrashButtonVisible(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // A null result means this pointer is not dragging any tracked object, so hovering does
        // nothing.
        IDeletable deletable = GetDeletableWithFingerID(eventData.pointerId);
        if (deletable != null)
        {
            AddOnTrashbinDeletable(deletable);
            deletable.PreDelete();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!PointerExitByFingerRelease(eventData))
        {
            IDeletable deletable = GetDeletableWithFingerID(eventData.pointerId);
            if (deletable != null)
            {
                RemoveFromTrashbinDeletable(deletable);
                deletable.CancelPreDelete();
            }
        }
    }

    /// <summary>
    /// Treats an exit whose current raycast still hits this button as a release, which leaves the
    /// object in the hover list for HandleReleasedDeletable to settle.
    /// </summary>
    bool PointerExitByFingerRelease(PointerEventData eventData)
    {
        return eventData.pointerCurrentRaycast.gameObject == gameObject;
    }

    void AddOnTrashbinDeletable(IDeletable deletable)
    {
        if (_deletablesOnTrashbin.Count == 0)
        {
            _mSoundPlayer.Play("SO_UI_trashbinOpen");
            _trashModel.Open();
            ScaleUp();
        }
        _deletablesOnTrashbin.Add(deletable);
    }

    void RemoveFromTrashbinDeletable(IDeletable deletable)
    {
        // The count is checked before removal, so the bin closes, sounds and shrinks as the last
        // entry goes; with two objects hovering, the first removal only shrinks the list to one.
        if (_deletablesOnTrashbin.Count == 1)
        {
            _trashModel.Close();
            _mSoundPlayer.Play("SO_UI_trashbinClose");
            ScaleDown();
        }
        _deletablesOnTrashbin.Remove(deletable);
    }

    /// <summary>
    /// Returns the first dragged object whose dragging finger equals the pointer ID, or null.
    /// </summary>
    IDeletable GetDeletableWithFingerID(int id)
    {
        IDeletable deletable = null;
        for (int i = 0; i < _deletablesBeingDragged.Count; i++)
        {
            if(_deletablesBeingDragged[i].GetDraggingFingerID() == id)
            {
                deletable = _deletablesBeingDragged[i];
                break;
            }
        }
        return deletable;
    }

    void ScaleUp()
    {
        _trashModel.ScaleUp();
    }

    void ScaleDown()
    {
        _trashModel.ScaleDown();
    }

    void OnDestroy()
    {
        // These null checks cover destruction before Init has run.
        if (_dragObjectTracker != null)
        {
            _dragObjectTracker.OnStartDragGridObject -= HandleOnGridObjectStartDrag;
            _dragObjectTracker.OnStopDragGridObject -= HandleOnGridObjectStoptDrag;
            _dragObjectTracker.OnStartDragSO -= HandleOnSOStartDrag;
            _dragObjectTracker.OnStopDragSO -= HandleOnSOStopDrag;
        }
        if (_trashModel != null)
        {
            _trashModel.OnFinishClose -= HandleOnFinishTrashbinClose;
        }
    }
}
