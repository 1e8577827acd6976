/*
 * Shows the selected inventory card's 3D model with the player's paint applied, on a rotator seen
 * through its own camera, until Confirm is pressed. The model comes from ModelOwner by the
 * delegate's card id, is parented under rotatorParent at start and returned under ModelOwner at
 * end. Confirm hides the button, unsubscribes and tells the delegate to go to the next action.
 */
using UnityEngine;

using AR;

public class ShowAction : SubInventoryAction
{
	Transform showModel;
	GridObject gridObjectToShow;

	[SerializeField]
	Transform rotatorParent;
	[SerializeField]
	ModelOwner modelOwner;
	[SerializeField]
	ShowModelRotator showModelRotator;
	[SerializeField]
	Camera showActionCamera;

	PaintableUI ui;

	protected override void InitImplementation ()
	{
		base.InitImplementation ();
		// The camera renders only while the action runs.
		showActionCamera.enabled = false;
		ui = InGameUI.GetCurrentUI<PaintableUI> ();
	}

	protected override void StartActionImplementation ()
	{
		InstantiateShowModel ();
		showModelRotator.Init ();
		showModelRotator.SpawnObject ();
		ui.OnUIElementTriggered += HandleOnUIElementTriggered;	
		ui.SetConfirmButtonVisible (true);
		showActionCamera.enabled = true;
	}

	protected override void ActionEndImplementation ()
	{
		base.ActionEndImplementation ();
		ui.HideBackground ();
		ui.OnUIElementTriggered -= HandleOnUIElementTriggered;
		showActionCamera.enabled = false;
		Return3DModelToHolder ();
		// Also drops any pending Invoke calls on this component.
		CancelInvoke ();
	}

	void InstantiateShowModel ()
	{
		// SetDelegate must have been called before start, since _delegate supplies the card id and
		// paint.
		showModel = modelOwner.Get3DModelByCardID (_delegate.inventoryElement.GetCardId ());

		RendererController rendererController = showModel.GetComponent<RendererController> ();
		// Animal cards take the paint on _ClothesTex and switch the shader to its second UV set;
		// other cards paint _MainTex.
		if (CardsManager.GetInstance ().GetCardType (_delegate.inventoryElement.GetCardId ()) == CardType.Animal) {
            rendererController.ApplyTextureWithFilter (_delegate.paint, "_ClothesTex", "_AR");
			rendererController.ModifyShaderFloatProperty("_UseSecondUV", 1f, "_AR");
        }else
			rendererController.ApplyTextureWithFilter (_delegate.paint, "_MainTex", "_AR");

		SetGridObjectToItsHolder (rotatorParent);
	}

	/// <summary>
	/// Zeroes both the holder child and its inner model, so the model sits exactly at the holder's
	/// origin.
	/// </summary>
	void SetGridObjectToItsHolder (Transform holder)
	{
		showModel.transform.SetParent (holder);
		showModel.transform.localPosition = Vector3.zero;
		showModel.transform.localRotation = Quaternion.identity;
		showModel.GetComponent<ModelHolder> ().Model.transform.localPosition = Vector3.zero;
		showModel.GetComponent<ModelHolder> ().Model.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Also resets scale to one, which SetGridObjectToItsHolder leaves untouched.
	/// </summary>
	void Return3DModelToHolder ()
	{
		showModel.SetParent (modelOwner.transform);
		showModel.transform.localPosition = Vector3.zero;
		showModel.transform.localRotation = Quaternion.identity;
		showModel.transform.localScale = Vector3.one;
	}

	void HandleOnUIElementTriggered (UIElement uiElement)
	{
		if (uiElement.ElementID == "ConfirmButton") {
			ui.SetConfirmButtonVisible (false);
			ui.OnUIElementTriggered -= HandleOnUIElementTriggered;
			_delegate.GoNextAction ();
		}
	}
}
