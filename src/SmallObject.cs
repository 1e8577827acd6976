/*
 * Controls a draggable small object that is placed in rooms, held by receivers or holders, lit,
 * and deleted via a trash bin. Initialize fetches and sets up the dragger, placer, sound player,
 * skin, renderers, rigidbody and collision collider, then initializes other IInitializable
 * components, so it must run before almost any other member is used. A drag runs from DoDragStart,
 * which detaches the object and turns off its physics and collision collider, to DoDragStop, which
 * hands placement to the SOPlacer unless the drag was cancelled or ended over the trash bin. Most
 * collider, drag and render-layer operations recurse into the objects held by child
 * SmallObjectHolders. Listeners learn about drag, receiver, screen-side, trash-bin, lighting and
 * destroy changes through events.
 */
using System;
using System.Collections.Generic;
using ARTools;
using DG.Tweening;
using ZenvoRix;
using EasyEditor;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

/// <summary>
/// Initialize reads the Attachable, Rigidbody, ClickTransferer, HouseObjectSoundPlayer, ModelSkin,
/// SORaycaster and SOCollisionCollider from this object or its children and calls methods on most
/// of them, so all of these must be present on the prefab.
/// </summary>
[RequireComponent(typeof(Attachable))]
public class SmallObject : MonoBehaviour, IDeletable, IRoomSwitcher, IElementInRoom, IInitializable
{
    // We can set the type of the small object from within the Unity editor
    [SerializeField] private SmallObjectType _smallObjectType;

    public SmallObjectType SmallObjectType
    {
        get { return _smallObjectType; }
    }

    public bool NeedNotCombineTexture;

    /// <summary>
    /// Taken from CombineTextureSingleton.instance.CurrentObjId when Initialize runs.
    /// </summary>
    [HideInInspector] public int objId;
    [HideInInspector] public RoomPosition currentRoomType;

    public event Action<SmallObject> OnDragStart;
    public event Action<SmallObject> OnDragStop;

    public event Action<SmallObject> OnDestroyEvent;

    public event Action<ISOReceiver> OnReceivedBy;
    public event Action<ISOReceiver> OnDetachedFrom;

    public event Action<IRoomSwitcher, ScreenSide> OnReachScreenSide;
    public event Action<IRoomSwitcher, ScreenSide, bool> OnLeaveScreenSide;

    public event Action OnLeftTrashbin;

    public event Action OnReachedTrashBin;

    public event Action<Color> OnUpdateLightValue;

    public bool BeingDragged { get; private set; }

    private SmallObjectDragger _dragger;
    /// <summary>
    /// Passed with FloatAmplitude to ModelSkin.RaiseModel when a drag starts; UnraiseModel undoes
    /// it after placement.
    /// </summary>
    private const float RaiseHeight = 0.18f;
    private const float FloatAmplitude = 0.02f;

    private SORaycaster Raycaster { get; set; }

    public bool Holded { get; set; }

    public SmallObjectHolder[] SmallObjectHolders { get; private set; }

    [SerializeField] private Size _size;

    public Size Size
    {
        get { return _size; }
    }

    public ISOReceiver Receiver { get; set; }
    public SOCollisionCollider CollisionCollider { get; private set; }

    private SOPlacer _soPlacer;

    private ModelSkin _modelSkin;

    private Renderer[] _renderers;

    private Vector3 _collisionColliderOffset;

    [Comment("Drag there any subComponent implementing IInitializable you want to initialize (Ex : CoffeeMachine on the Counter).")]
    [SerializeField]
    [FormerlySerializedAs("subComponents")]
    private MonoBehaviour[] _subComponents;

    [Comment("Drag there any subComponent implementing IActivable. They will be deactivate when the small object is deactivated.")]
    [FormerlySerializedAs("activables")]
    [SerializeField]
    private MonoBehaviour[] _activables;

    /// <summary>
    /// When true, EnableColliders and DisableColliders return at once, so Activate and Deactivate
    /// leave colliders and the dragger as they are; DisableCollisionCollider and
    /// EnableCollisionCollider do not check it.
    /// </summary>
    public bool CollidersLocked { private get; set; }

