/*
 * Scrolls a camera sideways between tier positions supplied by HouseSelectionSceneController,
 * where each tier's CameraDummy is a rest point. A one-finger drag offsets the camera along X, and
 * releasing past a threshold tweens it to the neighbouring tier. Init must run first: it snaps the
 * camera to tier 0 and, through OnTierChanged, sets the drag limits and subscribes to touch
 * events. While a tween runs, touch handlers are unsubscribed and Update does nothing, so only the
 * tween moves the camera. Its completion callback resubscribes the handlers and clears the tween,
 * so dragging can resume.
 */
using UnityEngine;
using DG.Tweening;
using ZenvoRix;

public class CameraScroller : MonoBehaviour {
    public enum CameraMovementDirection {
        Right = 0,
        Left = 1
    }

    /// <summary>
    /// Lerp rate used while the finger is up. It is multiplied by deltaTime, so at about 0.0167 s
    /// per frame a value of 20 gives t ≈ 0.33, which takes a 0.1 offset to about 0.067 in one
    /// frame.
    /// </summary>
    [SerializeField] private float returnSpeed = 20;
    /// <summary>
    /// Offset limit toward a side that has a neighbouring tier; minSideDisplacement is used toward
    /// a side with none (see UpdateMaxDisplacements).
    /// </summary>
    [SerializeField] private float maxSideDisplacement = .1f;
    [SerializeField] private float minSideDisplacement = .1f;
    /// <summary>
    /// A release must pass this offset to change tier; with the defaults the drag must exceed 0.02,
    /// while clamping stops it at 0.1.
    /// </summary>
    [SerializeField] private float changeTierThreshold = .02f;

    private float displacement;
    private bool isDragging;
    private int currentTierIdx;
    private Camera myCamera;
    private Tween cameraTween;

    private float maxLeftDisplacement;
    private float maxRightDisplacement;
    private int lastTierAvailable;
    private bool initialized;
    private int currentFingerId;
    private int previousTierIdx;

    public void Init(int lastTierAvailable) {
        this.lastTierAvailable = lastTierAvailable;
        this.currentTierIdx = 0;
        this.myCamera = GetComponent<Camera>();
        this.GoToCurrentTierDummy(false);
        this.initialized = true;

    }

    /// <summary>
    /// If the camera sits on the removed tier, it first tweens one tier left, then the upper bound
    /// shrinks.
    /// </summary>
    public void RemoveLastTier() {
        if (this.currentTierIdx == this.lastTierAvailable) {
            ChangeTier(CameraMovementDirection.Left);
        }
        this.lastTierAvailable--;
    }


    void Update() {
        if (this.initialized && this.cameraTween == null) {
            // Once the camera is within 0.001 of its dummy and no drag is active, its position is
            // no longer written each frame.
            if (!this.CameraIsInCurrentTierPosition() || this.isDragging) {
                this.UpdateDisplacement();
                HouseSelectionTier currentTier = HouseSelectionSceneController.Instance.GetTier(this.currentTierIdx);
                this.myCamera.transform.position = currentTier.CameraDummy.position + (Vector3.right * this.displacement);
            }
        }
    }

   

    private void OnTouchDownHandler(ZenvoRix.DPTouch touch) {
        this.currentFingerId = touch.fingerId;
        this.isDragging = true;
    }

    private void OnTouchUpHandler(ZenvoRix.DPTouch touch) {
        // Only the finger that started the drag ends it. Resetting the id to -1 makes releases by
        // other fingers no-ops until a new touch down.
        if (touch.fingerId == this.currentFingerId) {
            this.isDragging = false;
            if (this.displacement > this.changeTierThreshold) {
                if (this.currentTierIdx < this.lastTierAvailable)
                    ChangeTier(CameraMovementDirection.Right);
            }
            else if (this.displacement < -this.changeTierThreshold) {
                if (this.currentTierIdx > 0) 
                    ChangeTier(CameraMovementDirection.Left);
           }
            this.currentFingerId = -1;
        }
    }

