/*
 * Ties one image target to its child model and reports its tracking changes. Awake records the
 * model's local pose, hides the model, caches components and reads an ease curve from the
 * grandparent. Initialize must then run to register with the TrackableBehaviour. After that, each
 * status change raises OnTargetTracked or OnTargetLost. Other callers move the model between the
 * default, confirm and back-camera poses. DoOnCaptured starts a delayed pop-in scale tween, and
 * SetModelToConfirmPoint cancels it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using Vuforia;


public class ArTarget : MonoBehaviour, ITrackableEventHandler
{
    #region EventHandlers

    /// <summary>
    /// Raised on every change whose new status is DETECTED, TRACKED or EXTENDED_TRACKED, so a
    /// change from DETECTED to TRACKED raises it twice in a row.
    /// </summary>
    public event Action<ArTarget> OnTargetTracked;
    /// <summary>
    /// Raised for every new status other than the three that count as found.
    /// </summary>
    public event Action<ArTarget> OnTargetLost;

    #endregion

    [SerializeField] private Transform pointOnRotator;
    /// <summary>
    /// Only its local position, rotation and scale are used; they are copied onto the model after
    /// the model is reparented under the confirm holder.
    /// </summary>
    [SerializeField] private Transform pointOnConfirm;
    /// <summary>
    /// When left null, SetBackCameraModelPositioning does nothing at all.
    /// </summary>
    [SerializeField] private Transform pointOnBackCamera;
    [SerializeField] private GameObject shadow;

    [SerializeField] protected Transform model;

    [SerializeField] private CardId cardId = CardId.None;
    [SerializeField] private bool customizable = true;

    /// <summary>
    /// Initialize calls ActivateShadow only when this is true and the instance is not an
    /// AnimalTarget.
    /// </summary>
    [SerializeField] private bool _shadowActivable = true;
    
    /// <summary>
    /// Used as the ease of the pop-in scale tween.
    /// </summary>
    private AnimationCurve _animationCurve;
    private ImageTargetBehaviour imagetTargetBehavior;
    /// <summary>
    /// Captured in Awake before the model is hidden; SetModelToDefaultPoint restores them, so the
    /// model's pose at Awake defines the default.
    /// </summary>
    private Vector3 modelDefaultLocalPosition;
    private Quaternion modelDefaultLocalRotation;
    private Vector3 modelDefaultLocalScale;
    private RendererController rendererController;
    /// <summary>
    /// Holds the last texture passed to ApplyARTexture so that DestroyARTexture can release it.
    /// </summary>
    protected Texture2D currentTexture;

    public CardId GetCardId()
    {
        return cardId;
    }

    //GETTERS y SETTERS

    public bool IsCustomizable
    {
        get { return customizable; }
    }

    public Transform PointOnRotator
    {
        get { return pointOnRotator; }
        set { }
    }

    public Transform Model
    {
        get { return model; }
    }

    /// <summary>
    /// Awake already caches the component, so this lookup only runs when Awake has not.
    /// </summary>
    public RendererController GetRendererController()
    {
        if (rendererController == null)
        {
            rendererController = GetComponent<RendererController>();
        }

        return rendererController;
    }

    //GENERAL
    protected virtual void Awake()
    {
        modelDefaultLocalPosition = model.localPosition;
        modelDefaultLocalRotation = model.localRotation;
        modelDefaultLocalScale = model.localScale;
        model.gameObject.SetActive(false);
        imagetTargetBehavior = GetComponent<ImageTargetBehaviour>();
        rendererController = GetComponent<RendererController>();
        // InitRenderers runs before HideRenderers so the hide call works on initialised renderers.
        rendererController.InitRenderers();
        rendererController.HideRenderers();
        // Needs a grandparent transform with an AnimationCurveProvider; otherwise this line throws
        // a NullReferenceException.
        _animationCurve = transform.parent.parent.GetComponent<AnimationCurveProvider>().AnimationCurve;
    }
    
    private void ActivateShadow()
    {
        rendererController.ToggleShadow(true,
            "Object_Shadow",
            "Glass",
            "SoapBubble",
            "LightGradient",
            "GlowSoft",
            "MachineWater",
            "StereoSystem_01_Button",
            "StereoSystem_01_Wave",
            "Shower_01_AR_BC");
    }
    
    /// <summary>
    /// Must run before tracking callbacks can arrive; DPVuforiaManager.StartTracking calls it again
    /// after each stop, so ActivateShadow can run more than once.
    /// </summary>
    public void Initialize()
    {
        RegisterTrackableEventHandler();
        if (_shadowActivable && !(this is AnimalTarget))
        {
            ActivateShadow();
        }
    }

    //TARGETS

    private void RegisterTrackableEventHandler()
    {
        // Without a TrackableBehaviour nothing registers, and neither event ever fires.
        var trackableBehaviour = GetComponent<TrackableBehaviour>();
        if (trackableBehaviour)
        {
            trackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    public void UnRegisterTrackableEventHandler()
    {
        var trackableBehaviour = GetComponent<TrackableBehaviour>();
        if (trackableBehaviour)
        {
            trackableBehaviour.UnregisterTrackableEventHandler(this);
        }
    }

    /// <summary>
    /// Called by the tracking library; any status other than the three found ones counts as lost.
    /// </summary>
    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus,
        TrackableBehaviour.Status newStatus)
    {
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
    }

    //CALLBACKS
    private void OnTrackingFound()
    {
        if (OnTargetTracked != null)
        {
            OnTargetTracked(this);
        }
    }

    private void OnTrackingLost()
    {
        if (OnTargetLost != null)
        {
            OnTargetLost(this);
        }
    }

    #region MODELS

    public void AttachModel()
    {
        // Reparenting comes first so that the default local pose restored next is relative to this
        // target.
        model.parent = transform;
        SetModelToDefaultPoint();
        DoOnAttachModel();
    }

    public void SetModelToConfirmPoint(Transform confirmModelHolder)
    {
        if (shadow != null)
        {
            shadow.SetActive(false);
        }
        // Kills a running or pending pop-in scale tween, otherwise it would keep scaling the model
        // after it moves to the confirm pose.
        CancelInvoke("PlayPopOutAnimation");
        model.transform.DOKill();
        // The parent is set before the local values are copied, so the confirm pose is relative to
        // confirmModelHolder.
        model.parent = confirmModelHolder;
        model.localPosition = pointOnConfirm.localPosition;
        model.localRotation = pointOnConfirm.localRotation;
        model.localScale = pointOnConfirm.localScale;
    }

    /// <summary>
    /// Also re-activates the model, which Awake hides.
    /// </summary>
    public void SetModelToDefaultPoint()
    {
        if (shadow != null)
        {
            shadow.SetActive(false);
        }
        model.gameObject.SetActive(true);
        model.localPosition = modelDefaultLocalPosition;
        model.localRotation = modelDefaultLocalRotation;
        model.localScale = modelDefaultLocalScale;
    }

    public void DoOnModelToRotator()
    {
        if (shadow != null)
        {
            shadow.SetActive(false);
        }
    }

    /// <summary>
    /// Copies the back-camera point's local values into the model's local space under its current
    /// parent.
    /// </summary>
    public void SetBackCameraModelPositioning()
    {
        if (pointOnBackCamera != null)
        {
            model.transform.localPosition = pointOnBackCamera.transform.localPosition;
            model.transform.localRotation = pointOnBackCamera.transform.localRotation;
            model.transform.localScale = pointOnBackCamera.transform.localScale;
            model.gameObject.SetActive(true);

            //Assign its shadow -Pandita to panda-
            if (shadow != null)
            {
                //Activar sombra
                shadow.SetActive(true);
                // Needs a MeshRenderer on the shadow; both the GameObject and the renderer are
                // switched on.
                shadow.GetComponent<MeshRenderer>().enabled = true;



                //Colocar sobre el target
                shadow.transform.parent = model.transform;
            }
        }
    }

    public void SetImageTargetBehaviorEnabled(bool isEnabled)
    {
        imagetTargetBehavior.enabled = isEnabled;
    }

    #endregion

    #region AR_TEXTURE

    public virtual void ApplyARTexture(Texture2D texture)
    {
        // The texture is applied through the "_AR" filter before being recorded for later
        // destruction.
        rendererController.ApplyTextureWithFilter(texture, "_MainTex", "_AR");
        currentTexture = texture;
    }

    /// <summary>
    /// Clearing the field makes repeated calls do nothing.
    /// </summary>
    public void DestroyARTexture()
    {
        if (currentTexture != null)
        {
            Destroy(currentTexture);
            currentTexture = null;
        }
    }

    public virtual string GetARTextureFilterId()
    {
        return "_MainTex";
    }

    #endregion

    #region EVENTS

    /// <summary>
    /// Shows the model, tints it white and collapses it to zero scale. After 0.3 s it grows over 1
    /// s to half size on each axis, whatever its default scale is.
    /// </summary>
    public virtual void DoOnCaptured()
    {
        model.gameObject.SetActive(true);
        rendererController.ModifyShaderColorProperty("_TintColor", Color.white, "_AR");
        model.transform.localScale = Vector3.zero;
        Invoke("PlayPopOutAnimation", 0.3f);
    }


    /// <summary>
    /// Called by name through Invoke and CancelInvoke, so renaming it breaks both calls.
    /// </summary>
    private void PlayPopOutAnimation()
    {
        model.transform.DOScale(0.5f*Vector3.one, 1f).SetEase(_animationCurve);
    }

    /// <summary>
    /// Empty hooks that derived targets override; AttachModel calls DoOnAttachModel last.
    /// </summary>
    protected virtual void DoOnAttachModel()
    {
    }

    public virtual void DoOnStartConfirm(ConfirmAction confirmAction)
    {
    }

    #endregion
}
