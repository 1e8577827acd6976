/*
 * Places a piece of furniture on room grids and runs its drag, delete and rendering lifecycle.
 * Initialize collects child components (dragger, model, position marker, small object holders,
 * receivers and colliders), initializes them, and hooks the dragger's events. AssignGridController
 * must run after Initialize and before a drag, because it sets the draggable area from the grid's
 * size. During a drag, the dragger reports normalized positions, which are passed to the current
 * GridController to try a placement. When the drag stops, the object either settles and turns its
 * interactions back on, or goes back to its last valid tile. Deletion runs in order: PreDelete,
 * StartDeleteAnimation, then DestroyDeletable.
 */
using System;
using System.Collections.Generic;
using EasyEditor;
using UnityEngine;
using UnityEngine.Serialization;

public class GridObject : MonoBehaviour, IGridObject, IDeletable, IRoomSwitcher, IElementInRoom, IInitializable
{
    // Variables
    [SerializeField] private GridObjectType _gridObjectType;
    /// <summary>
    /// Number of tiles the object spans; SetDraggableArea narrows the draggable width by this many
    /// tiles.
    /// </summary>
    [SerializeField] private int _size;
    /// <summary>
    /// Position and grid from the latest SetToGridTilePosition call that moved the object;
    /// HandleOnDragStop and ForcePlaceInRoom use them to send the object back when a drag ends
    /// elsewhere.
    /// </summary>
    private Grid.Position _lastValidPosition;
    private GridController _lastGridControllerWithValidPosition;
    /// <summary>
    /// Filled in Initialize; the small objects in these holders follow this object's layer,
    /// collider and activation changes.
    /// </summary>
    private SmallObjectHolder[] _smallObjectHolders;

    /// <summary>
    /// Each entry is cast to IInitializable in InitializeCustomSubComponents, after the object's
    /// own and default components are initialized.
    /// </summary>
    [FormerlySerializedAs("subComponents")] 
    [Message("Drag there any subComponent implementing IInitializable you want to initialize (Ex : CoffeeMachine on the Counter).")]
    [SerializeField] private MonoBehaviour[] _subComponents;

    /// <summary>
    /// Added at runtime in Initialize rather than looked up, so each instance gets its own
    /// controller.
    /// </summary>
    protected RendererController RendererController;
    protected CurrentPosition CurrentPosition;
    private InContactAttacher[] _attachers;
    private SOReceiver[] _soReceivers;
    private GridObjectCollisionCollider[] _collisionColliders;
    /// <summary>
    /// Set by CancelDrag and cleared at drag start and at the end of HandleOnDragStop, so
    /// IsDragCanceled is true only while a cancelled drag is being stopped.
    /// </summary>
    private bool _dragCancel;
    /// <summary>
    /// When true, the object adds one to DeviceHelper's furniture count in Initialize and removes
    /// one in OnDestroy.
    /// </summary>
    [HideInInspector] public bool IsCustomizable;
    private HouseObjectSoundPlayer _soundPlayer;
    
    // Actions
    private Action<GridObject> onSetOnTile;
    private Action<GridObject> onDragStart;
    private Action<GridObject> onDragEnd;
    private Action<GridObject> onDestroyEvent;
    private Action<IRoomSwitcher, ScreenSide> onReachScreenSide;
    private Action<IRoomSwitcher, ScreenSide, bool> onLeaveScreenSide;
    private Action<GridObject> onPopOff;

    // Properties
    public GridObjectType GridObjectType
    {
        get { return _gridObjectType; }
    }

    public int Size
    {
        get { return _size; }
    }

    public Grid.Position Position { get; set; }
    public bool BeingDragged { get; private set; }

    public bool BeingDestroyed { get; private set; }

    public GridController CurrentGridController { get; private set; }

    public GridController InitialGridController { get; private set; }