    private void UpdateDisplacement() {
        if (!this.isDragging) {
            this.displacement = Mathf.Lerp(this.displacement, 0, Time.deltaTime * returnSpeed);
        }
        else {
            DPTouch touch = DPInput.GetTouch(this.currentFingerId);
            if (touch != null) {
                // Finger motion is inverted and scaled: dragging 60 pixels left in one frame adds
                // 0.02 to the offset and moves the camera right.
                this.displacement += -touch.deltaPosition.x / 3000;
            }
        }

        this.displacement = Mathf.Clamp(this.displacement, this.maxLeftDisplacement, this.maxRightDisplacement);
    }

    private void ChangeTier(CameraMovementDirection cameraMovementDirection) {
        this.previousTierIdx = this.currentTierIdx;
        int displacementMultiplier = cameraMovementDirection == CameraMovementDirection.Right ? 1 : -1;
        this.UpdateTierIndex(this.currentTierIdx + displacementMultiplier);
        this.UnlistenToTouchEvents();
        GoToCurrentTierDummy(true);

    }

    private void GoToCurrentTierDummy(bool interpolate = false) {
            if (interpolate) {
                float dummyPosition = GetCurrentTierCameraDummyXPos();
                // Only X is tweened, over 0.5 seconds, and OnTierChanged runs when the tween
                // completes.
                cameraTween = this.myCamera.transform.DOMoveX(dummyPosition, .5f).SetEase(Ease.InOutSine).OnComplete(this.OnTierChanged);
            
        }
        else {
            this.myCamera.transform.position = HouseSelectionSceneController.Instance.GetTier(this.currentTierIdx).CameraDummy.position;
            this.OnTierChanged();
        }
    }

    private void OnTierChanged() {
        HouseSelectionSceneController.Instance.TryUpdateTierIndicators(this.previousTierIdx, this.currentTierIdx);
        this.UpdateMaxDisplacements();
        // Limits are recomputed before the offset is zeroed because each tier has different
        // neighbours; a zero offset makes the new dummy the exact rest point.
        this.displacement = 0;
        ListenToTouchEvents(); 
        cameraTween.Kill();
        cameraTween = null;
    }

    private void UpdateMaxDisplacements() {
        HouseSelectionTier currentTier = HouseSelectionSceneController.Instance.GetTier(currentTierIdx);
        // Toward a side with no tier the clamp uses minSideDisplacement; otherwise it uses
        // maxSideDisplacement.
        maxLeftDisplacement = !currentTier.HasPreviousTier() ? -this.minSideDisplacement : -this.maxSideDisplacement;
        maxRightDisplacement = !currentTier.HasNextTier() ? this.minSideDisplacement : this.maxSideDisplacement;
    }

    private void ListenToTouchEvents() {
        DPInput.Instance.OnTouchDown += this.OnTouchDownHandler;
        DPInput.Instance.OnTouchUp += this.OnTouchUpHandler;
    }

    private void UnlistenToTouchEvents() {
        // Skipped when no DPInput instance exists, so OnDestroy does not touch a missing input
        // object.
        if (DPInput.Instance != null) {
            DPInput.Instance.OnTouchDown -= this.OnTouchDownHandler;
            DPInput.Instance.OnTouchUp -= this.OnTouchUpHandler;
        }
    }

    private bool CameraIsInCurrentTierPosition() {
        HouseSelectionTier currentTier = HouseSelectionSceneController.Instance.GetTier(this.currentTierIdx);
        return Vector3.Magnitude(this.myCamera.transform.position - currentTier.CameraDummy.position) < .001f;
    }
    private void UpdateTierIndex(int nextTierIndx) {
        previousTierIdx = currentTierIdx;
        this.currentTierIdx = nextTierIndx;
    }


    private float GetCurrentTierCameraDummyXPos()
    {
        Debug.Log("Get Current tiers " + currentTierIdx);
        HouseSelectionTier currentTier = HouseSelectionSceneController.Instance.GetTier(currentTierIdx);
        return currentTier.CameraDummy.position.x;
    }

    void OnDestroy() {
        this.UnlistenToTouchEvents();
    }
}
