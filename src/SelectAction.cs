/*
 * Inventory selection step: it shows the paintable UI's inventory and returns to the previous
 * action on the back button. When an element is chosen, it stores it on _delegate and moves to the
 * next action.
 */
using UnityEngine;

public class SelectAction : SubInventoryAction
{
	private PaintableUI paintableUI;

	protected override void InitImplementation()
	{
		base.InitImplementation();
		// Cached once here, and both start and end use this reference, so the paintable UI must
		// exist when Init runs.
		paintableUI = InGameUI.GetCurrentUI<PaintableUI>();
	}

	protected override void StartActionImplementation()
	{
		paintableUI.ShowInventory();

		paintableUI.OnUIElementTriggered += HandleOnUIElementTriggered;
		paintableUI.SetBackButtonVisible(true);
	}

	private void FadeOutCompletedHandler()
	{
		InGameUI.GetCurrentUI<PaintableUI>().SetBackButtonVisible(true);
	}

	protected override void ActionEndImplementation()
	{
		paintableUI.OnUIElementTriggered -= HandleOnUIElementTriggered;
	}

	private void HandleOnUIElementTriggered(UIElement uiElement)
	{
		switch (uiElement.ElementID)
		{
			case "BackButton":
				{
					_delegate.GoPreviousAction();
					break;
				}
		}
	}

	public void HandleInventoryElementSelected(InventoryElement selectedInventoryElement)
	{
		// The element is stored before GoNextAction so that the next action can read it.
		_delegate.inventoryElement = selectedInventoryElement;
		_delegate.GoNextAction();
	}
}