    /// <summary>
    /// Can run many times: only the first call fixes InitialGridController, while each call
    /// recomputes the draggable area and dragging collider for the new grid. ObjectDragger must
    /// already be set by Initialize.
    /// </summary>
    public void AssignGridController(GridController gridController)
    {
        if (InitialGridController == null)
        {
            InitialGridController = gridController;
        }
        
        CurrentGridController = gridController;
        SetDraggableArea();
        ObjectDragger.SetDraggingCollider(CurrentGridController.GridVisualizer.GetDraggingCollider());
    }

    public RoomPosition CurrentRoomPosition { get; private set; }
    public GridObjectModel Model { get; private set; }
    public GridObjectDragger ObjectDragger { get; private set; }

    // Event
    public event Action<GridObject> OnSetOnTile
    {
        add { onSetOnTile += value; }
        remove { onSetOnTile -= value; }
    }

    public event Action<GridObject> OnDragStart
    {
        add { onDragStart += value; }
        remove { onDragStart -= value; }
    }

    public event Action<GridObject> OnDragEnd
    {
        add { onDragEnd += value; }
        remove { onDragEnd -= value; }
    }

    public event Action<GridObject> OnDestroyEvent
    {
        add { onDestroyEvent += value; }
        remove { onDestroyEvent -= value; }
    }

    public event Action<IRoomSwitcher, ScreenSide> OnReachScreenSide
    {
        add { onReachScreenSide += value; }
        remove { onReachScreenSide -= value; }
    }

    public event Action<IRoomSwitcher, ScreenSide, bool> OnLeaveScreenSide
    {
        add { onLeaveScreenSide += value; }
        remove { onLeaveScreenSide -= value; }
    }

    public event Action<GridObject> OnPopOff
    {
        add { onPopOff += value; }
        remove { onPopOff -= value; }
    }

    // Methods
    public virtual void Initialize()
    {
        BeingDragged = false;
        // Every lookup here must come before InitializeComponents, which uses these references and
        // subscribes to the dragger's events.
        ObjectDragger = GetComponentInChildren<GridObjectDragger>();

        if (IsCustomizable)
        {
            DeviceHelper.instance.currnetFurnitureCount++;
        }

        CurrentPosition = GetComponentInChildren<CurrentPosition>();
        Model = GetComponentInChildren<GridObjectModel>();

        _attachers = GetComponentsInChildren<InContactAttacher>();
        _smallObjectHolders = GetComponentsInChildren<SmallObjectHolder>();
        _soReceivers = GetComponentsInChildren<SOReceiver>();
        _collisionColliders = GetComponentsInChildren<GridObjectCollisionCollider>();
            
        _soundPlayer = GetComponent<HouseObjectSoundPlayer>();
        // Optional; UpdateLightValue skips it when absent.
        mParticlesColorHandler = GetComponent<ParticlesColorHandler>();

        if (_soundPlayer != null)
        {
            _soundPlayer.Initialize();
        }

        RendererController = gameObject.AddComponent<RendererController>();

        // Only FurnitureOnGrid objects load a texture here, while OnDestroy calls UnloadTexture
        // for every object.
        if (this is FurnitureOnGrid)
        {
            RendererController.LoadTextureBasedOnQualityLevel();
        }
            
        // Puts the object at the off-grid marker position, so IsNotPlacedOnGrid stays true until a
        // grid places it.
        EnsureObjectNotOnGridAtCreation();
        InitializeComponents();
    }

    private void InitializeComponents()
    {
        InitializeOwnComponents();
        InitializeDefaultSubComponents();
        InitializeCustomSubComponents();
    }

    private void InitializeOwnComponents()
    {
        var ownComponents = GetComponents<IInitializable>();

        // Remove the reference on this object 
        for (int i = 0; i < ownComponents.Length; i++)
        {
            // GetComponents also returns this GridObject; calling Initialize on it again would
            // recurse without end.
            if (!ReferenceEquals(ownComponents[i], this))
            {
                ownComponents[i].Initialize();
            }
        }
    }

    private void InitializeDefaultSubComponents()
    {
        InitializeObjectDragger();
        // Together, these two calls initialize every collision collider and every small object
        // holder found in Initialize.
        InitializeSmallObjectHolders();
        InitializeCollisionColliders();
        CurrentPosition.Initialize();
        Model.Initialize();
    }

