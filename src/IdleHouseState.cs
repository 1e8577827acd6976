/// <summary>
/// The house is zoomed into a room and nothing is dragged: the zoom-out button, the arrows to the
/// neighbouring rooms and the next-action button are shown, and this state handles the first two.
/// </summary>
public class IdleHouseState : FSM.State
{
    public const string ZoomOutButtonID = "ZoomOutButton";
    public const string LeftArrowID = "LeftArrow";
    public const string RightArrowID = "RightArrow";
    public const string TopArrowID = "TopArrow";
    public const string BottomArrowID = "BottomArrow";

    private InHouseUI _ui;

    public IdleHouseState()
    {
    }

    public override void Enter()
    {
        // A single room (a designer card) has no zoom out and no other room to go to.
        if (HouseController.Instance.IsSingleRoom())
        {
            return;
        }

        _ui = InGameUI.GetCurrentUI<InHouseUI>();
        if (_ui == null)
        {
            return;
        }

        _ui.SetZoomOutButtonVisible(true);
        _ui.SetGoToNextActionButtonVisible(true);

        RoomController currentRoom = HouseController.Instance.CurrentRoom;
        if (currentRoom != null)
        {
            _ui.ShowArrows(currentRoom.RoomPosition);
        }
        else
        {
            _ui.HideArrows();
        }

        _ui.OnUIElementTriggered -= HandleOnUIElementTriggered;
        _ui.OnUIElementTriggered += HandleOnUIElementTriggered;
    }

    /// <summary>
    /// The zoom-out button and the arrows only work in this state, so they are hidden when it ends.
    /// </summary>
    public override void Exit()
    {
        if (_ui == null)
        {
            return;
        }

        _ui.OnUIElementTriggered -= HandleOnUIElementTriggered;
        _ui.HideArrows();
        _ui.SetZoomOutButtonVisible(false);
        _ui = null;
    }

    private void HandleOnUIElementTriggered(UIElement uiElement)
    {
        switch (uiElement.ElementID)
        {
            case ZoomOutButtonID:
                ZoomOut();
                break;
            case LeftArrowID:
                GoToRoomOnSide(ScreenSide.Left);
                break;
            case RightArrowID:
                GoToRoomOnSide(ScreenSide.Right);
                break;
            case TopArrowID:
                GoToRoomOnSide(ScreenSide.Top);
                break;
            case BottomArrowID:
                GoToRoomOnSide(ScreenSide.Bottom);
                break;
        }
    }

    private static void ZoomOut()
    {
        HouseController houseController = HouseController.Instance;
        houseController.ChangeState(HouseState.ZoomOut);
        houseController.ZoomOut();
    }

    /// <summary>
    /// Moves the camera to the room on that side, as a tap on that room would; the house is idle
    /// again once the camera has arrived.
    /// </summary>
    private static void GoToRoomOnSide(ScreenSide screenSide)
    {
        HouseController houseController = HouseController.Instance;
        if (houseController.CurrentRoom == null)
        {
            return;
        }

        RoomPosition roomPosition = HouseController.GetRoomPositionOnSide(screenSide, houseController.CurrentRoom.RoomPosition);
        if (roomPosition != RoomPosition.None && houseController.GetRoomByPosition(roomPosition) != null)
        {
            houseController.DoZoomIn(roomPosition, true);
        }
    }
}
