/*
 * Drives the card-scanning step: it starts AR scanning, waits for tracking, lets the player flip
 * the camera, go back or confirm a captured card, and moves the captured model onto a rotator when
 * its image target is lost. Scan handler events set _lastTrackedTarget, which the UI paths and
 * fade callbacks read and then clear through TryReturnLastModelToItsTarget. UI choices follow a
 * two-stage flow: unsubscribe UI handlers, start a fade-in, and do the real work in a
 * FadeInCompleted handler that unsubscribes itself. Confirming raises OnCardTracked with the
 * card's filtered texture before moving to the next action.
 */
using AR;
using ZenvoRix;
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class ScanAction : TAction
{

	/// <summary>
	/// Signature of OnCardTracked; the texture is the captured card image after the target's filter
	/// has been applied.
	/// </summary>
	public delegate void OnCardTrackedEvent (ArTarget target, Texture2D texture);

	/// <summary>
	/// Raised only when Confirm is pressed with a captured target whose card id CardsManager knows;
	/// an unknown card logs an error instead.
	/// </summary>
	public event OnCardTrackedEvent OnCardTracked;

	[SerializeField, FormerlySerializedAs ("confirmAction")]
	ConfirmAction _confirmAction;

	/// <summary>
	/// Fetched from the same GameObject in InitImplementation, so a ScanHandler must sit beside
	/// this component.
	/// </summary>
	ScanHandler _scanHandler;


	[SerializeField, FormerlySerializedAs ("scanParticles")]
	ScanParticles _scanParticles;

	[SerializeField, FormerlySerializedAs ("rotatorTarget")]
	Transform _rotatorTarget;

	[SerializeField, FormerlySerializedAs ("modelRotator")]
	ModelRotator _modelRotator;

	/// <summary>
	/// Holds the move, rotate and scale tween that brings a model to the rotator; it is killed when
	/// the model is handed back or another move begins.
	/// </summary>
	Sequence _tweenerSequence;

	/// <summary>
	/// Blocks repeated flip presses while a flip fade is running; set back to true once the flip's
	/// fade-out completes.
	/// </summary>
	bool _flipCameraButtonEnabled = true;
	/// <summary>
	/// Target captured most recently; null when nothing is captured or after its model has been
	/// returned.
	/// </summary>
	ArTarget _lastTrackedTarget;

	InHouseUI _inHouseUI;
	SoundPlayer _soundPlayer;

	/// <summary>
	/// Rotation the last tween aimed at, reapplied exactly in TweenComplete.
	/// </summary>
	Quaternion CurrentTargetLocalRotation;


	/// <summary>
	/// Detection and capture handlers are subscribed once here, while the lost handler is attached
	/// only while the action runs.
	/// </summary>
	protected override void InitImplementation ()
	{
        _inHouseUI = InGameUI.GetCurrentUI<InHouseUI>();
		_scanHandler = GetComponent<ScanHandler> ();
		_scanHandler.VuforiaManager.OnTargetDetected += OnTargetDetectedHandler;
		_scanHandler.OnARTargetCapturedEvent += OnARTargetCapturedEventHandler;
		_scanHandler.InitializeVuforia ();
		_soundPlayer = GetComponent<SoundPlayer> ();
	}

	/// <summary>
	/// UI handlers are not attached here but in WaitForScanTrackingState, so the back, flip and
	/// confirm buttons do nothing before tracking starts.
	/// </summary>
	protected override void StartActionImplementation ()
	{
		SceneController.GetCurrentSceneController<DesignerModeSceneController> ().SetUICanvasRenderMode (RenderMode.ScreenSpaceOverlay);
		_inHouseUI.SetGoToNextActionButtonVisible (false);
		_inHouseUI.SetZoomOutButtonVisible (false);
		SetScanActionEnabled (true);
        _scanHandler.StartVuforia ();
        _scanHandler.StartScan ();
        StartCoroutine (WaitForScanTrackingState ());
        // Removed again in ActionEndImplementation, so lost targets are moved to the rotator only
        // during this action.
        _scanHandler.OnARTargetLostEvent += OnARTargetLostHandler;
		HouseController.Instance.HideHouseElements ();
		HouseController.Instance.IsScanButtonIdleEnable = false;
	}

	/// <summary>
	/// Polls once per frame until the scan handler reports Tracking, then wires up the back and
	/// flip buttons and clears the screen fade 1.2 seconds later.
	/// </summary>
	IEnumerator WaitForScanTrackingState ()
	{
        while (_scanHandler.CurrentState != ScanState.Tracking) {
			yield return null;
		}
        _flipCameraButtonEnabled = true;
        InGameUI.GetCurrentUI().OnUIElementTriggered += HandleOnUIElementTriggered;
		InGameUI.GetCurrentUI ().OnBackButtonClicked += OnBackButtonClicked;
		InGameUI.GetCurrentUI<DesignerUI> ().SetBackButtonVisible (true);
		InGameUI.GetCurrentUI<DesignerUI> ().SetFlipCameraButtonVisible (true);

		// Invoke looks the method up by name, so the string must match FadeOut.
		Invoke ("FadeOut", 1.2f);
    }

	void FadeOut ()
	{
		FadeInOut.Instance.FadeOut (0.5f);
	}

	/// <summary>
	/// Undoes the start: hides buttons, stops particles and rotation, kills any tween, removes UI
	/// and lost handlers and stops scanning.
	/// </summary>
	protected override void ActionEndImplementation ()
	{
		InGameUI.GetCurrentUI<DesignerUI> ().SetBackButtonVisible (false);
		InGameUI.GetCurrentUI<DesignerUI> ().SetFlipCameraButtonVisible (false);
		_scanParticles.SetEnabled (false);
		_modelRotator.SetRotationEnabled (false);
		TryKillTweenerSequence ();
		InGameUI.GetCurrentUI<DesignerUI> ().GetExtractTexturePanel ().Hide ();
		InGameUI.GetCurrentUI().OnUIElementTriggered -= HandleOnUIElementTriggered;
		InGameUI.GetCurrentUI ().OnBackButtonClicked -= OnBackButtonClicked;
		_scanHandler.OnARTargetLostEvent -= OnARTargetLostHandler;
		_scanHandler.StopScan ();
	}

	void OnBackButtonClicked ()
	{
        // Hands the model back before leaving, so the target keeps its model with renderers
        // hidden.
        TryReturnLastModelToItsTarget();
        _inHouseUI.SetConfirmButtonVisible(false);
        InGameUI.GetCurrentUI ().OnBackButtonClicked -= OnBackButtonClicked;
		FadeInOut.Instance.FadeInCompleted += ToHouseFadeInCompletedHandler;
		FadeInOut.Instance.FadeIn (0.5f);
	}

	/// <summary>
	/// Dispatches on ElementID; unknown ids are ignored.
	/// </summary>
	void HandleOnUIElementTriggered (UIElement uiElement)
	{
		string id = uiElement.ElementID;
		switch (id) {
		case "FlipCameraButton":
			if (_flipCameraButtonEnabled) {
				// Handlers are detached during the flip so further presses cannot start another
				// fade; HandleOnCameraFadeOutComplete attaches them again.
				InGameUI.GetCurrentUI().OnUIElementTriggered -= HandleOnUIElementTriggered;
				InGameUI.GetCurrentUI ().OnBackButtonClicked -= OnBackButtonClicked;
                _flipCameraButtonEnabled = false;
				FadeInOut.Instance.FadeInCompleted += HandleFlipCameraFadeIn;
				FadeInOut.Instance.FadeIn (0.5f);
                // Tracking stays off until the fade-out after the flip has finished.
                _scanHandler.SetTrackingEnabled (false);
                _inHouseUI.SetConfirmButtonVisible(false);
			}
			break;
		case "BackButton":
            TryReturnLastModelToItsTarget();
            _inHouseUI.SetConfirmButtonVisible(false);
            InGameUI.GetCurrentUI().OnUIElementTriggered -= HandleOnUIElementTriggered;
			FadeInOut.Instance.FadeInCompleted += ToHouseFadeInCompletedHandler;
			FadeInOut.Instance.FadeIn (0.5f);		
			break;
		case "ConfirmButton":
			GC.Collect(GC.MaxGeneration, GCCollectionMode.Optimized);
			// With no captured target the fade still runs and the action still advances, but
			// OnCardTracked is not raised.
			if (_lastTrackedTarget != null) {
				string textureFilterId = _lastTrackedTarget.GetARTextureFilterId ();
				Texture2D texture = _lastTrackedTarget.GetRendererController ().GetTextureWithFilter (textureFilterId, "_AR");
				SendTrackedCardEvent (_lastTrackedTarget, texture);
			}
			FadeInOut.Instance.FadeInCompleted += ToConfirmFadeInCompletedHandler;
			FadeInOut.Instance.FadeIn (0.5f);
			InGameUI.GetCurrentUI ().OnUIElementTriggered -= HandleOnUIElementTriggered;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Runs when the screen is fully faded in: unsubscribes itself so later fade-ins do not flip
	/// again, flips the camera, and fades out one second later.
	/// </summary>
	void HandleFlipCameraFadeIn ()
	{
		FadeInOut.Instance.FadeInCompleted -= HandleFlipCameraFadeIn;
		DoFlipCameraButtonAction ();
		Invoke ("FlipCameraFadeOut", 1.0f);
	}

	void FlipCameraFadeOut ()
	{
		FadeInOut.Instance.FadeOutCompleted += HandleOnCameraFadeOutComplete;
		FadeInOut.Instance.FadeOut (0.5f);
	}

	/// <summary>
	/// Last step of the flip: restores UI handlers, the flip guard, tracking and particles.
	/// </summary>
	void HandleOnCameraFadeOutComplete ()
	{
		FadeInOut.Instance.FadeOutCompleted -= HandleOnCameraFadeOutComplete;
		InGameUI.GetCurrentUI ().OnUIElementTriggered += HandleOnUIElementTriggered;
		InGameUI.GetCurrentUI ().OnBackButtonClicked += OnBackButtonClicked;
		SetFlipCameraButtonEnabled ();
		_scanHandler.SetTrackingEnabled (true);
		_scanParticles.SetEnabled (true);
	}

	/// <summary>
	/// Switches off particles and rotator, ends this action, returns to the previous action, then
	/// fades out after half a second.
	/// </summary>
	void ToHouseFadeInCompletedHandler ()
	{
		FadeInOut.Instance.FadeInCompleted -= ToHouseFadeInCompletedHandler;
		SetScanActionEnabled (false);
		ActionEnd ();
		SceneController.GetCurrentSceneController<DesignerModeSceneController> ().GoToPreviousAction ();
		Invoke ("FadeOut", 0.5f);
	}

	/// <summary>
	/// The rotator GameObject stays active until ConfirmAction reports the target attached, through
	/// OnTargetAttachedHandler.
	/// </summary>
	void ToConfirmFadeInCompletedHandler ()
	{
		FadeInOut.Instance.FadeInCompleted -= ToConfirmFadeInCompletedHandler;
		_confirmAction.OnTargetAttached += OnTargetAttachedHandler;
		ActionEnd ();
		SceneController.GetCurrentSceneController<DesignerModeSceneController> ().GoToNextAction ();
		Invoke ("FadeOutToConfirm", 0.3f);
	}

	void FadeOutToConfirm ()
	{
		FadeInOut.Instance.FadeOut (0.5f);
	}

	/// <summary>
	/// Stops particles and returns any captured model before flipping, so no model stays on the
	/// rotator across the camera switch.
	/// </summary>
	void DoFlipCameraButtonAction ()
	{		
		if (_lastTrackedTarget != null) {
			_scanParticles.SetEnabled (false);
			_scanParticles.Stop (_lastTrackedTarget is AnimalTarget);
            TryReturnLastModelToItsTarget();
        }
		_scanHandler.FlipCamera ();
	}

	void SetFlipCameraButtonEnabled ()
	{
		_flipCameraButtonEnabled = true;
	}

	/// <summary>
	/// The card id must exist in CardsManager; with no subscribers nothing happens.
	/// </summary>
	void SendTrackedCardEvent (ArTarget target, Texture2D texture)
	{
		CardId cardId = target.GetCardId ();
		bool cardExists = CardsManager.GetInstance ().CardExists (cardId);
		if (cardExists) {
			if (OnCardTracked != null) {
				OnCardTracked (target, texture);
			}
		} else {
			AR.Logger.LogError ("No card information was found for the tracked card: " + target.name);
		}
	}

	/// <summary>
	/// Reverses a capture: re-enables image tracking for non-customizable targets, unloads the
	/// texture unless it is an animal or floor target, kills the move tween, reattaches the model
	/// and hides its renderers. Clearing _lastTrackedTarget makes repeat calls do nothing.
	/// </summary>
	void TryReturnLastModelToItsTarget ()
	{
		if (_lastTrackedTarget != null) {
			if (!_lastTrackedTarget.IsCustomizable) {
				_lastTrackedTarget.SetImageTargetBehaviorEnabled (true);
				if (!(_lastTrackedTarget is AnimalTarget) && !(_lastTrackedTarget is FloorTarget)) {
					_lastTrackedTarget.GetRendererController ().UnloadTexture ();
				}
			}
			TryKillTweenerSequence ();
			_lastTrackedTarget.AttachModel ();
			_lastTrackedTarget.GetRendererController ().HideRenderers ();
			_lastTrackedTarget = null;
		}
	}

	/// <summary>
	/// A new detection replaces the previous target, so the confirm button is hidden and any
	/// earlier model returned first.
	/// </summary>
	void OnTargetDetectedHandler (ArTarget target)
	{
		_inHouseUI.SetConfirmButtonVisible (false);
		TryReturnLastModelToItsTarget ();
	}

	/// <summary>
	/// Makes the target current: shows its renderers, plays particles and sound at its pose, and
	/// offers confirmation; rotation stays off until the model reaches the rotator.
	/// </summary>
	void OnARTargetCapturedEventHandler (ArTarget target)
	{
		_modelRotator.SetRotationEnabled (false);
		_inHouseUI.SetConfirmButtonVisible (true);
		_inHouseUI.PlayConfirmButtonAnimation ();
		_lastTrackedTarget = target;
		_lastTrackedTarget.GetRendererController ().ShowRenderers ();
		_scanParticles.SetPositionAndRotation (_lastTrackedTarget.transform.position, _lastTrackedTarget.transform.rotation);	
		_scanParticles.Play (target is AnimalTarget);
		_soundPlayer.Play ("SO_SCAN_MagicalSmooke");
		_lastTrackedTarget.DoOnCaptured ();
	}

	void OnARTargetLostHandler (ArTarget target)
	{
		TrySetCurrentTargetToCenter (true);
	}

	/// <summary>
	/// Try to set the position and the rotation of the last tracked target to the model rotator,
	/// so that this the last tracked target gets rotated
	/// </summary>
	void TrySetCurrentTargetToCenter (bool interpolateToCenter = true)
	{
		// Without a captured target nothing happens.
		if (_lastTrackedTarget != null) {
			Transform model = _lastTrackedTarget.Model;
			// The rotator is snapped to the anchor before attaching, so the model's local goal
			// pose is measured from the anchor.
			_modelRotator.transform.position = _rotatorTarget.position;
			_modelRotator.transform.rotation = _rotatorTarget.rotation;

			// The goal pose comes from PointOnRotator when the target has one, otherwise from the
			// model's own current local values.
			Vector3 targetLocalPosition = _lastTrackedTarget.PointOnRotator == null ? model.localPosition : _lastTrackedTarget.PointOnRotator.localPosition;
			Quaternion targetLocalRotation = _lastTrackedTarget.PointOnRotator == null ? model.localRotation : _lastTrackedTarget.PointOnRotator.localRotation;
			Vector3 targetLocalScale = _lastTrackedTarget.PointOnRotator == null ? model.localScale : _lastTrackedTarget.PointOnRotator.localScale;
            String deviceModel = SystemInfo.deviceModel;
            bool cameraFrontOn = _scanHandler.CameraFrontOn ();
            // For certain device models and camera directions the goal gets an extra (-180, 180,
            // 0) in Euler angles and is raised: a goal of (0,0,0) becomes (0,2,0) for an animal
            // target and (0,0.5,0) otherwise.
            if ((deviceModel.Contains("Amazon") && deviceModel.Contains("Jem")) || (deviceModel.Contains("Nexus") && deviceModel.Contains("5X") && !cameraFrontOn) || (String.Compare(deviceModel, "Nexus 6", true) == 0 && cameraFrontOn == true))
            {
                targetLocalRotation.eulerAngles += new Vector3(-180, 180, 0);
                if (_lastTrackedTarget is AnimalTarget) {
                    targetLocalPosition += new Vector3(0f, 2f, 0f);
                } else {
                    targetLocalPosition += new Vector3(0f, 0.5f, 0f);
                }
            }
            _modelRotator.AttachTarget (_lastTrackedTarget);
			// TryReturnLastModelToItsTarget turns image tracking back on for these targets.
			if (!_lastTrackedTarget.IsCustomizable) {
				_lastTrackedTarget.SetImageTargetBehaviorEnabled (false);
			}
			TryKillTweenerSequence ();
			// With false the model snaps to the rotator origin with identity rotation; the
			// computed goal pose is not used and rotation is not enabled here.
			if (interpolateToCenter) {
				MoveObjectToCenter (model, targetLocalPosition, targetLocalRotation, targetLocalScale);
			} else {
				model.localPosition = Vector3.zero;
				model.localRotation = Quaternion.identity;
			}
			_lastTrackedTarget.DoOnModelToRotator ();
		}
	}

	/// <summary>
	/// Position, rotation and scale tweens run together over one second; rotation is enabled only
	/// when the whole sequence completes.
	/// </summary>
	void MoveObjectToCenter (Transform model, Vector3 targetLocalPosition, Quaternion targetLocalRotation, Vector3 targetLocalScale)
	{
		Tweener position = model.DOLocalMove (targetLocalPosition, 1.0f, false);
		Tweener rotation = model.DOLocalRotate (targetLocalRotation.eulerAngles, 1.0f, RotateMode.Fast);
		Tweener localscale = model.DOScale (targetLocalScale, 1.0f);
		// Kept so TweenComplete can set the exact quaternion, since the tween works in Euler
		// angles.
		CurrentTargetLocalRotation = targetLocalRotation;
		_tweenerSequence = DOTween.Sequence ();
		_tweenerSequence.Append (position).Join (rotation).Join (localscale).OnComplete (() => {
			TweenComplete ();
		});
	}

	void TweenComplete ()
	{
		Transform model = _lastTrackedTarget.Model ;
		model.transform.localRotation = CurrentTargetLocalRotation;

		_modelRotator.SetRotationEnabled (true);
	}

	/// <summary>
	/// Only a sequence that is still playing is killed; a finished one is left as is.
	/// </summary>
	void TryKillTweenerSequence ()
	{
		if (_tweenerSequence != null && _tweenerSequence.IsPlaying ()) {
			_tweenerSequence.Kill ();
		}
	}

	void SetScanActionEnabled (bool isEnabled)
	{
		_scanParticles.SetEnabled (isEnabled);
		_modelRotator.gameObject.SetActive (isEnabled);
	}

	/// <summary>
	/// Runs once: unsubscribes itself, then switches off particles and the rotator.
	/// </summary>
	void OnTargetAttachedHandler ()
	{
		_confirmAction.OnTargetAttached -= OnTargetAttachedHandler;
		SetScanActionEnabled (false);
	}

}