    private void InitializeCustomSubComponents()
    {
        for (int i = 0; i < _subComponents.Length; i++)
        {
            ((IInitializable) _subComponents[i]).Initialize();
        }
    }

    private void InitializeObjectDragger()
    {
        ObjectDragger.Initialize();

        // Only the start handler is subscribed here; the stop and move handlers are added when a
        // drag actually starts.
        ObjectDragger.OnTouchChangedToDrag += HandleOnTouchChangedToDrag;
        ObjectDragger.OnDragStart += HandleOnDragStart;
        ObjectDragger.OnReachScreenSide += HandleOnReachScreenSide;
        ObjectDragger.OnLeaveScreenSide += HandleOnLeaveScreenSide;
    }

    private void InitializeSmallObjectHolders()
    {
        for (int i = 0; i < _collisionColliders.Length; i++)
        {
            _collisionColliders[i].Initialize();
        }
    }

    private void InitializeCollisionColliders()
    {
        for (int i = 0; i < _smallObjectHolders.Length; i++)
        {
            _smallObjectHolders[i].Initialize();
        }
    }

    private void EnsureObjectNotOnGridAtCreation()
    {
        // int.MinValue on both axes marks "not on a grid"; a fresh object has Position (MinValue,
        // MinValue), so IsNotPlacedOnGrid returns true.
        Position = new Grid.Position(int.MinValue, int.MinValue);
    }

    public virtual Texture2D GetARTexture()
    {
        return null;
    }

    public virtual void SetARTexture(Texture2D arTexture)
    {
    }

    public int GetDraggingFingerID()
    {
        return ObjectDragger.GetDraggingFingerID();
    }

    /// <summary>
    /// Preview shown while the dragged object is over the trash: shadow and marker hidden, model
    /// shrunk, drawn above the UI. The trash flag makes HandleOnDragStop skip DragStopLogic;
    /// CancelPreDelete undoes each step.
    /// </summary>
    public void PreDelete()
    {
        CurrentPosition.HideShadow();
        CurrentPosition.HideMarker();
        _onTrashButton = true;
        Model.SlightlyShrink();
        RenderOnTopOfUI();
        CustomPreDelete();
    }

    protected virtual void CustomPreDelete()
    {
    }

    public void CancelPreDelete()
    {
        _onTrashButton = false;
        CurrentPosition.ShowShadow();
        CurrentPosition.ShowMarker(false);
        Model.CancelSlightlyShrink();
        RenderBehindUI();
        CustomCancelPreDelete();
    }

    protected virtual void CustomCancelPreDelete()
    {
    }

    /// <summary>
    /// Disables dragging and interactions before the throw-away pop-off animation, then notifies
    /// OnDeleteBeforeDestroy; destruction itself is left to DestroyDeletable.
    /// </summary>
    public void StartDeleteAnimation()
    {
        SetDraggable(false);
        DeactivateInteractions();
        Model.PopOff(true);

        if (OnDeleteBeforeDestroy != null)
        {
            OnDeleteBeforeDestroy(this);
        }
    }

    private bool _onTrashButton;

    public bool IsOnTrashbin()
    {
        return _onTrashButton;
    }

    /// <summary>
    /// Public delegate field, invoked once by StartDeleteAnimation before the object is destroyed.
    /// </summary>
    public Action<GridObject> OnDeleteBeforeDestroy;

    public Transform GetModelTransform()
    {
        return Model.ModelSkin.transform;
    }

    public bool IsDragCanceled()
    {
        return _dragCancel;
    }

    /// <summary>
    /// The dragger may be parented elsewhere during a drag, so it is brought back under this
    /// transform first and is then destroyed with the object.
    /// </summary>
    public void DestroyDeletable()
    {
        BeingDestroyed = true;
        // Expects a SavableGridObject on the same GameObject; its AR texture is deleted before
        // destruction.
        GetComponent<SavableGridObject>().DeleteARTexture();
        ObjectDragger.transform.parent = transform;
        Destroy(gameObject);
    }

