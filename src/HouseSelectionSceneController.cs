/*
 * Runs the house selection screen: it loads the saved houses, lays them out in tiers of slots, and
 * sends the player to the next scene for an existing house or a new one. DoOnSceneLoaded sets
 * everything up in order: houses, their event handlers, the add button, then the tier links,
 * indicators and camera scroller. The trash button switches every house into delete mode. A
 * deletion then runs as a chain: smoke and a shrink, then the save delete and the shift of later
 * houses, then the add and trash buttons return 0.6 s later. Each house's HouseIdx is kept equal
 * to its position in selectionHouses, because house events pass that index back to look the house
 * up.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ZenvoRix;

public class HouseSelectionSceneController : SceneController {

    [System.Serializable]
    public class AddHouseButtonParams {
        /// <summary>
        /// Tuning for the add button's idle pulse and its press pulse; endScale is the uniform
        /// scale the plus symbol tweens to.
        /// </summary>
        public Ease easeToUse = DG.Tweening.Ease.Linear;
        public float idleAnimationTime = 1f;
        public float pressedAnimationTime = 0.25f;
        public float endScale = 0.15f;
        public float waitTime = 2f;
    }
    /// <summary>
    /// Exclusive upper bound for the random skin given to a new house, so skins 0 to 7 are
    /// possible.
    /// </summary>
    private const int maxSkinIds = 8;

    [SerializeField] private GameObject addHouseButton;
    [SerializeField] private Transform addHousePlusSymbol;
    private DPRaycastReceiver addHouseButtonReceiver;

    [SerializeField] private List<HouseSelectionTier> tiers;
    [SerializeField] private CameraScroller cameraScroller;

    [SerializeField] private int housesPerTier = 6;
    [SerializeField] private int elementsPerRow = 3;
    [SerializeField] private Transform housesParent;
    [SerializeField] private Vector2 offsetBetweenHouses = new Vector2(0.43f, 0.4f);

    [SerializeField] private TierIndicators tierIndicators;

    /// <summary>
    /// The add button is hidden once the list holds this many houses.
    /// </summary>
    private const int maxNumHouses = 17;
    [SerializeField] private AddHouseButtonParams addHouseButtonParams;
    [SerializeField] private GameObject smokePrefab;

    private List<SelectionHouseController> selectionHouses;
    /// <summary>
    /// True while the trash button has put the houses in delete mode.
    /// </summary>
    private bool deleting = false;
    private int lastTierAvailable;
    private SoundPlayer m_soundPlayer;
    /// <summary>
    /// Set from the moment a house is deleted until ReactivateAddAndDeleteButton runs; while set,
    /// the trash button is ignored.
    /// </summary>
    private bool inDeletingProcess = false;

    private Tweener addButtonTweener;
    /// <summary>
    /// The house whose trash lid was opened last, so only one lid stays open at a time.
    /// </summary>
    private SelectionHouseController lastOpenedLidHouse;

    public Transform HousesParent { get { return housesParent; } }
    
    public HouseSelectionTier GetTier(int tierIdx) {
        return tiers[tierIdx];
    }

    public static HouseSelectionSceneController Instance {
        get {
            return GetCurrentSceneController<HouseSelectionSceneController>();
        }
    }

    public int HousesPerTier { get { return housesPerTier; } }
    public int ElementsPerRow { get { return elementsPerRow; } }
    public Vector2 OffsetBetweenHouses { get { return offsetBetweenHouses; } }
    /// <summary>
    /// The +1 shifts every house one slot on, so slot 0 of tier 0 never holds a house. With the
    /// default 6 per tier, house 4 gives (5)/6 = tier 0, and house 5 gives 6/6 = tier 1.
    /// </summary>
    public int GetTierIdxPerHouseIdx(int houseIdx) { return (houseIdx + 1) / Instance.HousesPerTier; }
    /// <summary>
    /// Slot within the tier, using the same +1 shift: with 6 per tier, house 4 is slot 5 and house
    /// 5 is slot 0 of the next tier.
    /// </summary>
    public int GetIdxInTier(int houseIdx) { return (houseIdx + 1) % Instance.HousesPerTier; }

    /// <summary>
    /// Turns a list position into a world position by way of the tier and the slot in it; both the
    /// loader and the delete shift use this.
    /// </summary>
    public Vector3 GetPositionForHouseIdx(int houseIdx) {
        int tierIdx = GetTierIdxPerHouseIdx(houseIdx);
        int idxInTier = GetIdxInTier(houseIdx);
        return tiers[tierIdx].GetHouseIdxPosition(idxInTier);
    }

    public override void DoOnSceneLoaded() {
        base.DoOnSceneLoaded();

        // Houses are created and placed first, because the tier count and the trash button depend
        // on how many were loaded.
        HousesLoader housesLoader = GetComponent<HousesLoader>();
        selectionHouses = housesLoader.LoadHouses();
        SubscribeToHouseEvents();

        InitAddHouseButton();

        // With no houses this falls back to index 0, so only tier 0 is available. With six houses
        // the last index is 5, which makes tier 1 the last.
        int lastHouseIdx = selectionHouses.Count > 0 ? selectionHouses[selectionHouses.Count - 1].HouseIdx : 0;
        lastTierAvailable = GetTierIdxPerHouseIdx(lastHouseIdx);
        InitTiers(lastTierAvailable);
        tierIndicators.Init(lastTierAvailable);
        cameraScroller.Init(lastTierAvailable);

        InGameUI.GetCurrentUI<HouseSelectionUI>().SetTrashButtonVisible(selectionHouses.Count > 0);

        m_soundPlayer = GetComponent<SoundPlayer>();
        m_soundPlayer.Initialize();

        PersistentSoundManager.Instance.PlayAmbienceSound();
    }

    /// <summary>
    /// Links each tier to its neighbours up to the last available tier. For example, with 3 tiers
    /// and last = 1: tier 0 has a next tier only, tier 1 has a previous tier only, and tier 2 has
    /// neither.
    /// </summary>
    private void InitTiers(int lastTierAvailable) {
        for (int i = 0; i < tiers.Count; i++) {
            bool hasPreviousTier = i <= lastTierAvailable && i != 0;
            bool hasNextTier = i < lastTierAvailable && i != tiers.Count - 1;
            tiers[i].Init(hasPreviousTier, hasNextTier);
        }
    }

    protected override void HandleOnUIElementTriggered(UIElement uiElement) {
        if(uiElement.ElementID == "BackButton") {
            // In the full version, Back leads to mode selection only once the designer scene has
            // been played; otherwise, and in any other version, it leads to the start scene.
            if(Blackboard.Instance.currentGameVersion == GameVersion.FullVersion) {
                //Check if the designer mode was already played
                bool designerExhausted = Blackboard.Instance.WasDesignerScenePlayed();
                if(designerExhausted) {
                    ARLoader.TryToLoadScene(SceneType.ModeSelectionScreen);
                } else {
                    ARLoader.TryToLoadScene(SceneType.Start);
                }
            } else {
                ARLoader.TryToLoadScene(SceneType.Start);
            }
            // Stops listening after a scene load has been requested, so a second Back press is not
            // handled.
            InGameUI.GetCurrentUI().OnUIElementTriggered -= HandleOnUIElementTriggered;
        }
        if (uiElement.ElementID == "TrashButton" && !inDeletingProcess) {
            // Each trash press toggles delete mode. The add button shows only outside delete mode
            // and below the house limit.
            deleting = !deleting;
            SetHousesDeletable(deleting);
            SetAddHouseButtonEnabled(!deleting && selectionHouses.Count < maxNumHouses);
        }
    }

    /// <summary>
    /// houseId is the list position sent by the house, so the saved game id and skin are read from
    /// that entry. An existing house keeps its spelling difficulty.
    /// </summary>
    private void OnHouseSelectedHandler(int houseId) {
        Blackboard.Instance.currentHouseID = selectionHouses[houseId].GameId;
        Blackboard.Instance.currentHouseSkinID = selectionHouses[houseId].SkinId;
        Blackboard.Instance.needToResetSpellingDifficulty = false;
        LoadNextScene();
    }

    private void OnHouseDeletedHandler(int houseId) {
        deleting = false;
        // Turns delete mode off at once, and blocks the trash button until the shift animation has
        // had time to finish.
        inDeletingProcess = true;

        //Instantiate smoke
        GameObject smoke = Instantiate<GameObject>(smokePrefab);
        smoke.transform.position = selectionHouses[houseId].transform.position;
        smoke.transform.position += Vector3.back * 0.1f;

        // The deleted house is still in the list here, so "more than one" means at least one house
        // will remain.
        InGameUI.GetCurrentUI<HouseSelectionUI>().SetTrashButtonVisible(selectionHouses.Count > 1);
        SetHousesDeletable(deleting);
        // The house shrinks over 0.5 s before its save data and list entry are removed.
        selectionHouses[houseId].transform.DOScale(0f, 0.5f).OnComplete(() => OnDeleteHouseAnimationFinished(houseId));
    }

    private void OnDeleteHouseAnimationFinished(int deletedHouseId) {
        // Save data is deleted by game id, not by list position.
        SaverManager.Instance.DeleteHouse(selectionHouses[deletedHouseId].GameId);
        // Must run before RemoveAt: the later houses are still at their old positions, and each
        // one lowers its own HouseIdx to match the list after removal.
        PlayShiftHousesAnimation(deletedHouseId);
        // Delay of 0.6 s, just longer than the 0.5 s shift tween, so the buttons return after the
        // houses have settled.
        Invoke("ReactivateAddAndDeleteButton", 0.6f);
        selectionHouses.RemoveAt(deletedHouseId);
        // For example, with 6 per tier, deleting down to 5 houses empties tier 1, because index 5
        // was its only house.
        if (IsPageRemoved()) {
            RemoveLastTiers();
        }
    }

    private void ReactivateAddAndDeleteButton() {
        // Below the limit again (16 or fewer houses), the add button comes back.
        if (selectionHouses.Count <= (maxNumHouses - 1)) {
            SetAddHouseButtonEnabled(true);
        }
        inDeletingProcess = false;
    }

    private bool IsPageRemoved() {
        // True when the removal emptied the last tier: the count after removal, plus one for the
        // shifted slot, fills whole tiers exactly.
        return (selectionHouses.Count + 1) % housesPerTier == 0;
    }

    private void RemoveLastTiers() {
        // Any tier without a next tier clears the next-tier flag of the one before it. Indicators
        // and the camera are then cut by one tier.
        for (int i = 0; i < tiers.Count; i++) {
            if (!tiers[i].HasNextTier()) {
                tiers[i - 1].RemoveNextTier();
            }
        }

        tierIndicators.RemoveLastTierIndicator();
        cameraScroller.RemoveLastTier();
    }

    private void InitAddHouseButton() {
        addHouseButtonReceiver = addHouseButton.GetComponent<DPRaycastReceiver>();

        // At the limit, the button is hidden and gets no touch handler or idle animation.
        if (selectionHouses.Count < maxNumHouses) {
            addHouseButtonReceiver.OnTouch += OnTouchAddHouseButton;
            // Started by name so that StopCoroutine with the same name can end it on touch.
            StartCoroutine("PlayAddHouseButtonAnimation");
        } else {
            SetAddHouseButtonEnabled(false);
        }
    }

    /// <summary>
    /// With the defaults, the plus symbol scales out for 1 s, back for 1 s, and the pulse restarts
    /// every 2 s.
    /// </summary>
    private System.Collections.IEnumerator PlayAddHouseButtonAnimation() {
        while (true) {
            addButtonTweener = addHousePlusSymbol.DOScale(addHouseButtonParams.endScale, addHouseButtonParams.idleAnimationTime)
                .SetLoops(2, LoopType.Yoyo).SetEase(addHouseButtonParams.easeToUse);

            yield return new WaitForSeconds(addHouseButtonParams.waitTime);
        }
    }

    private void OnTouchAddHouseButton(DPRaycastHit hit) {
        // Stops the idle loop and detaches the button and all house handlers, so nothing else can
        // start a scene change during the press pulse.
        StopCoroutine("PlayAddHouseButtonAnimation");
        addHouseButtonReceiver.OnTouch -= OnTouchAddHouseButton;
        UnsubscribeToHouseEvents();

        // The idle tween is killed without completing, then replaced by a faster pulse to 1.2 ×
        // endScale (0.18 with the defaults, 0.25 s each way). The scene loads when that pulse
        // ends.
        addButtonTweener.Kill(false);
        addButtonTweener = addHousePlusSymbol.DOScale(addHouseButtonParams.endScale * 1.2f, addHouseButtonParams.pressedAnimationTime).
            SetLoops(2, LoopType.Yoyo).SetEase(addHouseButtonParams.easeToUse).OnComplete(OnAddHouseButtonAnimationFinished);

        m_soundPlayer.Play("SO_UI_buttonClick");
    }

    private void OnAddHouseButtonAnimationFinished() {
        addButtonTweener.Kill(false);
        // A new house gets the id after the last created one, a random skin from 0 to 7, and a
        // spelling-difficulty reset.
        Blackboard.Instance.currentHouseID = SaverManager.Instance.GetLastCreatedID() + 1;
        Blackboard.Instance.currentHouseSkinID = Random.Range(0, maxSkinIds);
        Blackboard.Instance.needToResetSpellingDifficulty = true;
        LoadNextScene();
    }

    /// <summary>
    /// Shows or hides the button and its plus symbol, and attaches or detaches the touch handler to
    /// match.
    /// </summary>
    private void SetAddHouseButtonEnabled(bool enabled) {
        addHouseButton.SetActive(enabled);
        addHousePlusSymbol.gameObject.SetActive(enabled);

        if (enabled) {
            addHouseButtonReceiver.OnTouch += OnTouchAddHouseButton;
        } else {
            addHouseButtonReceiver.OnTouch -= OnTouchAddHouseButton;
        }
    }

    private void SetHousesDeletable(bool deletable) {
        for (int i = 0; i < selectionHouses.Count; i++) {
            selectionHouses[i].SetDeletable(deletable);
        }
    }

    private void SubscribeToHouseEvents() {
        for (int i = 0; i < selectionHouses.Count; i++) {
            selectionHouses[i].OnHouseSelected += OnHouseSelectedHandler;
            selectionHouses[i].OnHouseDeleted += OnHouseDeletedHandler;
            selectionHouses[i].OnOpeningTrashLid += OnOpeningTrashLidHandler;
        }
    }

    private void UnsubscribeToHouseEvents() {
        for (int i = 0; i < selectionHouses.Count; i++) {
            selectionHouses[i].OnHouseSelected -= OnHouseSelectedHandler;
            selectionHouses[i].OnHouseDeleted -= OnHouseDeletedHandler;
            selectionHouses[i].OnOpeningTrashLid -= OnOpeningTrashLidHandler;
        }
    }

    /// <summary>
    /// Only houses after the deleted one move, each shifting one slot back.
    /// </summary>
    private void PlayShiftHousesAnimation(int deletedHouseId) {
        for (int i = deletedHouseId + 1; i < selectionHouses.Count; i++) {
            selectionHouses[i].GoToPreviousIndex();
        }
    }

    public void TryUpdateTierIndicators(int previousIdx, int currentIdx) {
        // With only tier 0 available, the indicators are left untouched.
        if (lastTierAvailable > 0) {
            tierIndicators.UpdateTierIndicators(previousIdx, currentIdx);
        }
    }

    private void OnOpeningTrashLidHandler(SelectionHouseController openedLidHouse) {
        // Opening a lid on another house closes the previously opened one.
        if (lastOpenedLidHouse != null && lastOpenedLidHouse != openedLidHouse) {
            lastOpenedLidHouse.CloseTrashLid();
        }

        lastOpenedLidHouse = openedLidHouse;
    }

    protected void OnDestroy() {
        PersistentSoundManager.Instance.StopAmbienceSound();
        base.OnDestroy();
        // Kills any scale tween still running on the plus symbol.
        addHousePlusSymbol.transform.DOKill(false);
    }

    /// <summary>
    /// The full version goes to the designer mode; other versions go to the paintable mode.
    /// </summary>
    private void LoadNextScene() {
        if (Blackboard.Instance.currentGameVersion == GameVersion.FullVersion) {
            ARLoader.TryToLoadScene(SceneType.DesignerModeScreen);
        } else {
            ARLoader.TryToLoadScene(SceneType.PaintableModeScreen);
        }
    }
}
