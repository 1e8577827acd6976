/*
 * Ties a furniture grid object to optional interactive and toggle components on the same
 * GameObject. It toggles the furniture on click and switches its model between ghost and original
 * shaders through GridFurnitureModel during drag, delete preview and pop out. BeingDrop becomes
 * true when a drag stops. It is cleared when the model's unraise reports completion through
 * OnUnraised, or when a new drag starts. While a delete is previewed, animals held by the
 * interactive furniture draw above the UI and cannot be dragged; cancelling undoes this, and
 * destroying the furniture starts their delete animations.
 */
using ZenvoRix;
using UnityEngine;

public class FurnitureOnGrid : GridObject, IFurnitureObject, IClickReceiver
{
    #region Fields
    private ToggableFurniture _toggableFurniture;
    /// <summary>
    /// When false, ActivateShadow only logs a warning and leaves renderers and stored shaders
    /// untouched.
    /// </summary>
    [SerializeField]
    private bool _shadowActivable = true;
    #endregion

    #region Properties
    public IInteractiveFurniture InteractiveFurniture { get; private set; }

    public bool BeingDrop { get; private set; }
    #endregion

    #region Public Methods
    public void ActivateShadow()
    {
        if (!_shadowActivable)
        {
            Debug.LogWarning("Shadow cannot be activated on this object. You probably need to check the field Shadow Activable");
            return;
        }
        RendererController.ToggleShadow(true, "Object_Shadow", "Glass","SoapBubble","LightGradient","GlowSoft", "MachineWater", "StereoSystem_01_Button", "StereoSystem_01_Wave", "Shower_01_AR_BC");
        // Re-records the shaders after the toggle, so a later SetOriginalShader restores the
        // materials as they are now rather than as they were at Initialize.
        UpdateOriginalShader();
    }

    public void ReceiveClick(DPTouch touch)
    {
        // Clicks received here are forwarded to the dragger, which handles them like its own
        // touches.
        ObjectDragger.TransferClick(touch);
    }
    
    /// <summary>
    /// InteractiveFurniture and the toggle component may be absent and stay null; Model must be a
    /// GridFurnitureModel or the cast below throws.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        InteractiveFurniture = GetComponent<IInteractiveFurniture>();
        _toggableFurniture = GetComponent<ToggableFurniture>();
        if(_toggableFurniture)
        {
            _toggableFurniture.Initialize();
        }
        ObjectDragger.OnClicked += HandleOnClicked;
        ((GridFurnitureModel)Model).OnUnraised += HandleOnUnraised;
    }

    public override Texture2D GetARTexture()
    {
        var rendererController = GetComponent<RendererController>();
        // Returns null when the object has no RendererController.
        return rendererController != null ? rendererController.CustomTexture : null;
    }

    public override void SetARTexture(Texture2D arTexture)
    {
        RendererController rendererController = GetComponent<RendererController>();
        // A RendererController is added on demand, so the texture is applied even to furniture
        // that had none.
        if (rendererController == null)
        {
            rendererController = gameObject.AddComponent<RendererController>();
        }
        rendererController.ApplyTextureWithFilter(arTexture, "_MainTex", "_AR");
    }

    /// <summary>
    /// The delete preview shows the furniture with its normal shader and lifts its animals above
    /// the UI, with dragging off, so they stay visible and fixed.
    /// </summary>
    protected override void CustomPreDelete()
    {
        base.CustomPreDelete();
        ((GridFurnitureModel)Model).SetOriginalShader();

        if (InteractiveFurniture != null)
        {
            var animals = InteractiveFurniture.GetAnimals();
            for (int i = 0; i < animals.Count; i++)
            {
                ((AnimalOnGrid)animals[i]).RenderOnTopOfUI();
                ((AnimalOnGrid)animals[i]).SetDraggable(false);
            }
        }
    }

    /// <summary>
    /// Cancelling the preview returns the model to the ghost shader and undoes the animal changes
    /// made in CustomPreDelete.
    /// </summary>
    protected override void CustomCancelPreDelete()
    {
        base.CustomCancelPreDelete();
        ((GridFurnitureModel)Model).SetTransparentShader();

        if (InteractiveFurniture != null)
        {
            var animals = InteractiveFurniture.GetAnimals();
            for (int i = 0; i < animals.Count; i++)
            {
                ((AnimalOnGrid)animals[i]).RenderBehindUI();
                ((AnimalOnGrid)animals[i]).SetDraggable(true);
            }
        }
    }

    public void SpawnSmallObjects()
    {
        // Only spawners on active objects in the hierarchy are found; each gets SpawnSO(false).
        ISOSpawner[] spawners = GetComponentsInChildren<ISOSpawner>();
        foreach(var spawner in spawners)
        {
            spawner.SpawnSO(false);
        }
    }

    public override void PopOut()
    {
        ((GridFurnitureModel)Model).SetOriginalShader();
        base.PopOut();
    }

    public void UpdateOriginalShader()
    {
        ((GridFurnitureModel)Model).UpdateOriginalShader();
    }
    #endregion

    #region Private Methods

    protected override void HandleOnTouchChangedToDrag()
    {
        // The touch becomes a furniture drag only when no animal in this furniture is being
        // dragged; otherwise nothing happens here.
        if (NotAnimalBeingDragged())
        {
            ObjectDragger.ActivateDrag();
            BeingDrop = false;
        }
    }

    protected override void HandleOnDragStopCustom()
    {
        // Stays true until the model's unraise finishes and HandleOnUnraised clears it.
        BeingDrop = true;
        Model.UnraiseModel();
    }

    private void HandleOnUnraised()
    {
        BeingDrop = false;
    }
    
    private void HandleOnClicked()
    {
        // Clicks toggle only when a ToggableFurniture exists and interaction is enabled; otherwise
        // they are ignored.
        if (_toggableFurniture != null && InteractionEnabled)
        {
            _toggableFurniture.Trigger();
        }
    }

    private bool NotAnimalBeingDragged()
    {
        // True for plain furniture with no interactive component.
        return (InteractiveFurniture == null
                || (InteractiveFurniture != null && InteractiveFurniture.NoAnimalBeingDragged()));
    }

    protected override void OnDestroy()
    {
        // After the base teardown, each animal held by the furniture starts its delete animation.
        base.OnDestroy();
        if (InteractiveFurniture != null)
        {
            var animals = InteractiveFurniture.GetAnimals();
            for (int i = 0; i < animals.Count; i++)
            {
                ((AnimalOnGrid)animals[i]).StartDeleteAnimation();
            }
        }
    }
    #endregion
}
