/*
 * Runs the AR camera and image tracking for the ArTarget children and forwards their found and
 * lost events. Initialize comes first: it sets up the error handler, collects the targets, finds
 * the render camera and picks front or back. StartTracking adds auto-created targets, initialises
 * and subscribes to every target, loads the dataset once and starts the ObjectTracker.
 * StopTracking reverses the subscriptions and stops the tracker. StartCamera, StopCamera and
 * ReverseCamera drive the device camera. While no target is reported, Update retries the focus
 * mode about every two seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Vuforia;

public class DPVuforiaManager : MonoBehaviour
{
    public event Action OnVuforiaVideoInitialized;
    public event Action<ArTarget> OnTargetDetected;
    public event Action<ArTarget> OnTargetLost;

    /// <summary>
    /// Name passed to DataSet.Load in LoadDataset.
    /// </summary>
    private const string Dataset = "pandaAR_final_2";

    /// <summary>
    /// When null, InitImageTargetsFromVuforia adds no targets.
    /// </summary>
    [FormerlySerializedAs("modelByDefault")] public GameObject ModelByDefault;

    /// <summary>
    /// Chosen by InitCamera and flipped and saved by ReverseCamera.
    /// </summary>
    public bool CameraFrontOn { get; private set; }

    [FormerlySerializedAs("vuforia")] [SerializeField]
    private VuforiaBehaviour _vuforia;

    [FormerlySerializedAs("fadeOut")] public VuforiaFadeOut FadeOut;
    
    private List<ArTarget> _arTargets;
    private bool _hasFrontCamera;
    private bool _hasBackCamera;
    private Camera _camera;
    private bool _datasetLoaded;

    public void ReverseCamera()
    {
        CameraFrontOn = !CameraFrontOn;
        // Saved as 1 or 0; InitCamera reads it back only on devices that have a back camera.
        PlayerPrefs.SetInt("AR_CAMERA_FRONT_ON", CameraFrontOn ? 1 : 0);
        RestartCamera();
    }

    private void OnApplicationPause(bool paused)
    {
        // _camera is assigned in Initialize, so a resume before Initialize would throw here.
        if (!paused && _camera.enabled)
        {
            FadeOut.FadeOut(1.5f);
        }
    }

    public void Initialize()
    {
        _vuforia.GetComponent<VuforiaInitErrorHandler>().Initialize();

        // The handler is called at once when the runtime is already initialised, and registered
        // otherwise.
        if (VuforiaRuntime.Instance.HasInitialized)
            OnVuforiaInitializedHandler();
        else
            VuforiaARController.Instance.RegisterVuforiaInitializedCallback(OnVuforiaInitializedHandler);
        
        FadeOut.Initialize();
        // Must run before StartTracking, which appends to this list and iterates it.
        LoadARTargets();
        // The render camera is taken from the first child of the VuforiaBehaviour object.
        _camera = _vuforia.transform.GetChild(0).GetComponent<Camera>();
        InitCamera();
    }

    private void LoadARTargets()
    {
        var arTargets = GetComponentsInChildren<ArTarget>();
        _arTargets = new List<ArTarget>(arTargets);
    }

    private void OnDestroy()
    {
        VuforiaARController.Instance.UnregisterVuforiaInitializedCallback(OnVuforiaInitializedHandler);
        VuforiaARController.Instance.UnregisterBackgroundTextureChangedCallback(OnVideoBackgroundStateChangedHandler);
    }

    /// <summary>
    /// The callback is registered before the behaviour is enabled so the first background change is
    /// caught. The handler removes itself, so UnpauseVuforia re-registers it to get the event
    /// again.
    /// </summary>
    public void StartVuforia()
    {
        VuforiaARController.Instance.RegisterBackgroundTextureChangedCallback(
            OnVideoBackgroundStateChangedHandler);
        _vuforia.enabled = true;
    }

    public void PauseVuforia()
    {
        _vuforia.enabled = false;
    }

    public void UnpauseVuforia()
    {
        StartVuforia();
    }

    /// <summary>
    /// A device without a front camera uses the back one. One with a front camera uses it when it
    /// is an iPad or has no back camera, and otherwise keeps the current value. A saved choice
    /// overrides this only when a back camera exists. For example, a phone with both cameras and a
    /// saved 1 uses the front camera. An iPad with only a front camera stays on the front camera
    /// whatever was saved.
    /// </summary>
    public void InitCamera()
    {
        _hasFrontCamera = HasFrontCamera();
        _hasBackCamera = HasBackCamera();

        if (!_hasFrontCamera) //can only use the back camera
        {
            CameraFrontOn = false;
        }
        else //can use both but only if ipad or neither back camera
        {
            if (SystemInfo.deviceModel.Contains("iPad") || !_hasBackCamera)
                CameraFrontOn = true;
        }

        //check if has a better device with back camera that has been previously setted
        if (PlayerPrefs.HasKey("AR_CAMERA_FRONT_ON") && _hasBackCamera)
            CameraFrontOn = PlayerPrefs.GetInt("AR_CAMERA_FRONT_ON") == 1;
    }

    public void StartTracking()
    {
        InitImageTargetsFromVuforia();
        InitializeTargets();
        ListenToTargets();
        LoadDataset();
        TrackerManager.Instance.GetTracker<ObjectTracker>().Start();
    }

    public void StopTracking()
    {
        // This also unregisters each target from its TrackableBehaviour; the next StartTracking
        // registers them again through Initialize.
        UnListenToTargets();
        TrackerManager.Instance.GetTracker<ObjectTracker>().Stop();
    }

    private void LoadDataset()
    {
        // A failed load leaves the flag false, so the next StartTracking tries again.
        if (_datasetLoaded)
        {
            return;
        }

        var objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
        var dataset = objectTracker.CreateDataSet();
        if (dataset.Load(Dataset))
        {
            // The tracker is stopped while the dataset is activated and restarted only if it was
            // running before.
            var trackerWasActive = objectTracker.IsActive;
            objectTracker.Stop();
            objectTracker.ActivateDataSet(dataset);
            if (trackerWasActive)
            {
                objectTracker.Start();
            }

            _datasetLoaded = true;
        }
        else
        {
            Debug.LogError("data set was not found");
        }
    }

    #region CAMERA

    private bool HasFrontCamera()
    {
        // With no devices listed, both checks return false and InitCamera picks the back camera.
        var devices = WebCamTexture.devices;
        foreach (var device in devices)
        {
            if (device.isFrontFacing)
                return true;
        }

        return false;
    }

    private bool HasBackCamera()
    {
        var devices = WebCamTexture.devices;
        foreach (var device in devices)
        {
            if (!device.isFrontFacing)
                return true;
        }

        return false;
    }

    #endregion

    #region TRACKING

    private void InitImageTargetsFromVuforia()
    {
        // Every ImageTargetBehaviour still named "New Game Object" gets a copy of the default
        // model, a RendererController with hidden renderers, a TurnOffBehaviour and an ArTarget.
        // It is then moved under the "Targets" child.
        if (ModelByDefault != null)
        {
            var targetsContainer = transform.Find("Targets");
            var imageTargetBehaviours = FindObjectsOfType<ImageTargetBehaviour>();
            foreach (var imageTargetBehaviour in imageTargetBehaviours)
            {
                if (imageTargetBehaviour.gameObject.name == "New Game Object")
                {
                    GameObject go = Instantiate(ModelByDefault);
                    go.transform.parent = imageTargetBehaviour.transform;
                    // Renaming to the trackable name stops the same object from matching again on
                    // a later StartTracking.
                    imageTargetBehaviour.gameObject.name = imageTargetBehaviour.TrackableName;
                    imageTargetBehaviour.gameObject.AddComponent<RendererController>().HideRenderers();
                    imageTargetBehaviour.gameObject.AddComponent<TurnOffBehaviour>();
                    _arTargets.Add(imageTargetBehaviour.gameObject.AddComponent<ArTarget>());
                    imageTargetBehaviour.transform.parent = targetsContainer;
                    AR.Logger.LogWarning("Tracker automatically generated for " + imageTargetBehaviour.TrackableName);
                }
            }
        }
    }

    private void InitializeTargets()
    {
        foreach (var arTarget in _arTargets)
        {
            arTarget.Initialize();
        }
    }

    /// <summary>
    /// StartTracking calls this each time and StopTracking removes the handlers, so paired calls
    /// keep one subscription per target.
    /// </summary>
    private void ListenToTargets()
    {
        foreach (var arTarget in _arTargets)
        {
            arTarget.OnTargetTracked += HandleOnTargetTracked;
            arTarget.OnTargetLost += HandleOnTargetLost;
        }
    }

    private void UnListenToTargets()
    {
        for (int i = 0; i < _arTargets.Count; i++)
        {
            _arTargets[i].OnTargetTracked -= HandleOnTargetTracked;
            _arTargets[i].OnTargetLost -= HandleOnTargetLost;
            _arTargets[i].UnRegisterTrackableEventHandler();
        }
    }

    private void HandleOnTargetTracked(ArTarget arTarget)
    {
        if (OnTargetDetected != null)
            OnTargetDetected(arTarget);
    }

    private void HandleOnTargetLost(ArTarget arTarget)
    {
        if (OnTargetLost != null)
            OnTargetLost(arTarget);
    }

    #endregion

    #region VUFORIA

    private static void OnVuforiaInitializedHandler()
    {
    }
    
    private void OnVideoBackgroundStateChangedHandler()
    {
        VuforiaARController.Instance.UnregisterBackgroundTextureChangedCallback(
            OnVideoBackgroundStateChangedHandler);
        if (OnVuforiaVideoInitialized != null)
        {
            OnVuforiaVideoInitialized();
        }
    }

    #endregion

    #region SET_FOCUS_MODE

    /// <summary>
    /// True tells Update to stop retrying focus; StartCamera resets it to false.
    /// </summary>
    public void SetFocusModeStatus(bool status)
    {
        haveTarget = status;
    }

    private bool haveTarget = true;
    private bool canSupportFocus = true;

    /// <summary>
    /// While no target is reported and focus is still supported, elapsed time is added up. Once it
    /// passes 2 s, it resets and tries focus again. If every mode fails, retries stop until
    /// StartCamera re-enables them.
    /// </summary>
    private void Update()
    {
        if (haveTarget || !canSupportFocus)
            return;

        addTime += Time.deltaTime;

        if (addTime > 2f)
        {
            addTime = 0;
            canSupportFocus = SetFocusMode();
        }
    }

    /// <summary>
    /// Tries trigger-auto, then continuous-auto, then normal focus; the first one the device
    /// accepts wins.
    /// </summary>
    private bool SetFocusMode()
    {
        var wasSet = CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
        if (wasSet)
            return true;

        wasSet = CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        if (wasSet)
            return true;

        wasSet = CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
        return wasSet;
    }

    #endregion

    #region CAMERA_FUNCTION
    private void RestartCamera()
    {
        // The camera is stopped and deinitialised before StartCamera initialises it in the new
        // direction.
        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();
        StartCamera();
    }

    public void StartCamera()
    {
        // Resetting both flags lets Update keep retrying focus until SetFocusModeStatus(true) is
        // called.
        haveTarget = false;
        canSupportFocus = true;

        _camera.enabled = true;
        var direction = CameraFrontOn
            ? CameraDevice.CameraDirection.CAMERA_FRONT
            : CameraDevice.CameraDirection.CAMERA_BACK;
        CameraDevice.Instance.Init(direction);
        CameraDevice.Instance.Start();
        
        // One direct attempt right after start; its result is ignored here.
        SetFocusMode();
    }

    public void StopCamera()
    {
        _camera.enabled = false;
        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();
    }
    #endregion

    /// <summary>
    /// Seconds since the last focus attempt; only Update resets it.
    /// </summary>
    private float addTime = 0;
}
