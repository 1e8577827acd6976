/*
 * Runs the house-viewing step: it sets up the house controller, waits for a touch on the doors to
 * open them, and then routes UI buttons that leave the step. The back button zooms out if needed,
 * closes the doors and loads the house selection scene. The inventory button ends the step at
 * once. The start-scan button fades in, disables the main camera and then ends the step. UI
 * handlers are subscribed through the public ListenToUI for the first run and by
 * StartActionImplementation on later runs, and ActionEndImplementation removes them.
 */
using UnityEngine;
using ZenvoRix;

public class HouseAction : TAction
{
	[SerializeField]
	private HouseController houseController;

	[SerializeField]
	private DPRaycastReceiver doorsReceiver;

	private Camera _mainCamera;
	private bool _startedOnce;

	public void Init(bool startInHouse)
	{
		Init();
		// Cached here, and StartActionImplementation enables it, so Init must run first.
		_mainCamera = Camera.main;

		houseController.Init();

		// Starting inside the house zooms out directly; otherwise the view goes to the top-right
		// room in the Transition state.
		if (startInHouse)
		{
			houseController.ZoomOut();
		}
		else
		{
			houseController.GoToRoom(RoomPosition.TopRightRoom);
			houseController.ChangeState(HouseState.Transition);
		}

		doorsReceiver.OnTouch += OnTouchHandler;
	}

	public void ListenToUI()
	{
		InGameUI.GetCurrentUI<InHouseUI>().OnUIElementTriggered += HandleOnUIElementTriggered;
		InGameUI.GetCurrentUI<InHouseUI>().OnBackButtonClicked += OnBackButtonClicked;
	}

	private void OnTouchHandler(DPRaycastHit hit)
	{
		// One-shot: the receiver is unsubscribed and deactivated, so the doors open only once per
		// Init.
		doorsReceiver.OnTouch -= OnTouchHandler;
		doorsReceiver.gameObject.SetActive(false);
		houseController.DoorsController.OpenDoors();

		// Zoom-in touch and the animals' greeting start half a second after the doors begin to
		// open.
		Invoke("OnHouseOpened", 0.5f);
	}

	private void OnHouseOpened()
	{
		houseController.HouseZoomer.SetZoomInTouchEnabled();
		houseController.DoAnimalsSayHi();
	}

	protected override void StartActionImplementation()
	{
		_mainCamera.enabled = true;
		SceneController.GetCurrentSceneController<HouseSceneController>().SetUICanvasRenderMode(RenderMode.ScreenSpaceCamera);

        InGameUI.GetCurrentUI<InHouseUI>().SetBackButtonVisible(true);
        InGameUI.GetCurrentUI<InHouseUI>().SetGoToNextActionButtonVisible(false);

		if (PaintableModeSceneController.IsPaintableScene())
		{
			InGameUI.GetCurrentUI<PaintableUI>().HideInventoryButton();
		}

		houseController.StartHouse();

		// The first start skips subscribing. From the second start on, the handlers are added
		// again here because ActionEndImplementation removed them.
		if (_startedOnce)
		{
			InGameUI.GetCurrentUI<InHouseUI>().OnUIElementTriggered += HandleOnUIElementTriggered;
			InGameUI.GetCurrentUI<InHouseUI>().OnBackButtonClicked += OnBackButtonClicked;
		}

		_startedOnce = true;


		if (houseController.CurrentRoom != null && houseController.CurrentRoom.MusicController.RoomHasMusic()) {
			houseController.HouseMusicHelper.MuteHouseDefaultMusic();
		}
	}

	protected override void ActionEndImplementation()
	{
		InGameUI.GetCurrentUI<InHouseUI>().OnUIElementTriggered -= HandleOnUIElementTriggered;
		InGameUI.GetCurrentUI<InHouseUI>().OnBackButtonClicked -= OnBackButtonClicked;

		SceneController.GetCurrentSceneController<HouseSceneController>().GoToNextAction();

		houseController.EndHouse();
	}