    // Rendering method
    public void RenderOnTopOfUI()
    {
        // Moves this object's renderers to the OnTop layer and has each held small object render
        // on top too, so the whole stack draws above the UI together.
        RendererController.SetRendererLayer(LayerMask.NameToLayer("OnTop"));

        // Render Small object on this object
        for (int i = 0; i < _smallObjectHolders.Length; i++)
        {
            List<SmallObject> smallObjects = _smallObjectHolders[i].GetSmallObjects();

            for (int j = 0; j < smallObjects.Count; j++)
            {
                smallObjects[j].RenderOnTopOfUI();
            }
        }
    }

    public void RenderBehindUI()
    {
        // Reverses RenderOnTopOfUI for the object and every held small object, going back to the
        // Default layer.
        RendererController.SetRendererLayer(LayerMask.NameToLayer("Default"));

        // Render Small object on this object
        for (int i = 0; i < _smallObjectHolders.Length; i++)
        {
            List<SmallObject> smallObjects = _smallObjectHolders[i].GetSmallObjects();

            for (int j = 0; j < smallObjects.Count; j++)
            {
                smallObjects[j].RenderBehindUI();
            }
        }
    }

    // Helper methods concerning object placement
    public bool IsNotPlacedOnGrid()
    {
        // True only for the marker position set in EnsureObjectNotOnGridAtCreation.
        return Position == new Grid.Position(int.MinValue, int.MinValue);
    }

    public virtual void SetToGridTilePosition(Vector3 position, bool notBeingDragged = false)
    {
        // Returns early when neither the position nor the grid changed since the last move, so
        // OnSetOnTile fires once per real move; two calls with Position (3,4) on the same grid
        // move the object only once.
        if (_lastValidPosition == Position && _lastGridControllerWithValidPosition == CurrentGridController)
        {
            return;
        }

        _lastValidPosition = Position;
        _lastGridControllerWithValidPosition = CurrentGridController;

        // Outside a drag, the dragger is also snapped back under this transform at its original
        // offset; during a drag it stays where it is.
        if (notBeingDragged)
        {
            ObjectDragger.transform.SetParentCustom(transform);
            ObjectDragger.transform.localPosition = ObjectDragger.OriginalLocalPosition;
        }

        transform.position = position;

        if (onSetOnTile != null)
        {
            onSetOnTile(this);
        }
    }

    public virtual void PopOut()
    {
        CurrentPosition.ShowMarker(true);
        CurrentPosition.HideShadow();
        ResetDraggerPosition();
        Model.PopOut();
    }

    public void PopOff(bool throwAway = false)
    {
        Model.PopOff(throwAway);
        // The handler is added after the animation starts and removes itself when it runs, so each
        // PopOff gives one OnPopOff notification.
        Model.OnPopOff += OnPopOffHandler;
    }

    private void OnPopOffHandler()
    {
        Model.OnPopOff -= OnPopOffHandler;
        if (onPopOff != null)
        {
            onPopOff(this);
        }
    }

    public void Activate()
    {
        UnMute();
        SetDraggable(true);
        ActivateHoldedSmallObjects();
    }

    /// <summary>
    /// Muting is optional. Activate also unmutes held small objects, but this method only disables
    /// their colliders.
    /// </summary>
    public void Deactivate(bool afterLoading = false, bool mute = true)
    {
        if (mute)
        {
            Mute(afterLoading);
        }

        SetDraggable(false);
        DeactivateHoldedSmallObjects();
    }
    

    /// <summary>
    /// Cleared by DeactivateInteractions at drag start and on delete; set again by
    /// ActivateInteractions once a drag ends on a grid.
    /// </summary>
    protected bool InteractionEnabled = true;

    public void DeactivateInteractions()
    {
        InteractionEnabled = false;
        DeactivateSOReceivers();
        DeactivateCollisionWithSmallObject();
        DeactivateHoldedSmallObjects();
    }

    private void ActivateInteractions()
    {
        InteractionEnabled = true;
        ActivateSOReceivers();
        ActivateCollisionWithSmallObject();
        ActivateHoldedSmallObjects();
    }