    public Attachable Attachable { get; private set; }

    public SOPositionAdjuster PositionAdjuster
    {
        get { return _positionAdjuster; }
    }

    private SOPositionAdjuster _positionAdjuster;
    private Rigidbody _myRigidbody;
    private ClickTransferer _clickTransferer;

    /// <summary>
    /// Flattens the objects of every holder into one new list; it is empty when there are no
    /// holders, and SmallObjectHolders is null before Initialize.
    /// </summary>
    public List<SmallObject> GetHoldSmallObjects()
    {
        var holdSmallObjects = new List<SmallObject>();
        foreach (var v in SmallObjectHolders)
        {
            holdSmallObjects.AddRange(v.GetSmallObjects());
        }
        return holdSmallObjects;
    }

    public virtual void Initialize()
    {
        objId = CombineTextureSingleton.instance.CurrentObjId;

        // The dragger's screen-side events are re-raised through HandleOnReachScreenSide and
        // HandleOnLeaveScreenSide with this object added as the sender.
        _dragger = new SmallObjectDragger(this, GetComponent<DPDragOnPlane>(), GetComponent<Collider>());
        _dragger.OnReachScreenSide += HandleOnReachScreenSide;
        _dragger.OnLeaveScreenSide += HandleOnLeaveScreenSide;

        Holded = false;
        SmallObjectHolders = GetComponentsInChildren<SmallObjectHolder>();
        _soundPlayer = GetComponent<HouseObjectSoundPlayer>();
        _soundPlayer.Initialize();
        Raycaster = GetComponentInChildren<SORaycaster>();
        _soPlacer = new SOPlacer(this, Raycaster);

        _modelSkin = GetComponentInChildren<ModelSkin>();
        _modelSkin.Initialize();
        // The RendererController is added at runtime and is used only by RenderOnTopOfUI and
        // RenderBehindUI to switch render layers.
        _rendererController = gameObject.AddComponent<RendererController>();
        Attachable = GetComponent<Attachable>();
        _myRigidbody = GetComponent<Rigidbody>();
        _clickTransferer = GetComponent<ClickTransferer>();

        _renderers = GetComponentsInChildren<Renderer>();
        // Reading Renderer.material gives each renderer its own material copy; for types other
        // than books and magazines that copy is tinted white once here, and UpdateLightValue later
        // writes to it through sharedMaterial, which now refers to the copy.
        if (_smallObjectType != SmallObjectType.Book && _smallObjectType != SmallObjectType.Magazine)
        {
            for (int i = 0; i < _renderers.Length; i++)
            {
                _renderers[i].material.TrySetColorButAlpha("_TintColor", Color.white);
            }
        }

        CollidersLocked = false;

        _positionAdjuster = GetComponent<SOPositionAdjuster>();

        CollisionCollider = GetComponentInChildren<SOCollisionCollider>();
        // The collision collider must be initialized before any collider enable or disable call,
        // since those all touch CollisionCollider.MyCollider.
        CollisionCollider.Init();

        // Initialize other components.
        InitializeOtherComponents();
    }


    /// <summary>
    /// Runs last in Initialize so sibling and sub-components see this object's fields already set.
    /// </summary>
    private void InitializeOtherComponents()
    {
        // components
        var initializables = GetComponents<IInitializable>();
        for (int i = 0; i < initializables.Length; i++)
        {
            // GetComponents also returns this component, and calling Initialize on it again would
            // recurse without end.
            if (!ReferenceEquals(initializables[i], this))
            {
                initializables[i].Initialize();
            }
        }

        // Sub-components
        for (int i = 0; i < _subComponents.Length; i++)
        {
            ((IInitializable)_subComponents[i]).Initialize();
        }
    }

    /// <summary>
    /// Points the dragger at the grid's dragging plane, which is the plane the object is dragged
    /// along from then on.
    /// </summary>
    public void AssignToGrid(GridController gridController)
    {
        _dragger.AssignPlane(gridController.GridVisualizer.DraggingPlane);
    }

