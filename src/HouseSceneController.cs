using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Scene controller of the scenes played in a house (designer and paintable modes). When the
/// scene starts it sets up the house and the actions, loads the current house (its saved content,
/// or a default house for a new one) and starts the default action; it saves the house when the
/// player leaves it and when the application pauses or quits. Actions run one at a time:
/// StartHouseSceneAction stops the current one and starts the next.
/// </summary>
public class HouseSceneController : SceneController
{
    private const string BackButtonID = "BackButton";

    [SerializeField, FormerlySerializedAs("mainCamera")]
    private Camera _mainCamera;

    [SerializeField, FormerlySerializedAs("houseAction")]
    private HouseAction _houseAction;

    [SerializeField, FormerlySerializedAs("defaultHouseAction")]
    private HouseActionType _defaultHouseAction = HouseActionType.House;

    [SerializeField, FormerlySerializedAs("uiCanvas")]
    private Canvas _uiCanvas;

    private bool _houseLoaded;
    private bool _uiReady;
    private bool _houseActionListeningToUI;
    private bool _gameQuitting;
    private InGameUI _listenedUI;

    public Camera MainCamera
    {
        get { return _mainCamera != null ? _mainCamera : Camera.main; }
    }

    public HouseAction HouseAction
    {
        get { return _houseAction; }
    }

    public HouseActionType DefaultHouseAction
    {
        get { return _defaultHouseAction; }
    }

    public TAction CurrentAction { get; private set; }

    #region Scene loading

    protected override void InitializeInternal()
    {
        base.InitializeInternal();

        if (FadeInOut.Instance != null)
        {
            FadeInOut.Instance.Init();
        }

        InitActions();
    }

    /// <summary>
    /// The house is loaded once the scene's music plays, because the house keeps that music as
    /// its default; then the first action starts.
    /// </summary>
    public override void DoOnSceneLoaded()
    {
        base.DoOnSceneLoaded();

        LoadHouse();
        StartActionByDefaultAction();
    }

    /// <summary>
    /// Input is on from here: the house action starts listening to the UI, and leaving the house by
    /// the device's back key is watched for saving.
    /// </summary>
    public override void DoOnLoadingScreenOut()
    {
        base.DoOnLoadingScreenOut();

        _uiReady = true;
        TryListenHouseActionToUI();

        InGameUI ui = InGameUI.GetCurrentUI();
        if (ui != null && _listenedUI == null)
        {
            _listenedUI = ui;
            _listenedUI.OnBackButtonClicked += HandleOnBackButtonClicked;
        }
    }

    /// <summary>
    /// The house (HouseController) is set up here; it starts zoomed out in the house unless the
    /// scene starts with another action.
    /// </summary>
    protected virtual void InitActions()
    {
        _houseAction.Init(_defaultHouseAction == HouseActionType.House);
    }

    private void LoadHouse()
    {
        SaverManager.Instance.LoadHouse(Blackboard.Instance.currentHouseID);
        HouseController.Instance.InitAfterLoading();
        _houseLoaded = true;
    }

    #endregion

    #region Actions

    /// <summary>
    /// A house scene starts in the house.
    /// </summary>
    protected virtual void StartActionByDefaultAction()
    {
        StartHouseSceneAction(_houseAction);
    }

    /// <summary>
    /// Makes action the current one: the previous action is interrupted if it still runs (an
    /// action that ended itself has already done its part), then the new one starts. Null leaves
    /// no action running.
    /// </summary>
    protected void StartHouseSceneAction(TAction action)
    {
        TAction previousAction = CurrentAction;
        if (previousAction != null)
        {
            previousAction.actionEndEvent -= HandleOnCurrentActionEnd;
        }

        CurrentAction = action;

        if (previousAction != null && previousAction != action && previousAction.IsRunning)
        {
            previousAction.InterruptAction();
        }

        if (action == null)
        {
            return;
        }

        action.actionEndEvent += HandleOnCurrentActionEnd;
        action.StartAction();
        TryListenHouseActionToUI();
    }