    private void DeactivateSOReceivers()
    {
        for (int i = 0; i < _soReceivers.Length; i++)
        {
            _soReceivers[i].DeactivateReceiver(false);
        }
    }

    private void ActivateSOReceivers()
    {
        for (int i = 0; i < _soReceivers.Length; i++)
        {
            _soReceivers[i].ActivateReceiver(false);
        }
    }

    private void ActivateCollisionWithSmallObject()
    {
        foreach (var collider in _collisionColliders)
        {
            collider.ActivateCollisionWithSmallObject();
        }
    }

    private void DeactivateCollisionWithSmallObject()
    {
        foreach (var collider in _collisionColliders)
        {
            collider.DeactivateCollisionWithSmallObject();
        }
    }

    private void DeactivateHoldedSmallObjects()
    {
        for (int i = 0; i < _smallObjectHolders.Length; i++)
        {
            List<SmallObject> smallObjects = _smallObjectHolders[i].GetSmallObjects();

            for (int j = 0; j < smallObjects.Count; j++)
            {
                smallObjects[j].DisableColliders();
            }
        }
    }

    private void ActivateHoldedSmallObjects()
    {
        for (int i = 0; i < _smallObjectHolders.Length; i++)
        {
            List<SmallObject> smallObjects = _smallObjectHolders[i].GetSmallObjects();

            for (int j = 0; j < smallObjects.Count; j++)
            {
                smallObjects[j].EnableColliders();
                smallObjects[j].UnMute();
            }
        }
    }

    /// <summary>
    /// Builds a new list on each call, flattening the small objects of every holder.
    /// </summary>
    public List<SmallObject> GetHoldSmallObjects()
    {
        List<SmallObject> smallObjects = new List<SmallObject>();

        foreach (var smallObjectHolder in _smallObjectHolders)
        {
            smallObjects.AddRange(smallObjectHolder.GetSmallObjects());
        }

        return smallObjects;
    }

    /// <summary>
    /// Valid only during a drag. The flags set here are read by HandleOnDragStop at the next drag
    /// stop; passing executeDragStopLogic false skips DragStopLogic for that stop only.
    /// </summary>
    public void CancelDrag(bool executeDragStopLogic = true)
    {
        if (BeingDragged)
        {
            _dragCancel = true;
            _executeDragStopLogic = executeDragStopLogic;
            ObjectDragger.CancelDrag();
        }
        else
        {
            AR.Logger.LogError("You are trying to cancel a drag on an object not being dragged : " + name);
        }
    }

    public void DeactivateDraggable()
    {
        SetDraggable(false);
    }

    public void ReactivateDraggable()
    {
        SetDraggable(true);
    }

    public void ReactivateDragAfterCancel()
    {
        SetDraggable(true);
        ObjectDragger.ReactivateDragAfterCancel();
    }

    /// <summary>
    /// Ends a drag at the grid point under the dragger and tries to place there. If placement fails
    /// but the object had been on a grid, it goes back to its last valid tile. Nothing happens when
    /// the raycast misses the grid.
    /// </summary>
    public void ForcePlaceInRoom()
    {
        Vector2 normalizedPosition;
        var raycastOnGrid = ObjectDragger.RaycastOnGrid(out normalizedPosition);

        if (raycastOnGrid)
        {
            var foundPlaceToPlace = CurrentGridController.TryPlaceGridObject(normalizedPosition, this, true);
            if (!foundPlaceToPlace && !IsNotPlacedOnGrid())
            {
                HouseController.Instance.MoveGridObjectToGrid(_lastGridControllerWithValidPosition, _lastValidPosition, this);
            }

            CurrentPosition.HideMarker();
            DragStopLogic();
        }
    }

    public void PlaceUnderMainCamera()
    {
        ObjectDragger.transform.parent = Camera.main.transform;
    }

    public void PlaceUnderElementsInHouse()
    {
        ObjectDragger.transform.parent = HouseController.Instance.ElementsInHouseParent;
    }