    public void InformWasReceivedBy(ISOReceiver receiver)
    {
        // The placer keeps the receiver so that DetachFromReceiver and later placement work
        // against it.
        _soPlacer.receiver = receiver;

        if (OnReceivedBy != null)
        {
            OnReceivedBy(receiver);
        }
    }

    public void DetachFromReceiver()
    {
        _soPlacer.DetachFromReceiver();
    }

    public void InformWasDetachedFrom(ISOReceiver receiver)
    {
        if (OnDetachedFrom != null)
        {
            OnDetachedFrom(receiver);
        }
    }

    /// <summary>
    /// Physics is restored only when not being dragged, because a drag keeps the rigidbody
    /// kinematic until DoDragStop places the object.
    /// </summary>
    public void Activate()
    {
        UnMute();
        EnableColliders();
        if (!BeingDragged)
            ActivatePhysic(true, false);

        ActivateHoldedSmallObjects();
    }

    /// <summary>
    /// With mute false the sound player is left as is; afterLoading is passed on to the sound
    /// player's Mute.
    /// </summary>
    public void Deactivate(bool afterLoading = false, bool mute = true)
    {
        if (mute)
        {
            Mute(afterLoading);
        }
        DisableColliders();
        DisablePhysic();
        DeactivateHoldedSmallObjects();
    }

    /// <summary>
    /// When true, DisablePhysic and ActivatePhysic do nothing, so the rigidbody keeps its current
    /// gravity and kinematic state.
    /// </summary>
    public bool PhysicLocked { get; set; }

    public void DisablePhysic()
    {
        if (PhysicLocked) return;
        // Cancels a pending delayed activation so it cannot turn gravity back on after this call.
        CancelInvoke("ActivatePhysicDelayed");
        _myRigidbody.useGravity = false;
        _myRigidbody.isKinematic = true;
    }

    /// <summary>
    /// With withDelay true, ActivatePhysicDelayed runs 0.3 s later and calls ActivatePhysic(false),
    /// so the delayed path never adds the downward force and checks PhysicLocked again at that
    /// time.
    /// </summary>
    public void ActivatePhysic(bool withPullingDownForce = true, bool withDelay = false)
    {
        if (PhysicLocked) return;

        if (withDelay)
        {
            Invoke("ActivatePhysicDelayed", 0.3f);
        }
        else
        {
            ResetPhysic();
            _myRigidbody.useGravity = true;
            _myRigidbody.isKinematic = false;
            if (withPullingDownForce)
            {
                // Adds a small downward force in the default ForceMode.Force right after the body
                // becomes dynamic.
                _myRigidbody.AddForce(0f, -0.1f, 0f);
            }
        }
    }

    private void ActivatePhysicDelayed()
    {
        ActivatePhysic(false);
    }

    /// <summary>
    /// Clears velocity and angular velocity and lets Unity recompute inertia and centre of mass
    /// from the colliders, so a reactivated body starts at rest.
    /// </summary>
    public void ResetPhysic()
    {
        _myRigidbody.velocity = Vector3.zero;
        _myRigidbody.angularVelocity = Vector3.zero;
        _myRigidbody.ResetInertiaTensor();
        _myRigidbody.ResetCenterOfMass();
    }

    public void WakeUp()
    {
        _myRigidbody.WakeUp();
    }

    /// <summary>
    /// Also disables the dragger, deactivates every IActivable in _activables and recurses into
    /// held objects, each of which checks its own CollidersLocked.
    /// </summary>
    public void DisableColliders()
    {
        if (CollidersLocked) return;
        CollisionCollider.MyCollider.enabled = false;

        _dragger.Disable();

        DisableExtraComponent();

        DisableHoldedSmallObjectsColliders();
    }

    private void DisableHoldedSmallObjectsColliders()
    {
        for (int i = 0; i < SmallObjectHolders.Length; i++)
        {
            var holdedObjects = SmallObjectHolders[i].GetSmallObjects();

            for (int j = 0; j < holdedObjects.Count; j++)
            {
                holdedObjects[j].DisableColliders();
            }
        }
    }

