using UnityEngine;

public class ZoomingInState : FSM.State
{
	public ZoomingInState() {
	}

	/// <summary>
	/// Hides the back button on entry, but only in designer-mode scenes.
	/// </summary>
	public override void Enter() {
		if (SceneController.GetCurrentSceneController() is DesignerModeSceneController) {
			InGameUI.GetCurrentUI<InHouseUI> ().SetBackButtonVisible (false);
		}
	}
}
