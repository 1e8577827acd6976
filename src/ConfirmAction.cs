/*
 * Runs the confirm step of the designer flow: the last tracked card's model is moved to a confirm
 * point in front of a repositioned main camera while a break-word action plays, and then the
 * result is applied to the house or discarded. OnCardTrackedHandler records the target, card id
 * and texture that StartActionImplementation relies on, and it is fed by a ScanAction event or by
 * a configured fake card. The step ends when the break-word action raises its end event after the
 * confirm button. It also ends after a fade started by either back path, which clears
 * _confirmSucceed. On the way out the camera and house are restored, and the scene controller
 * moves forward or back accordingly.
 */
using UnityEngine;
using ZenvoRix;

public class ConfirmAction : TAction
{
    [SerializeField]
	[UnityEngine.Serialization.FormerlySerializedAs("fakeTrackedCard")]
	private ArTarget _fakeTrackedCard;

    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("breakWordAction")]
    private BreakWordAction _breakWordAction;
    
    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("currentLanguage")]
    private Languages _currentLanguage;

    /// <summary>
    /// Set true at start and false by either back path. ActionEndImplementation reads it to decide
    /// whether changes are applied and whether the scene controller goes to the next or the
    /// previous action.
    /// </summary>
    private bool _confirmSucceed;

    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("confirmModelHolder")]
    private Transform _confirmModelHolder;

    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("cameraPoint")]
    private Transform _cameraPoint;

    /// <summary>
    /// Texture to apply on confirm. For non-customizable wall and floor cards it comes from the
    /// wall/floor inventory; otherwise it is the one passed with the tracked event.
    /// CloneLastTrackedTargetTexture destroys it after scaling.
    /// </summary>
    private Texture2D _lastTrackedTargetTexture;
	private CardId _lastTrackedCardId;

	/// <summary>
	/// Main camera pose saved by InitCamera and put back by DeInitCamera.
	/// </summary>
	private Vector3 _previousCameraPointPosition;
	private Quaternion _previousCameraPointRotation;

    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAs("_wallFloorInventory")]
    private WallFloorInventory _wallFloorInventory;

    public BreakWordAction BreakWordAction
	{
        get { return this._breakWordAction; }
	}

    public Languages CurrentLanguage
	{
        get { return this._currentLanguage; }
    }
    
	public ArTarget LastTrackedTarget { get; private set; }

	public CardId GetLastTrackedCardId()
	{
		return this._lastTrackedCardId;
	}

	public event System.Action OnTargetAttached;

	public void Init(ScanAction scanAction)
	{
        Init();

		if (scanAction != null)
		{
			// Each scanned card then replaces the stored target, id and texture.
			scanAction.OnCardTracked += OnCardTrackedHandler;
		}
	}

  protected override void InitImplementation()
	{
        this._breakWordAction.Init(this);
	}

  protected override void StartActionImplementation()
	{
		SceneController.GetCurrentSceneController<DesignerModeSceneController>().SetUICanvasRenderMode( RenderMode.ScreenSpaceOverlay );

		InitCamera();

		// With no scanned target, the serialized fake card stands in. If that field is not set,
		// only an error is logged.
		if (LastTrackedTarget == null)
		{
			TrySimulateTrackedFakeCard();
		}

		HouseController.Instance.Hide();

		// UI handlers are attached one second later, by name through Invoke, so UI triggers in
		// that first second reach neither handler.
		Invoke("ListenToUI", 1f);

		InitSpellingSceneUI();

		AttachObjectToConfirm();

		StartBreakAction();

        // Reset on each start so that a cancel from an earlier run does not carry over.
        _confirmSucceed = true;
		_exiting = false;

        // Confirm path: the break-word action's end event leads to ActionEnd through
        // BreakWordAction_actionEndEvent.
        this._breakWordAction.actionEndEvent += BreakWordAction_actionEndEvent;

		if (LastTrackedTarget is AnimalTarget)
		{		
			LastTrackedTarget.GetComponent<AnimalTarget>().FinishEnterDoorAnimation();
		}
	}
	
	private void ListenToUI()
	{
		InGameUI.GetCurrentUI().OnUIElementTriggered += HandleOnUIElementTriggered;
		InGameUI.GetCurrentUI().OnBackButtonClicked += OnBackButtonClicked;
	}

  protected override void ActionEndImplementation()
	{
		InGameUI.GetCurrentUI().OnUIElementTriggered -= HandleOnUIElementTriggered;
		InGameUI.GetCurrentUI().OnBackButtonClicked -= OnBackButtonClicked;

		// The model goes back to its target and its renderers are hidden before the house is shown
		// again.
		DetachObjectToConfirm();
		HouseController.Instance.Show();

        if (this._confirmSucceed)
		{
			ApplyChangesIntoHouse();
		}

		DeInitCamera();

		InGameUI.GetCurrentUI<InHouseUI>().SetConfirmButtonVisible(false);

		if (this._confirmSucceed)
		{
			SceneController.GetCurrentSceneController<DesignerModeSceneController>().GoToNextAction();
		}
		else
		{
			SceneController.GetCurrentSceneController<DesignerModeSceneController>().GoToPreviousAction();
		}
		// Recorded whichever way the step ended.
		Blackboard.Instance.SetDesignerScenePlayed();
	}

	private void InitCamera()
	{
		Camera mainCamera = SceneController.GetCurrentSceneController<HouseSceneController>().MainCamera;
		mainCamera.enabled = true;
		_previousCameraPointPosition = mainCamera.transform.position;
		_previousCameraPointRotation = mainCamera.transform.rotation;

		mainCamera.transform.position = _cameraPoint.transform.position;
		mainCamera.transform.rotation = _cameraPoint.transform.rotation;
	}

    private void DeInitCamera()
    {
        Camera mainCamera = SceneController.GetCurrentSceneController<HouseSceneController>().MainCamera;
		mainCamera.transform.position = _previousCameraPointPosition;
		mainCamera.transform.rotation = _previousCameraPointRotation;
	}

	private void StartBreakAction()
	{
        this._breakWordAction.StartAction();
	}

	private void ApplyChangesIntoHouse()
	{

		// Furniture and animals become new grid objects, and floor and wall cards retexture the
		// current room. Customizable targets that have a texture get a scaled copy: half size for
		// floors, full size for walls. Any other card type changes nothing.
		CardType cardType = CardsManager.GetInstance().GetCardType(_lastTrackedCardId);
		switch (cardType)
		{
			case CardType.Furniture:
			case CardType.Animal:

				InstantiateGridObject();
				break;

			case CardType.Floor:
				Texture2D floorTexture = LastTrackedTarget.IsCustomizable && _lastTrackedTargetTexture != null ? CloneLastTrackedTargetTexture(0.5f) : _lastTrackedTargetTexture;
				HouseController.Instance.CurrentRoom.SetFloorTexture(floorTexture, false);
				break;
			case CardType.Wall:
				Texture2D wallTexture = LastTrackedTarget.IsCustomizable && _lastTrackedTargetTexture != null ? CloneLastTrackedTargetTexture(1f) : _lastTrackedTargetTexture;
				HouseController.Instance.CurrentRoom.SetWallsTexture(wallTexture, false);
				break;
		}
	}

	private void OnBackButtonClicked()
	{
		if (!_exiting)
		{
            // Unsubscribing and setting _exiting keep a second back press or a confirm from
            // starting another exit while the fade runs.
            InGameUI.GetCurrentUI<InHouseUI>().OnBackButtonClicked -= OnBackButtonClicked;
            this._breakWordAction.actionEndEvent -= BreakWordAction_actionEndEvent;

            _exiting = true;
            _confirmSucceed = false;

            // Stops pending Invoke calls scheduled on the break-word action.
            this._breakWordAction.CancelInvoke();

            // The step ends only once the fade-in completes, in HandleBackScanFadeInCompleted.
            FadeInOut.Instance.FadeInCompleted += HandleBackScanFadeInCompleted;
            FadeInOut.Instance.FadeIn(0.5f);
        }
	}

	/// <summary>
	/// Guards both UI handlers so that only the first confirm or back request is acted on.
	/// </summary>
	private bool _exiting;
	private void HandleOnUIElementTriggered(UIElement uiElement)
	{
        if (!_exiting)
        {
            switch (uiElement.ElementID)
            {
                case "ConfirmButton":
                    _exiting = true;

                    // Confirm does not end the step here. It asks the break-word action to finish,
                    // and that action's end event later calls ActionEnd with _confirmSucceed still
                    // true.
                    this._breakWordAction.TryFinishBreakWordAction();
                    InGameUI.GetCurrentUI<InHouseUI>().OnUIElementTriggered -= HandleOnUIElementTriggered;

                    break;
                case "BackButton":
                    InGameUI.GetCurrentUI<InHouseUI>().OnUIElementTriggered -= HandleOnUIElementTriggered;
                    this._breakWordAction.actionEndEvent -= BreakWordAction_actionEndEvent;

                    _exiting = true;
                    _confirmSucceed = false;
                    this._breakWordAction.CancelInvoke();

                    FadeInOut.Instance.FadeInCompleted += HandleBackScanFadeInCompleted;
                    FadeInOut.Instance.FadeIn(0.5f);
                    break;
            }
        }
	}

    private void BreakWordAction_actionEndEvent()
    {
        // Unsubscribed before ending, so the handler runs once per start.
        this._breakWordAction.actionEndEvent -= BreakWordAction_actionEndEvent;
        ActionEnd();
    }

    private void HandleBackScanFadeInCompleted()
	{
		// On cancel, the texture of a target that is neither customizable nor an animal is
		// unloaded here. DetachObjectToConfirm checks again when the step ends.
		if(!LastTrackedTarget.IsCustomizable && !(LastTrackedTarget is AnimalTarget))
		{
			LastTrackedTarget.GetRendererController().UnloadTexture();
		}

		FadeInOut.Instance.FadeInCompleted -= HandleBackScanFadeInCompleted;

		this._breakWordAction.InterruptAction();
		LastTrackedTarget.DestroyARTexture();

        InGameUI.GetCurrentUI<InHouseUI>().SetConfirmButtonVisible(false);
        InGameUI.GetCurrentUI<DesignerUI>().SetBackButtonVisible(false);
        // With _confirmSucceed false, ending now skips the house changes and steps back to the
        // previous action.
        ActionEnd();
	}

	private static void InitSpellingSceneUI()
	{
        InGameUI.GetCurrentUI<DesignerUI>().SetBackButtonVisible(true);
        InGameUI.GetCurrentUI<InHouseUI>().SetGoToNextActionButtonVisible(false);
        InGameUI.GetCurrentUI<DesignerUI>().SetFlipCameraButtonVisible(false);
        InGameUI.GetCurrentUI<InHouseUI>().SetConfirmButtonVisible(true);
        InGameUI.GetCurrentUI<InHouseUI>().SetZoomOutButtonVisible(false);
	}

	private void TrySimulateTrackedFakeCard()
	{
		if (_fakeTrackedCard != null)
		{
			// Reads the texture from the fake card's renderer. If none is found, only a warning is
			// logged and null is passed on, so the step continues without a texture.
			Texture2D fakeTrackedTargetTexture = _fakeTrackedCard.GetComponent<RendererController>().GetTextureWithFilter("_MainTex", "_AR");

			if (fakeTrackedTargetTexture == null)
			{
				AR.Logger.LogWarning("The fake target tracked has no texture in it");
			}

			OnCardTrackedHandler(_fakeTrackedCard, fakeTrackedTargetTexture);
		}
		else
		{
			AR.Logger.LogError("fake tracked card field not initialized in ConfirmAction, please initialize it.");
		}
	}

	private void AttachObjectToConfirm()
	{
		LastTrackedTarget.SetModelToConfirmPoint(_confirmModelHolder);
		LastTrackedTarget.GetRendererController().ShowRenderers();

		if (OnTargetAttached != null)
		{
			OnTargetAttached();
		}
	}

	private void DetachObjectToConfirm()
	{
		LastTrackedTarget.AttachModel();
		LastTrackedTarget.SetImageTargetBehaviorEnabled(true);
		LastTrackedTarget.GetRendererController().HideRenderers();

		// Non-customizable targets that are not animals or floors have their texture unloaded;
		// floor and animal targets keep theirs.
		if(!LastTrackedTarget.IsCustomizable && !(LastTrackedTarget is AnimalTarget) && !(LastTrackedTarget is FloorTarget))
		{
			LastTrackedTarget.GetRendererController().UnloadTexture();
		}
	}

	private void InstantiateGridObject()
	{
		GridObject gridObject = CardsManager.GetInstance().InstantitateGridObject(_lastTrackedCardId);
		if (gridObject != null)
        {
            gridObject.IsCustomizable = LastTrackedTarget.IsCustomizable;
            // The cloned texture is named after the grid object and saved through
            // SavableGridObject. It is then uploaded with makeNoLongerReadable, so scripts can no
            // longer read its pixels.
            if (LastTrackedTarget.IsCustomizable && _lastTrackedTargetTexture != null)
            {
                Texture2D clonedTrackedTargetTexture = CloneLastTrackedTargetTexture(0.5f);
                clonedTrackedTargetTexture.name = gridObject.name;
                gridObject.SetARTexture(clonedTrackedTargetTexture);
                gridObject.GetComponent<SavableGridObject>().SaveARTexture();
                clonedTrackedTargetTexture.Apply(updateMipmaps: false, makeNoLongerReadable: true);
            }
            // Televisions are told whether they carry a user drawing.
            if (gridObject.GridObjectType == GridObjectType.Television)
            {
                gridObject.GetComponent<ToggableTelevision>().Init(hasUserDrawing: LastTrackedTarget.IsCustomizable);
            }
            HouseController.Instance.PopOutGridObject(gridObject);
        }
	}

	private Texture2D CloneLastTrackedTargetTexture(float factor = 0.5f)
	{
		// Scales each side by factor, truncating; a 1024x768 texture at 0.5 becomes 512x384. The
		// source is then destroyed and a GC pass requested, so after this call
		// _lastTrackedTargetTexture refers to a destroyed object.
		int textureWidth = (int)(factor * (float)(_lastTrackedTargetTexture.width));
		int textureHeight = (int)(factor * (float)(_lastTrackedTargetTexture.height));
		Texture2D resizedLastTrackedTargetTexture = HomeDesigner.TextureScale.BilinearScale(_lastTrackedTargetTexture, textureWidth, textureHeight);
		Object.Destroy(_lastTrackedTargetTexture);
		System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Optimized);

		return resizedLastTrackedTargetTexture;
	}

	
	public void OnCardTrackedHandler(ArTarget target, Texture2D texture = null)
	{
		this.LastTrackedTarget = target;
		_lastTrackedCardId = target.GetCardId();

        CardId cardId = this.LastTrackedTarget.GetCardId();

        // Non-customizable wall and floor cards use the inventory texture found by the card id's
        // name, and the passed texture is ignored. All other cards keep the passed texture, which
        // may be null.
        bool isRegularWall = (!this.LastTrackedTarget.IsCustomizable && CardsManager.GetInstance().IsWallCard(cardId));
        bool isRegularFloor = (!this.LastTrackedTarget.IsCustomizable && CardsManager.GetInstance().IsFloorCard(cardId));
        if (isRegularFloor)
        {
            _lastTrackedTargetTexture = this._wallFloorInventory.GetFloorTexture(cardId.ToString()).texture;
        }
        else
            if (isRegularWall)
        {
            _lastTrackedTargetTexture = this._wallFloorInventory.GetWallTexture(cardId.ToString()).texture;
        }
        else
        {
            _lastTrackedTargetTexture = texture;
        }

   }
}
