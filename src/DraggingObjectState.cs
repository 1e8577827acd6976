/// <summary>
/// An object of the house is being dragged: only the trash bin (shown by TrashButton) and the
/// screen edges act, so the room arrows and the action buttons are hidden.
/// </summary>
public class DraggingObjectState : FSM.State
{
    public DraggingObjectState()
    {
    }

    public override void Enter()
    {
        // A single room (a designer card) shows none of these buttons.
        if (HouseController.Instance.IsSingleRoom())
        {
            return;
        }

        InHouseUI ui = InGameUI.GetCurrentUI<InHouseUI>();
        if (ui == null)
        {
            return;
        }

        ui.HideArrows();
        ui.SetZoomOutButtonVisible(false);

        // Paintable scenes show an inventory button instead of the next-action and back buttons.
        if (!PaintableModeSceneController.IsPaintableScene())
        {
            ui.SetGoToNextActionButtonVisible(false);
            ui.SetBackButtonVisible(false);
        }
        else
        {
            InGameUI.GetCurrentUI<PaintableUI>().HideInventoryButton();
        }
    }
}
