/*
 * Entering this state hides the in-house confirm button, the arrows and the zoom-out button. It
 * leaves the UI untouched in single-room houses. Execute and Exit do nothing.
 */
using UnityEngine;
using DG.Tweening;

public class WaitingToDragObject : FSM.State 
{
	public WaitingToDragObject() {
	}

	public override void Enter()
	{
		// Reset UI elements
		if (HouseController.Instance.IsSingleRoom ()) {
			// Designer Card. Not requiered to disable rooms selector
			return;
		}

		InGameUI.GetCurrentUI<InHouseUI>().SetConfirmButtonVisible(false);
			
		if (!HouseController.Instance.IsSingleRoom ()) {
						// Only for maps...

						InGameUI.GetCurrentUI<InHouseUI>().HideArrows();
			
						// Paintable scenes hide the inventory button instead of the next-action
						// and back buttons.
						if (!PaintableModeSceneController.IsPaintableScene())
						{
							InGameUI.GetCurrentUI<InHouseUI>().SetGoToNextActionButtonVisible(false);
							InGameUI.GetCurrentUI<InHouseUI>().SetBackButtonVisible(false);
						}
						else 
						{
							InGameUI.GetCurrentUI<PaintableUI>().HideInventoryButton();
						}
			
						InGameUI.GetCurrentUI<InHouseUI>().SetZoomOutButtonVisible(false);
				}
	}
	
	public override void Execute()
	{
	}
	
	public override void Exit()
	{
	}
}