	private void FadeInCompletedHandler()
	{
		FadeInOut.Instance.FadeInCompleted -= FadeInCompletedHandler;
		// The main camera is switched off before the step ends for scanning;
		// StartActionImplementation turns it back on.
		SceneController.GetCurrentSceneController<HouseSceneController>().MainCamera.enabled = false;
		ActionEnd();
	}

    private void OnBackButtonClicked()
    {
		// Back presses are ignored while the house is zoomed in.
		if(HouseController.Instance.HouseZoomer.zoomState == HouseZoomer.ZoomState.ZoomIn)
		{
			return;
		}

		InGameUI.GetCurrentUI<InHouseUI>().OnBackButtonClicked -= OnBackButtonClicked;
		InHouseUI ui = InGameUI.GetCurrentUI<InHouseUI>();

		InGameUI.GetCurrentUI<InHouseUI>().SetBackButtonVisible(false);
        ui.SetGoToNextActionButtonVisible(false);
        ui.SetZoomOutButtonVisible(false);
        ui.OnBackButtonClicked -= OnBackButtonClicked;
        houseController.HouseZoomer.SetZoomInTouchDisabled();
		
		// In the object version the UI is cast to PaintableUI to reach the inventory button; the
		// cast yields null if the current UI is another type.
		if (Blackboard.Instance.currentGameVersion == GameVersion.ObjectVersion)
		{
            (ui as PaintableUI).HideInventoryButton();
		}

		// When the doors are not already closed, loading the selection scene waits until they
		// close.
		if (houseController.DoorsController.CurrentState == HouseDoorsControllerState.Closed)
		{
			GoToPreviousScene();
		}
		else
		{
			houseController.DoorsController.CloseDoors(GoToPreviousScene);
		}
    }

	private void HandleOnUIElementTriggered(UIElement uiElement)
	{
		switch (uiElement.ElementID)
		{
			case "BackButton":
				 {
					InGameUI.GetCurrentUI<InHouseUI>().OnUIElementTriggered -= HandleOnUIElementTriggered;
					InHouseUI ui = InGameUI.GetCurrentUI<InHouseUI>();

					InGameUI.GetCurrentUI<InHouseUI>().SetBackButtonVisible(false);
                    ui.SetGoToNextActionButtonVisible(false);
	                ui.SetZoomOutButtonVisible(false);
					ui.OnUIElementTriggered -= HandleOnUIElementTriggered;
					houseController.HouseZoomer.SetZoomInTouchDisabled();

					if (Blackboard.Instance.currentGameVersion == GameVersion.ObjectVersion)
					{
                        (ui as PaintableUI).HideInventoryButton();
					}

					// Unlike the back-button event, this path does not return while zoomed in; it
					// zooms the house out when it is not already zoomed out.
					if (HouseController.Instance.CurrentHouseState != HouseState.ZoomOut) {
						houseController.ZoomOut();
					}

					if (houseController.DoorsController.CurrentState == HouseDoorsControllerState.Closed)
					{
						GoToPreviousScene();
					}
					else
					{
						houseController.DoorsController.CloseDoors(GoToPreviousScene);
					}
					break;
				} // case "BackButton"

			case "InventoryButton":
				{
					InGameUI.GetCurrentUI<InHouseUI>().OnUIElementTriggered -= HandleOnUIElementTriggered;
					// Ends the step right away, with no fade.
					ActionEnd();

					break;
				}

			case "StartScanButton":
				{
					InGameUI.GetCurrentUI<InHouseUI>().OnUIElementTriggered -= HandleOnUIElementTriggered;
					FadeInOut.Instance.FadeInCompleted += FadeInCompletedHandler; 
					FadeInOut.Instance.FadeIn(0.5f);
					break;
				} // case "StartScanButton":

		} // switch (uiElement.ElementID)
	}

	private void GoToPreviousScene()
    {
        ARLoader.TryToLoadScene(SceneType.HouseSelectionScreen);
    }
}