    /// <summary>
    /// Each _activables entry is cast to IActivable, so an entry without that interface throws
    /// InvalidCastException.
    /// </summary>
    private void DisableExtraComponent()
    {
        for (int i = 0; i < _activables.Length; i++)
        {
            ((IActivable)_activables[i]).DeactivateActivable();
        }
    }

    public void EnableColliders()
    {
        if (CollidersLocked) return;

        CollisionCollider.MyCollider.enabled = true;

        _dragger.Enable();

        EnableExtraComponent();

        EnableHoldedSmallObjectsColliders();
    }

    private void EnableHoldedSmallObjectsColliders()
    {
        for (int i = 0; i < SmallObjectHolders.Length; i++)
        {
            var holdedObjects = SmallObjectHolders[i].GetSmallObjects();

            for (int j = 0; j < holdedObjects.Count; j++)
            {
                holdedObjects[j].EnableColliders();
            }
        }
    }

    private void EnableExtraComponent()
    {
        for (int i = 0; i < _activables.Length; i++)
        {
            ((IActivable)_activables[i]).ActivateActivable();
        }
    }

    /// <summary>
    /// Unlike DisableColliders, this touches only the collision collider of this object and its
    /// held objects and leaves dragging and activables alone.
    /// </summary>
    public void DisableCollisionCollider()
    {
        CollisionCollider.MyCollider.enabled = false;
        DisableHoldedSmallObjectsCollisionCollider();
    }

    public void SetColliderToTrigger(bool enable)
    {
        CollisionCollider.MyCollider.isTrigger = enable;
    }

    private void DisableHoldedSmallObjectsCollisionCollider()
    {
        for (int i = 0; i < SmallObjectHolders.Length; i++)
        {
            var holdedObjects = SmallObjectHolders[i].GetSmallObjects();

            for (int j = 0; j < holdedObjects.Count; j++)
            {
                holdedObjects[j].DisableCollisionCollider();
            }
        }
    }

    public void EnableCollisionCollider()
    {
        CollisionCollider.MyCollider.enabled = true;
        EnableHoldedSmallObjectsCollisionCollider();
    }

    private void EnableHoldedSmallObjectsCollisionCollider()
    {
        for (int i = 0; i < SmallObjectHolders.Length; i++)
        {
            var holdedObjects = SmallObjectHolders[i].GetSmallObjects();

            for (int j = 0; j < holdedObjects.Count; j++)
            {
                holdedObjects[j].EnableCollisionCollider();
            }
        }
    }

    /// <summary>
    /// Sets the drag collider to the world-space bounds size of the collision collider;
    /// ResetDragCollider restores the dragger's own size.
    /// </summary>
    public void MinimalizeDragCollider()
    {
        _dragger.SetDragColliderSize(CollisionCollider.Bounds.size);
    }

    public void ResetDragCollider()
    {
        _dragger.ResetDragColliderSize();
    }

    /// <summary>
    /// Turns off colliders, dragging and activables of held objects; their physics and sound are
    /// not changed.
    /// </summary>
    private void DeactivateHoldedSmallObjects()
    {
        for (int i = 0; i < SmallObjectHolders.Length; i++)
        {
            var holdedObjects = SmallObjectHolders[i].GetSmallObjects();

            for (int j = 0; j < holdedObjects.Count; j++)
            {
                holdedObjects[j].DisableColliders();
            }
        }
    }

    private void ActivateHoldedSmallObjects()
    {
        for (int i = 0; i < SmallObjectHolders.Length; i++)
        {
            var holdedObjects = SmallObjectHolders[i].GetSmallObjects();

            for (int j = 0; j < holdedObjects.Count; j++)
            {
                holdedObjects[j].EnableColliders();
            }
        }
    }

    public void ActivateClickTransferer()
    {
        _clickTransferer.Activate();
    }

    public void DeactivateClickTransferer()
    {
        _clickTransferer.Deactivate();
    }

    public int GetDraggingFingerID()
    {
        return _dragger.LastFingerIDDragging;
    }