    private void HandleOnCurrentActionEnd()
    {
        if (CurrentAction != null)
        {
            CurrentAction.actionEndEvent -= HandleOnCurrentActionEnd;
        }
    }

    /// <summary>
    /// The order of the actions belongs to each house scene, which overrides this and picks the
    /// action after CurrentAction.
    /// </summary>
    public virtual void GoToNextAction()
    {
    }

    /// <summary>
    /// The order of the actions belongs to each house scene, which overrides this and picks the
    /// action before CurrentAction.
    /// </summary>
    public virtual void GoToPreviousAction()
    {
    }

    /// <summary>
    /// The house action subscribes to the UI itself from its second start on; its first start,
    /// once input is on, is wired here.
    /// </summary>
    private void TryListenHouseActionToUI()
    {
        if (_uiReady && !_houseActionListeningToUI && CurrentAction == _houseAction && _houseAction != null && _houseAction.IsRunning)
        {
            _houseActionListeningToUI = true;
            _houseAction.ListenToUI();
        }
    }

    #endregion

    /// <summary>
    /// The house is drawn with the UI in front of its camera (ScreenSpaceCamera), the camera views
    /// of the scan and the spelling with the UI on top (ScreenSpaceOverlay).
    /// </summary>
    public void SetUICanvasRenderMode(RenderMode renderMode)
    {
        Canvas canvas = GetUICanvas();
        if (canvas == null)
        {
            return;
        }

        canvas.renderMode = renderMode;
        if (renderMode == RenderMode.ScreenSpaceCamera)
        {
            canvas.worldCamera = MainCamera;
        }
    }

    private Canvas GetUICanvas()
    {
        if (_uiCanvas == null)
        {
            InGameUI ui = InGameUI.GetCurrentUI();
            if (ui != null)
            {
                _uiCanvas = ui.GetComponentInParent<Canvas>();
            }
        }
        return _uiCanvas;
    }

    #region Saving

    /// <summary>
    /// The back button leaves the house while the house action runs: the house is saved before
    /// the house selection loads.
    /// </summary>
    protected override void HandleOnUIElementTriggered(UIElement uiElement)
    {
        base.HandleOnUIElementTriggered(uiElement);

        if (uiElement.ElementID == BackButtonID && IsInHouseAction())
        {
            SaveHouse(false);
        }
    }

    /// <summary>
    /// The device's back key leaves the house too, except while zoomed into a room.
    /// </summary>
    private void HandleOnBackButtonClicked()
    {
        if (IsInHouseAction() && HouseController.Instance.HouseZoomer != null
            && HouseController.Instance.HouseZoomer.zoomState != HouseZoomer.ZoomState.ZoomIn)
        {
            SaveHouse(false);
        }
    }

    private bool IsInHouseAction()
    {
        return CurrentAction == _houseAction && _houseAction != null && _houseAction.IsRunning && HouseController.HouseInScene();
    }

    protected override void OnApplicationPauseChild(bool pauseStatus)
    {
        base.OnApplicationPauseChild(pauseStatus);

        if (pauseStatus && !_gameQuitting)
        {
            SaveHouse(false);
        }
    }

    protected override void OnApplicationQuitChild()
    {
        base.OnApplicationQuitChild();

        _gameQuitting = true;
        SaveHouse(true);
    }

    /// <summary>
    /// Saves the house's content and its picture in the current house's folder; nothing is saved
    /// before the house has been loaded.
    /// </summary>
    private void SaveHouse(bool gameQuitting)
    {
        if (!_houseLoaded || !HouseController.HouseInScene())
        {
            return;
        }

        SaverManager.Instance.SaveHouse(Blackboard.Instance.currentHouseID, HouseController.Instance.GamePictureSaver, gameQuitting);
    }

    #endregion

    protected override void OnDestroy()
    {
        if (_listenedUI != null)
        {
            _listenedUI.OnBackButtonClicked -= HandleOnBackButtonClicked;
            _listenedUI = null;
        }

        if (CurrentAction != null)
        {
            CurrentAction.actionEndEvent -= HandleOnCurrentActionEnd;
        }

        base.OnDestroy();
    }
}