    public void SetCurrentRoom(RoomPosition roomPosition)
    {
        CurrentRoomPosition = roomPosition;
    }

    public void ShowShadow()
    {
        CurrentPosition.ShowShadow();
    }

    public void HideShadow()
    {
        CurrentPosition.HideShadow();
    }

    public void SetDraggable(bool isEnabled)
    {
        ObjectDragger.SetDraggable(isEnabled);
    }

    private void Mute(bool afterLoading = false)
    {
        if (_soundPlayer != null)
        {
            _soundPlayer.Mute(afterLoading);
        }
    }

    private void UnMute()
    {
        if (_soundPlayer != null)
        {
            _soundPlayer.UnMute();
        }
    }

    public void Float()
    {
        Model.MakeModelFloating();
    }

    private void DispatchGridObjectOnGrid()
    {
        for (int i = 0; i < _smallObjectHolders.Length; i++)
        {
            _smallObjectHolders[i].DoGridObjectOnGrid();
        }
    }

    private void SetDraggableArea()
    {
        var gridVisualizer = CurrentGridController.GridVisualizer;
        // Example: grid at the origin, height 10, width 8, tile 1, Size 2 gives position (4, 2.5,
        // -4.5) and size (6, 5, 9); the width is reduced by Size tiles and the depth by one tile.
        var areaPosition = gridVisualizer.GridPosition
                           - (gridVisualizer.GridRealWorldHeight - gridVisualizer.TileSize) * .5f * Vector3.forward
                           + gridVisualizer.GridRealWorldWidth * .5f * Vector3.right
                           + 2.5f * Vector3.up;

        var areaSize = (gridVisualizer.GridRealWorldHeight - gridVisualizer.TileSize) * Vector3.forward
                       + (gridVisualizer.GridRealWorldWidth - Size * gridVisualizer.TileSize) * Vector3.right
                       + 5 * Vector3.up;

        ObjectDragger.SetAreaSize(areaSize, areaPosition);
    }

    protected virtual void HandleOnTouchChangedToDrag()
    {
        ObjectDragger.ActivateDrag();
    }

    protected virtual void HandleOnDragStart()
    {
        // Swaps the start handler for the stop and move handlers, so each drag start pairs with
        // one stop. The cancel and stop-logic flags are reset for this drag.
        BeingDragged = true;
        _executeDragStopLogic = true;
        _dragCancel = false;

        ObjectDragger.OnDragStart -= HandleOnDragStart;
        ObjectDragger.OnDragStop += HandleOnDragStop;
        ObjectDragger.OnTryMoveToNormalizedPosition += HandleOnTryMoveToNormalizedPosition;
        // Frees the dragger from this transform so it can move on its own; ResetDraggerPosition
        // puts it back.
        ObjectDragger.transform.parent = HouseController.Instance.ElementsInHouseParent;

        // Small objects in contact are attached before interactions are turned off, so they travel
        // with the object; DetachSmallObjects releases them after the object is dropped on a grid.
        AttachSmallObjects();

        Model.RaiseModel();
        CurrentPosition.ShowMarker();
        CurrentPosition.ShowShadow();
        DeactivateInteractions();

        // An object not yet on a grid gets the normal rotation while dragged; DragStopLogic
        // restores the appear rotation if it is dropped still off grid.
        if (IsNotPlacedOnGrid())
        {
            Model.SetModelNormalRotation();
        }
        if (onDragStart != null)
        {
            onDragStart(this);
        }

        HandleOnDragStartCustom();
    }

    private void AttachSmallObjects()
    {
        foreach (var attacher in _attachers)
        {
            attacher.AttachObjectsInContact();
        }
    }

    protected virtual void HandleOnDragStartCustom()
    {
    }

    private void HandleOnTryMoveToNormalizedPosition(Vector2 position)
    {
        CurrentGridController.TryPlaceGridObject(position, this);
    }