    /// <summary>
    /// Colliders go off first so the object can't be dragged while it shrinks; HandleOnShrinked
    /// then raises OnDeleteAnimationFinished, and destroying the object is left to whoever handles
    /// that.
    /// </summary>
    public void StartDeleteAnimation()
    {
        DisableColliders();
        _modelSkin.Shrink(true);
        _modelSkin.OnShrinked += HandleOnShrinked;
    }

    /// <summary>
    /// A public delegate field rather than an event, so any caller can replace or clear the
    /// handlers.
    /// </summary>
    public Action<SmallObject> OnDeleteAnimationFinished;

    private void HandleOnShrinked()
    {
        if (OnDeleteAnimationFinished != null)
        {
            OnDeleteAnimationFinished(this);
        }
    }

    public bool IsDragCanceled()
    {
        return _dragger.IsDragCancelled();
    }

    public virtual void DestroyDeletable()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Setting _onTrashButton makes DoDragStop skip placement, and rendering on top keeps the
    /// shrunk object visible above the UI.
    /// </summary>
    public void PreDelete()
    {
        _onTrashButton = true;
        _modelSkin.Scale(0.85f);
        RenderOnTopOfUI();

        if (OnReachedTrashBin != null)
        {
            OnReachedTrashBin();
        }
    }

    public void CancelPreDelete()
    {
        _onTrashButton = false;
        _modelSkin.Scale(1f);
        RenderBehindUI();
        if (OnLeftTrashbin != null) OnLeftTrashbin();
    }

    public Transform GetModelTransform()
    {
        return _modelSkin.transform;
    }

    private RendererController _rendererController;
    private HouseObjectSoundPlayer _soundPlayer;
    private bool _onTrashButton;
    /// <summary>
    /// True by default; CancelDrag(false) clears it so the next DoDragStop only restores layers,
    /// and DoDragStop sets it back to true at its end.
    /// </summary>
    private bool _executeDragStopLogic = true;

    /// <summary>
    /// Moves this object's renderers and those of all held objects to the OnTop layer;
    /// RenderBehindUI moves them back to Collision.
    /// </summary>
    public void RenderOnTopOfUI()
    {
        _rendererController.SetRendererLayer(LayerMask.NameToLayer("OnTop"));

        for (int i = 0; i < SmallObjectHolders.Length; i++)
        {
            var holdedObjects = SmallObjectHolders[i].GetSmallObjects();

            for (int j = 0; j < holdedObjects.Count; j++)
            {
                holdedObjects[j].RenderOnTopOfUI();
            }
        }
    }

    public void RenderBehindUI()
    {
        _rendererController.SetRendererLayer(LayerMask.NameToLayer("Collision"));

        for (int i = 0; i < SmallObjectHolders.Length; i++)
        {
            var holdedObjects = SmallObjectHolders[i].GetSmallObjects();

            for (int j = 0; j < holdedObjects.Count; j++)
            {
                holdedObjects[j].RenderBehindUI();
            }
        }
    }

    /// <summary>
    /// The flag is stored before cancelling because the dragger's cancel can lead to DoDragStop,
    /// which reads it.
    /// </summary>
    public void CancelDrag(bool executeDragStopLogic = true)
    {
        _executeDragStopLogic = executeDragStopLogic;

        _dragger.CancelDrag();
    }

    public void DeactivateDraggable()
    {
        _dragger.Disable();
    }

    public void ReactivateDraggable()
    {
        _dragger.Enable();
    }

    /// <summary>
    /// Enables the dragger first, then lets it resume a drag that was cancelled.
    /// </summary>
    public void ReactivateDragAfterCancel()
    {
        _dragger.Enable();
        _dragger.ReactivateDragAfterCancel();
    }

    /// <summary>
    /// Runs the drag-stop placement directly, without changing BeingDragged or raising OnDragStop.
    /// </summary>
    public void ForcePlaceInRoom()
    {
        ExecuteDragStopLogic();
    }

    public void PlaceUnderMainCamera()
    {
        transform.parent = Camera.main.transform;
    }

