/*
 * Runs an AR scan session on top of DPVuforiaManager and reports tracked targets through three
 * events. StartVuforia waits for the video-initialized callback, and a StartScan issued earlier is
 * held in _startScanRequested and carried out then. While tracking, each detected target replaces
 * the previous one. A customizable target has its texture extracted first; then the target is
 * shown, positioned for the active camera and announced. Update raises the following event every
 * frame after that, until the target is lost. The bCanShowModel flag can hold back the latest
 * detection until StarSendTrackedEnvent releases it.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System;
using Vuforia;

public class ScanHandler : MonoBehaviour {
    public event Action<ArTarget> OnARTargetFollowingEvent;
    public event Action<ArTarget> OnARTargetCapturedEvent;
    public event Action<ArTarget> OnARTargetLostEvent;

    public DPVuforiaManager VuforiaManager { 
        get { return _vuforiaManager; } 
    }

    private ArTarget LastTrackedTarget { get; set; }
    public ScanState CurrentState { get { return _currentState; } }

    private bool _initialized;

    [FormerlySerializedAs("hideTargetWhenLost")]
    [SerializeField] bool _hideTargetWhenLost;
    [FormerlySerializedAs("vuforiaManager")]
    [SerializeField] DPVuforiaManager _vuforiaManager;
    [FormerlySerializedAs("textureExtractor")]
    [SerializeField] TextureExtractor _textureExtractor;
    [FormerlySerializedAs("unloadTextures")]
    [SerializeField] bool _unloadTextures;

    private ScanState _currentState = ScanState.Deactivated;

    public void InitializeVuforia() {
        // After this, detections are shown at once; only a cleared flag makes
        // OnTargetTrackedHandler hold them.
        bCanShowModel = true;
        VuforiaManager.Initialize();
    }

    public void StartVuforia() {
        VuforiaManager.OnVuforiaVideoInitialized += VuforiaManager_OnVuforiaVideoInitialized;
        VuforiaManager.StartVuforia();
    }

    void VuforiaManager_OnVuforiaVideoInitialized() {
        // The handler removes itself, so the callback starts a pending scan at most once per
        // StartVuforia.
        VuforiaManager.OnVuforiaVideoInitialized -= VuforiaManager_OnVuforiaVideoInitialized;

        _initialized = true;

        if (_startScanRequested) {
            StartScanInternal();
        }
    }

    private bool _startScanRequested;

    public void StartScan() {
        if (!_initialized) {
            _startScanRequested = true;
            return;
        }

        StartScanInternal();
    }

    void StartScanInternal() {
        _startScanRequested = false;
        _vuforiaManager.StartCamera();
        _vuforiaManager.UnpauseVuforia();
        SetTrackingEnabled(true);
        // The focus-mode status is set false while searching and set true in
        // OnTargetTrackedHandler when a target is accepted.
        _vuforiaManager.SetFocusModeStatus(false);
        _currentState = ScanState.Tracking;
        ToggleTextureExtractor(true);
    }

    public void StopScan() {
        _startScanRequested = false;
        SetTrackingEnabled(false);
        // An extraction cut short drops its handler, so the next one adds it once.
        _textureExtractor.OnTextureExtracted -= HandleOnTextureExtracted;
        ToggleTextureExtractor(false);
        _vuforiaManager.StopCamera();
        _vuforiaManager.PauseVuforia();
        _currentState = ScanState.Deactivated;
    }

    private void ToggleTextureExtractor(bool isEnabled)
    {
        _textureExtractor.gameObject.SetActive(isEnabled);
    }

    public void FlipCamera() {
        _vuforiaManager.ReverseCamera();
    }

    public bool CameraFrontOn() {
        return _vuforiaManager.CameraFrontOn;
    }

    ArTarget tempArTarget;
    public bool bCanShowModel = false;

    public void StarSendTrackedEnvent() {
        bCanShowModel = true;

        // Only the most recent held-back detection is replayed; earlier ones were overwritten in
        // tempArTarget.
        if (tempArTarget != null) {
            OnTargetTrackedHandler(tempArTarget);
        }

        tempArTarget = null;
    }

    private void OnTargetTrackedHandler(ArTarget target) {

        if (!bCanShowModel) {
            tempArTarget = target;
            return;
        }

        _vuforiaManager.SetFocusModeStatus(true);
        // Subscribed once however many detections come before a loss, and removed on the first
        // loss, so the lost handler runs once per loss.
        _vuforiaManager.OnTargetLost -= OnTargetLostHandler;
        _vuforiaManager.OnTargetLost += OnTargetLostHandler;

        // The previous target is hidden and, depending on _unloadTextures, unloaded before the new
        // one takes its place.
        if (LastTrackedTarget != null) {
            ResetLastTrackedTarget();
        }

        LastTrackedTarget = target;

        if (target.IsCustomizable) {
            ExtractCustomizableTexture();
        }
        else {
            OnARTargetCaptured(target);
        }
    }

    void OnARTargetCaptured(ArTarget target) {
        _currentState = ScanState.FollowingARTarget;
        target.GetRendererController().ShowRenderers();
        
        // Customizable targets already received the extracted texture, and animal and floor
        // targets keep their current one.
        if (!target.IsCustomizable && !(target is AnimalTarget) && !(target is FloorTarget))
        {
            target.GetRendererController().LoadHighDefTexture();
        }

        // Back and front cameras need different model placement, chosen from the manager's
        // CameraFrontOn.
        if (!_vuforiaManager.CameraFrontOn)
        {
            target.SetBackCameraModelPositioning();
        }
        else
        {
            target.SetModelToDefaultPoint();
        }

        TrySendARTargetCapturedEvent(target);
    }

    void Update() {
        if (_currentState == ScanState.FollowingARTarget) {
            if (OnARTargetFollowingEvent != null) {
                OnARTargetFollowingEvent(LastTrackedTarget);
            }
        }
    }

    private void OnTargetLostHandler(ArTarget target) {
        _vuforiaManager.OnTargetLost -= OnTargetLostHandler;

        // The double negation uses Unity's object-to-bool conversion, which is also false for a
        // destroyed target.
        if (!!LastTrackedTarget)
        {
            LastTrackedTarget.DoOnModelToRotator();
        }

        if (LastTrackedTarget != null && _hideTargetWhenLost) {
            ResetLastTrackedTarget();
        }

        // A loss during extraction cancels it and drops the handler, so no texture arrives for a
        // target that is no longer tracked.
        if (_currentState == ScanState.ExtractingTexture) {
            _textureExtractor.OnTextureExtracted -= HandleOnTextureExtracted;
            _textureExtractor.StopExtractTexture();
        }

        _currentState = ScanState.Tracking;

        if (OnARTargetLostEvent != null) {
            // The event carries the target reported lost, not LastTrackedTarget, which may already
            // be cleared.
            OnARTargetLostEvent(target);
        }
    }

    /// <summary>
    /// Callers check LastTrackedTarget for null first; it is dereferenced here without a check.
    /// </summary>
    void ResetLastTrackedTarget() {
        if (_unloadTextures && !LastTrackedTarget.IsCustomizable) {
            LastTrackedTarget.SetImageTargetBehaviorEnabled(isEnabled: true);
            if (!(LastTrackedTarget is AnimalTarget) && !(LastTrackedTarget is FloorTarget))
            {
                LastTrackedTarget.GetRendererController().UnloadTexture();
            }
        }

        LastTrackedTarget.GetRendererController().HideRenderers();
        LastTrackedTarget = null;
    }

    private void ExtractCustomizableTexture() {
        _currentState = ScanState.ExtractingTexture;
        _textureExtractor.OnTextureExtracted += HandleOnTextureExtracted;
        // The card id and camera facing go to the extractor, and HandleOnTextureExtracted finishes
        // the capture when the texture arrives.
        _textureExtractor.ExtractTexture(LastTrackedTarget.GetComponent<ImageTargetBehaviour>(), _vuforiaManager.CameraFrontOn, LastTrackedTarget.GetCardId());
    }

    private void HandleOnTextureExtracted(Texture2D texture) {
        _textureExtractor.OnTextureExtracted -= HandleOnTextureExtracted;
        LastTrackedTarget.ApplyARTexture(texture);
        OnARTargetCaptured(LastTrackedTarget);
    }

    private void TrySendARTargetCapturedEvent(ArTarget target) {
        if (OnARTargetCapturedEvent != null) {
            OnARTargetCapturedEvent(target);
        }
    }

    public void SetTrackingEnabled(bool isEnabled) {
        // Repeated calls with the same value do nothing, so OnTargetDetected is never subscribed
        // twice.
        if (isEnabled != _trackingEnabled) {
            _trackingEnabled = isEnabled;

            if (_trackingEnabled) {
                _vuforiaManager.StartTracking();
                ListenToTrackingEvent();
            }
            else {
                _vuforiaManager.StopTracking();
                UnlistenToTrackingEvents();
            }
        }
    }
    
    private bool _trackingEnabled;

    private void ListenToTrackingEvent() {
        _vuforiaManager.OnTargetDetected += OnTargetTrackedHandler;
    }

    private void OnDestroy() {
        _textureExtractor.OnTextureExtracted -= HandleOnTextureExtracted;
        UnlistenToTrackingEvents();
    }

    private void UnlistenToTrackingEvents() {
        _vuforiaManager.OnTargetDetected -= OnTargetTrackedHandler;
        _vuforiaManager.OnTargetLost -= OnTargetLostHandler;
    }
}
