/// <summary>
/// A dragged object that can carry the player to the next room when held at a screen edge.
/// </summary>
public interface IRoomSwitcher
{
    int GetDraggingFingerID();
    /// <summary>
    /// Ends the current drag; with executeDragStopLogic false the object is not placed.
    /// </summary>
    void CancelDrag(bool executeDragStopLogic = true);
    void DeactivateDraggable();
    void ReactivateDraggable();
    /// <summary>
    /// Takes the drag up again with the finger still on the screen after a room switch.
    /// </summary>
    void ReactivateDragAfterCancel();
    /// <summary>
    /// Places the object in the room it is over, as a drop would.
    /// </summary>
    void ForcePlaceInRoom();
    void PlaceUnderMainCamera();
    void PlaceUnderElementsInHouse();
}