    public void PlaceUnderElementsInHouse()
    {
        _soPlacer.PlaceUnderElementsInHouse();
    }

    private void Mute(bool afterLoading = false)
    {
        _soundPlayer.Mute(afterLoading);
    }

    public void UnMute()
    {
        _soundPlayer.UnMute();
    }

    public void DisableDrag()
    {
        _dragger.Disable();

        DisableHoldedSmallObjectsDrag();
    }

    private void DisableHoldedSmallObjectsDrag()
    {
        for (int i = 0; i < SmallObjectHolders.Length; i++)
        {
            var holdedObjects = SmallObjectHolders[i].GetSmallObjects();

            for (int j = 0; j < holdedObjects.Count; j++)
            {
                holdedObjects[j].DisableDrag();
            }
        }
    }

    public void EnableDrag()
    {
        _dragger.Enable();
        EnableHoldedSmallObjectsDrag();
    }

    private void EnableHoldedSmallObjectsDrag()
    {
        for (int i = 0; i < SmallObjectHolders.Length; i++)
        {
            var holdedObjects = SmallObjectHolders[i].GetSmallObjects();

            for (int j = 0; j < holdedObjects.Count; j++)
            {
                holdedObjects[j].EnableDrag();
            }
        }
    }


    /// <summary>
    /// Detaching from the receiver and the Attachable happens before interactions are disabled, so
    /// the object leaves its holder before its layers, physics and collision collider go off.
    /// </summary>
    public void DoDragStart()
    {
        _executeDragStopLogic = true;

        if (HouseController.HouseInScene())
        {
            HouseController.Instance.CurrentRoom.WakeUpAllSmallObjects();
        }

        // DetachFromReceiver and Attachable.DetachObject are both needed: the first goes through
        // the placer, the second through the Attachable component.
        DetachFromReceiver();
        Attachable.DetachObject();
        DisableInteractions();
        _modelSkin.RaiseModel(RaiseHeight, FloatAmplitude);
        BeingDragged = true;

        // Event to get back to "waiting" state
        if (OnDragStart != null)
        {
            OnDragStart(this);
        }
    }

    /// <summary>
    /// Three outcomes: normal drop places the object; a drop on the trash bin leaves it raised on
    /// the Default layer with physics off; a cancel with executeDragStopLogic false only restores
    /// layers, leaving physics and the collision collider off and the model raised.
    /// </summary>
    public void DoDragStop()
    {
        BeingDragged = false;

        if (_executeDragStopLogic)
        {
            if (!_onTrashButton) // If item is placed on trashbin, destroy item, so physics and stuff doesn't matter.
            {
                ExecuteDragStopLogic();
            }
        }
        else
        {
            EnsureCanReactivateDrag();
        }

        // Event to get back to "waiting" state
        if (OnDragStop != null)
        {
            OnDragStop(this);
        }
        _executeDragStopLogic = true;
    }

    private void DisableInteractions()
    {
        SetLayerToNotBlockRaycast();
        DisablePhysic();
        DisableCollisionCollider();
    }

    private void EnableInteractions()
    {
        SetBackLayers();
        ActivatePhysic();
        EnableCollisionCollider();
    }

    /// <summary>
    /// When the placer reparents the object, only layers are restored and physics and the collision
    /// collider stay as DisableInteractions left them; otherwise physics returns with the downward
    /// force and the collision collider is re-enabled.
    /// </summary>
    private void ExecuteDragStopLogic()
    {
        bool reparented;
        _soPlacer.PlaceSO(out reparented);

        if (!reparented)
        {
            EnableInteractions();
        }
        else
        {
            SetBackLayers();
        }

        UnraiseModel();
    }

    public void UnraiseModel()
    {
        _modelSkin.UnraiseModel(true);
    }

    private void EnsureCanReactivateDrag()
    {
        SetBackLayers();
    }

    /// <summary>
    /// Putting the object and its collision collider on Default takes them out of the
    /// PureInteractable and Collision layers while dragging.
    /// </summary>
    private void SetLayerToNotBlockRaycast()
    {
        gameObject.layer = LayerMask.NameToLayer("Default");
        CollisionCollider.gameObject.layer = LayerMask.NameToLayer("Default");
    }