    private void HandleOnDragStop()
    {
        // Reverses the subscriptions made in HandleOnDragStart so the next drag can begin.
        ObjectDragger.OnDragStop -= HandleOnDragStop;
        ObjectDragger.OnDragStart += HandleOnDragStart;
        ObjectDragger.OnTryMoveToNormalizedPosition -= HandleOnTryMoveToNormalizedPosition;

        BeingDragged = false;

        if (onDragEnd != null)
        {
            onDragEnd(this);
        }

        CurrentPosition.HideMarker();
        // Skipped while over the trash, where the delete flow takes over, or when CancelDrag asked
        // for no stop logic.
        if (!_onTrashButton && _executeDragStopLogic)
        {
            DragStopLogic();
        }

        // Reset only after the stop logic has read them, ready for the next drag.
        _executeDragStopLogic = true;
        _dragCancel = false;

        // If the last valid tile is on a different grid and no room switch is under way, the
        // object moves back there. For example, dragged from room A to room B without a valid
        // placement in B, it returns to its last tile in A.
        if (_lastGridControllerWithValidPosition != null && _lastGridControllerWithValidPosition != CurrentGridController
                                                         && !HouseController.Instance.IsSwitchingRoom())
        {
            HouseController.Instance.MoveGridObjectToGrid(_lastGridControllerWithValidPosition, _lastValidPosition, this);
        }
    }

    /// <summary>
    /// Off grid, only the appear rotation is restored and interactions stay off. On a grid, the
    /// subclass hook runs, interactions come back, holders are told the object is on the grid, and
    /// attached small objects are released.
    /// </summary>
    private void DragStopLogic()
    {
        ResetDraggerPosition();

        if (IsNotPlacedOnGrid())
        {
            Model.SetModelAppearRotation();
        }
        else
        {
            HandleOnDragStopCustom();
            ActivateInteractions();
            DispatchGridObjectOnGrid();
            DetachSmallObjects();
        }
    }

    protected virtual void HandleOnDragStopCustom()
    {
    }

    private void DetachSmallObjects()
    {
        foreach (var attacher in _attachers)
        {
            attacher.DetachObjects();
        }
    }

    protected void ResetDraggerPosition()
    {
        ObjectDragger.transform.parent = transform;
        ObjectDragger.transform.localPosition = ObjectDragger.OriginalLocalPosition;
    }

    private void HandleOnReachScreenSide(ScreenSide screenSide)
    {
        if (onReachScreenSide != null)
        {
            onReachScreenSide(this, screenSide);
        }
    }

    private void HandleOnLeaveScreenSide(ScreenSide screenSide, bool triggeringFingerStillOnScreen)
    {
        if (onLeaveScreenSide != null)
        {
            onLeaveScreenSide(this, screenSide, triggeringFingerStillOnScreen);
        }
    }

    private bool _executeDragStopLogic = true;

    /// <summary>
    /// Frees the AR texture and the renderer's texture, notifies listeners, and undoes Initialize's
    /// furniture count increment for customizable objects.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (Model != null)
        {
            Model.transform.parent = transform;
        }

        if (ObjectDragger != null)
        {
            ObjectDragger.transform.parent = transform;
        }

        var arTexture = GetARTexture();

        if (arTexture != null)
        {
            Destroy(arTexture);
        }

        RendererController.UnloadTexture();

        if (onDestroyEvent != null)
        {
            onDestroyEvent(this);
        }
        
        if (IsCustomizable)
        {
            DeviceHelper.instance.currnetFurnitureCount--;
        }
    }

    public RoomController GetCurrentRoom()
    {
        return HouseController.Instance.GetRoomByPosition(CurrentRoomPosition);
    }

    private ParticlesColorHandler mParticlesColorHandler;

    public Action<Color> OnUpdateLightValue;

    /// <summary>
    /// Passes the color to the particle handler when one exists, then to the model, then to
    /// listeners.
    /// </summary>
    public void UpdateLightValue(Color color)
    {
        if (mParticlesColorHandler != null)
        {
            mParticlesColorHandler.UpdateLightValue(color);
        }

        Model.SetLightValue(color);

        if (OnUpdateLightValue != null)
        {
            OnUpdateLightValue(color);
        }
    }
}
