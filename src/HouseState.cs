/// <summary>
/// States of the house state machine run by HouseController.
/// </summary>
public enum HouseState
{
    Idle,
    DraggingObject,
    Transition,
    WaitingToDrag,
    ZoomOut,
    ZoomingIn
}