    private void SetBackLayers()
    {
        gameObject.layer = LayerMask.NameToLayer("PureInteractable");
        CollisionCollider.gameObject.layer = LayerMask.NameToLayer("Collision");
    }

    private void HandleOnReachScreenSide(ScreenSide screenSide)
    {
        if (OnReachScreenSide != null)
        {
            OnReachScreenSide(this, screenSide);
        }
    }

    /// <summary>
    /// The flag tells listeners whether the finger that triggered the side event is still touching
    /// the screen.
    /// </summary>
    private void HandleOnLeaveScreenSide(ScreenSide screenSide, bool triggeringFingerStillOnScreen = true)
    {
        if (OnLeaveScreenSide != null)
        {
            OnLeaveScreenSide(this, screenSide, triggeringFingerStillOnScreen);
        }
    }

    /// <summary>
    /// Tries each emplacement id in order and stops at the first that succeeds; for example with
    /// ids {"a","b"}, if "a" fails and "b" succeeds the result is true and no further id is tried.
    /// It is false when there is no adjuster, the array is empty, or no id succeeds.
    /// </summary>
    public bool PositionSO(string[] emplacementIds)
    {
        var result = false;
        if (_positionAdjuster != null)
        {
            for (int i = 0; i < emplacementIds.Length; i++)
            {
                result = _positionAdjuster.SetSOPosition(emplacementIds[i]);
                if (result)
                {
                    break;
                }
            }
        }
        return result;
    }

    public void Spawn()
    {
        _modelSkin.Appear();
    }

    /// <summary>
    /// Plays the destroyed effect at the object's position with no rotation before destroying its
    /// GameObject.
    /// </summary>
    public void DeleteAfterGridObjectStepOn()
    {
        // effect
        HouseController.Instance.EffectManager.PlayPoolingEffect(EffectsType.SmallObjectDestroyed, transform.position, Quaternion.Euler(Vector3.zero), 0f, null, 1f);

        DestroySmallObject();
    }

    private void DestroySmallObject()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Runs on any destroy path; it removes the object from the texture-combining singleton if that
    /// still exists and kills tweens on this transform.
    /// </summary>
    private void OnDestroy()
    {
        if (CombineTextureSingleton.HaveInstance())
        {
            CombineTextureSingleton.instance.RemoveSmallObject(this);
        }

        transform.DOKill(false);

        // The null check covers objects destroyed before Initialize created the dragger.
        if (_dragger != null)
        {
            _dragger.DoOnDestroy();
        }

        if (OnDestroyEvent != null)
        {
            OnDestroyEvent(this);
        }
    }

    /// <summary>
    /// Books and magazines are tinted through material, which copies the material per renderer;
    /// other types write to sharedMaterial, which is the per-renderer copy Initialize already made.
    /// </summary>
    public void UpdateLightValue(Color color)
    {
        for (int i = 0; i < _renderers.Length; i++)
        {
            if (_smallObjectType == SmallObjectType.Book
                || _smallObjectType == SmallObjectType.Magazine)
            {
                _renderers[i].material.TrySetColorButAlpha("_TintColor", color);
            }
            else
            {
                _renderers[i].sharedMaterial.TrySetColorButAlpha("_TintColor", color);
            }
        }

        if (OnUpdateLightValue != null)
        {
            OnUpdateLightValue(color);
        }
    }

    /// <summary>
    /// Empty hooks for subclasses to react when an animal starts or stops interacting with the
    /// object.
    /// </summary>
    public virtual void DoOnStartInteractingWithAnimal()
    {

    }

    public virtual void DoOnStopInteractingWithAnimal()
    {

    }

    /// <summary>
    /// Set from outside but readable only here; other code reads it through GetCurrentRoom.
    /// </summary>
    public RoomController CurrentRoom { private get; set; }

    public RoomController GetCurrentRoom()
    {
        return CurrentRoom;
    }
}
