/*
 * Runs the quest mode scene as a loop of two actions. When the quest action ends, a truck load is
 * counted and the house action starts. When the house action ends, the quest action restarts until
 * enough loads are counted, and then the mode selection scene loads. Initialization prepares both
 * actions, subscribes to their end events, resets the counter and starts the first action, in that
 * order. The back button breaks the loop by unsubscribing from and de-initializing both actions.
 */
using DG.Tweening;
using ZenvoRix;
using UnityEngine;
using UnityEngine.Serialization;

public class QuestModeSceneController : SceneController {
    [SerializeField]
    [FormerlySerializedAs("questAction")]
    private QuestAction _questAction;

    [SerializeField]
    [FormerlySerializedAs("questHouseAction")]
    private QuestHouseAction _questHouseAction;

    [SerializeField]
    [FormerlySerializedAs("actionByDefault")]
    private QuestModeActions _actionByDefault;

    [SerializeField]
    [FormerlySerializedAs("houseScene")]
    private GameObject _houseScene;

    [SerializeField]
    [FormerlySerializedAs("truckLoadTimes")]
    private int _truckLoadTimes = 3;

    private int _truckLoadedCounter = 0;

    /// <summary>
    /// Set once the back button is handled, so later UI triggers during the scene change are
    /// ignored.
    /// </summary>
    private bool _isExiting = false;

    public Truck Truck = new Truck();

    public static QuestModeSceneController Instance {
        get {
            return GetCurrentSceneController<QuestModeSceneController> ();
        }
    }

    /// <summary>
    /// With 3 loads configured and one counted, this returns 3 - 1 = 2.
    /// </summary>
    public int GetRemainingTruckLoadTimes() {
        return _truckLoadTimes - _truckLoadedCounter;
    }

    protected override void InitializeInternal() {
        base.InitializeInternal ();
        FadeInOut.Instance.Init();
        InitActions ();
        SubscribeToActionEvents ();
        _truckLoadedCounter = 0;
        StartFirstAction ();
        _isExiting = false;
    }

    public override void DoOnSceneLoaded() {
        base.DoOnSceneLoaded();
        HouseController.Instance.HouseMusicHelper.Init();
    }

    protected override void HandleOnUIElementTriggered(UIElement uiElement) {
        if (!_isExiting) {
            string elementId = uiElement.ElementID;
            switch (elementId) {
                case "BackButton":
                    _isExiting = true;
                    InGameUI.GetCurrentUI<QuestModeUI>().HideBackButton();
                    // Handlers are detached before DeInit, so an end event raised during teardown
                    // cannot start another action or load the scene again.
                    UnsubscribeToActionEvents();
                    _questAction.DeInit();
                    _questHouseAction.DeInit();
                    ARLoader.TryToLoadScene(SceneType.ModeSelectionScreen);
                    InGameUI.GetCurrentUI().OnUIElementTriggered -= HandleOnUIElementTriggered;
                    break;
            }
        }
    }

    private void OnQuestActionEndEventHandler() {
        // The load is counted before the house action starts.
        _truckLoadedCounter++;
        StartQuestModeAction(_questHouseAction);
    }

    private void OnQuestHouseActionEndEventHandler() {
        // With _truckLoadTimes = 3, the counter is 1 and then 2 after the first two loads, so the
        // quest action restarts. After the third load, 3 < 3 fails and mode selection loads.
        if (_truckLoadedCounter < _truckLoadTimes) {
            StartQuestModeAction(_questAction);
        } else {
            ARLoader.TryToLoadScene(SceneType.ModeSelectionScreen);
        }
    }

    private void SubscribeToActionEvents() {
        _questAction.actionEndEvent += OnQuestActionEndEventHandler;
        _questHouseAction.actionEndEvent += OnQuestHouseActionEndEventHandler;
    }

    private void UnsubscribeToActionEvents() {
        _questAction.actionEndEvent -= OnQuestActionEndEventHandler;
        _questHouseAction.actionEndEvent -= OnQuestHouseActionEndEventHandler;
    }

    private void InitActions() {
        _questAction.Init();
        _questHouseAction.Init();
    }

    private void StartFirstAction() {
        // None falls back to the quest action.
        TAction actionToStart = _actionByDefault == QuestModeActions.None ? _questAction : GetActionByDefault();
        StartQuestModeAction(actionToStart);
    }

    private void StartQuestModeAction(TAction action) {
        action.StartAction();
    }

    private TAction GetActionByDefault() {
        TAction actionToReturn = null;

        switch (_actionByDefault) {
            case QuestModeActions.QuestAction:
                actionToReturn = _questAction;
                break;
            case QuestModeActions.QuestHouseAction:
                actionToReturn = _questHouseAction;
                break;
        }
        return actionToReturn;
    }

    protected override void OnDestroy() {
        base.OnDestroy ();
        // Kills every active DOTween tween, not just the ones this scene started.
        DOTween.KillAll ();
    }

    public void SetHouseSceneEnabled(bool isEnabled) {
        _houseScene.SetActive (isEnabled);
    }
}
