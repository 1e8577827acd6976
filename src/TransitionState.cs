/// <summary>
/// The house is on its way somewhere (the camera moving to a room before the house starts): no
/// room button is usable meanwhile.
/// </summary>
public class TransitionState : FSM.State
{
    public TransitionState()
    {
    }

    public override void Enter()
    {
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
        ui.SetGoToNextActionButtonVisible(false);
    }
}
