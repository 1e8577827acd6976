/*
 * Outside single-room houses, entering this state shows the back button and hides the zoom-out
 * button and the arrows. It also hides the next-action button, or the inventory button in
 * paintable scenes.
 */
using UnityEngine;
using DG.Tweening;


public class ZoomOutState : FSM.State
{
	public ZoomOutState()
	{ 
	}

	public override void Enter()
	{
		if (HouseController.Instance.IsSingleRoom() )
		{
			// Designer Card. Not requiered to disable rooms selector
			return;
		}

		// Reset UI elements
		if (!PaintableModeSceneController.IsPaintableScene())
		{
			InGameUI.GetCurrentUI<InHouseUI>().SetGoToNextActionButtonVisible(false);
		}
		else 
		{
			InGameUI.GetCurrentUI<PaintableUI>().HideInventoryButton();
		}

		InGameUI.GetCurrentUI<InHouseUI>().SetBackButtonVisible(true);
		InGameUI.GetCurrentUI<InHouseUI>().SetZoomOutButtonVisible(false);
		InGameUI.GetCurrentUI<InHouseUI>().HideArrows();
	}
}
