/// <summary>
/// Coordinates a house made of one or more rooms. It owns the RoomController list, tracks the
/// current room, and drives a finite state machine whose preset states are picked through
/// ChangeState. Init must run first: it sets the static Instance and builds the rooms, sound,
/// camera raycast, state objects and drag tracker. StartHouse, InitAfterLoading and EndHouse then
/// activate, finish or deactivate rooms. Grid objects and small objects enter through the Load,
/// PopOut or Spawn calls, which reparent them, register them with the drag tracker and hand them to
/// a room. Drag events feed back into state changes and room switching, and a newly popped-out
/// object is followed until it lands on a grid, is deleted or is sent back to its initial room.
/// </summary>
public class HouseController : UnityEngine.MonoBehaviour, IRoomSwitcherHandlerListener
{
    #region Private properties

    /// <summary>
    /// Set by PopOutGridObject and cleared only when the new object is seen placed on a grid or
    /// dropped on the trash bin (HandleOnStopDragGridObject, DoHalfSwitchRoomEnded). While it is
    /// true, room switches keep the new room's interactions off, and an unplaced drop sends the
    /// object back to its initial room.
    /// </summary>
    private bool _waitingForObjectToBePlaced;
    /// <summary>
    /// Becomes true at the end of the first StartHouse, so the branch that re-disables room
    /// interactions around a pending new object runs only on later starts.
    /// </summary>
    private bool _wasStartedOnce;

    #endregion

    #region Public editor properties

    [UnityEngine.Serialization.FormerlySerializedAs("gamePictureSaver")] [UnityEngine.SerializeField]
    private GamePictureSaver _gamePictureSaver;

    [UnityEngine.Serialization.FormerlySerializedAs("roomsList")] [UnityEngine.SerializeField]
    private System.Collections.Generic.List<RoomController> _roomsList;

    #endregion

    #region Private editor properties

    private HouseDoorsController _doorsController;

    /// <summary>
    /// Array copy of _roomsList made in Init. IsSingleRoom, GetRoomByController and the TV loops
    /// read this copy, so they see no change made to _roomsList after Init.
    /// </summary>
    private RoomController[] _rooms;

    [UnityEngine.Serialization.FormerlySerializedAs("elementsInHouse")] [UnityEngine.SerializeField]
    private UnityEngine.Transform _elementsInHouseParent;

    [UnityEngine.Serialization.FormerlySerializedAs("effectManager")] [UnityEngine.SerializeField]
    private EffectsManager _effectManager;

    #endregion

    #region Private fields

    /// <summary>
    /// The object most recently popped out, kept until OnSetOnTileHandler or
    /// OnDeleteBeforeDestroyHandler clears it. HandleOnLastObjectReleased and InitHouseState read
    /// it to choose WaitingToDrag over Idle.
    /// </summary>
    private GridObject _newObjectInRoom;
    private FSM _fsm;

    /// <summary>
    /// One instance per HouseState, created once in Init and reused by ChangeState. InitHouseState
    /// and DoReachedRoom compare the FSM's current state against these by reference.
    /// </summary>
    private IdleHouseState _idleHouseState;
    private DraggingObjectState _draggingObjectState;
    private ZoomOutState _zoomOutState;
    private ZoomingInState _zoomingInState;
    private TransitionState _transitionState;
    private WaitingToDragObject _waitingToDragObject;

    private ZenvoRix.DPRaycastCamera _mainCameraRaycast;

    private RoomSwitchHandler _roomSwitchHandler;
    private ZenvoRix.SoundPlayer _houseSoundPlayer;
    /// <summary>
    /// Captured in Init so that Show and ShowHouseElements can restore the positions that Hide and
    /// HideHouseElements move away from.
    /// </summary>
    private UnityEngine.Vector3 _originalHousePosition;
    private UnityEngine.Vector3 _originalHouseElementsPosition;

    [UnityEngine.Serialization.FormerlySerializedAs("doorsCollider")] [UnityEngine.SerializeField]
    private UnityEngine.BoxCollider _doorsCollider;

    /// <summary>
    /// Read by DoZoomIn. When false, the scan button idle animation is skipped even in the design
    /// scene.
    /// </summary>
    public bool IsScanButtonIdleEnable = true;

    #endregion

    #region public properties

    /// <summary>
    /// Set by the first Init call and cleared in OnDestroy only while it still refers to this
    /// instance.
    /// </summary>
    public static HouseController Instance { get; private set; }

    public GamePictureSaver GamePictureSaver => _gamePictureSaver;

    #endregion

    #region Editor public properties

    public HouseDoorsController DoorsController => _doorsController;
    public UnityEngine.Transform ElementsInHouseParent { get => _elementsInHouseParent;}
    public EffectsManager EffectManager => _effectManager;
    public HouseZoomer HouseZoomer { get; private set; }
    public RoomController CurrentRoom { get; private set; }
    public HouseState CurrentHouseState { get; private set; }
    public HouseDraggedObjectTracker HouseDraggedObjectTracker { get; private set; }
    public bool IsSwitchingRoom() => _roomSwitchHandler.IsSwitchingRoom();
    public HouseSOCounter HouseSOCounter { get; private set; }
    public HouseMusicHelper HouseMusicHelper { get; private set; }

    #endregion

    #region Public & internal methods

    /// <summary>
    /// Restores the object's saved state before reparenting it, registering it and adding it to the
    /// given room. The place flag is passed on to the room's AddGridObject.
    /// </summary>
    public void LoadGridObject(GridObject gridObject, RoomPosition roomPosition, bool place = true)
    {
        gridObject.GetComponent<SavableGridObject>().LoadGridObjectState();
        AddGridObjectToHouse(gridObject, roomPosition);
        AddNewGridObjectToRoom(gridObject, roomPosition, place);
    }

    /// <summary>
    /// Brings a new grid object into the current room, using the top-right room when none is
    /// current. The room's PopOutObject result decides whether the object is registered in the
    /// house and room. In a multi-room house, the room's other interactions are then turned off
    /// except for this object. The tile and delete handlers are attached whatever the result, and
    /// that same result is returned.
    /// </summary>
    public bool PopOutGridObject(GridObject gridObject)
    {
        _waitingForObjectToBePlaced = true;
        
        // Furniture spawns its small objects before the room pops it out.
        if(gridObject is FurnitureOnGrid furniture)
        {
            EnsureSOSpawnedBeforeTween(furniture);
        }

        if(CurrentRoom == null)
        {
            CurrentRoom = GetRoomByPosition(RoomPosition.TopRightRoom);
        }
        
        var res = CurrentRoom.PopOutObject(gridObject);
        
        _houseSoundPlayer.Play( "SO_UI_furnitureInRoom" );

        if (res)
        {
            AddGridObjectToHouse(gridObject, CurrentRoom.RoomPosition);
            AddNewGridObjectToRoom(gridObject, CurrentRoom.RoomPosition, false);

            if (!Instance.IsSingleRoom()) DeactivateCurrentRoomInteraction(gridObject);
        }


        _newObjectInRoom = gridObject;
        // Each handler unsubscribes both events, so the subscriptions last until the object either
        // lands on a tile or is deleted, whichever comes first.
        _newObjectInRoom.OnSetOnTile += OnSetOnTileHandler;
        _newObjectInRoom.OnDeleteBeforeDestroy += OnDeleteBeforeDestroyHandler;

        return res;
    }

    private void EnsureSOSpawnedBeforeTween(FurnitureOnGrid furniture)
    {
        furniture.SpawnSmallObjects();
    }

    /// <summary>
    /// Re-enables room interaction, passing the new object as the excluded one. It then drops both
    /// subscriptions and forgets the object.
    /// </summary>
    private void OnSetOnTileHandler(GridObject gridObject)
    {
        ActivateCurrentRoomInteraction(_newObjectInRoom);

        gridObject.OnSetOnTile -= OnSetOnTileHandler;
        gridObject.OnDeleteBeforeDestroy -= OnDeleteBeforeDestroyHandler;

        _newObjectInRoom = null;
    }

    /// <summary>
    /// Runs if the new object is deleted before landing on a tile. It unsubscribes, re-enables
    /// interaction for the whole room with no exclusion, and returns the house to Idle.
    /// </summary>
    private void OnDeleteBeforeDestroyHandler(GridObject gridObject)
    {
        gridObject.OnSetOnTile -= OnSetOnTileHandler;
        gridObject.OnDeleteBeforeDestroy -= OnDeleteBeforeDestroyHandler;

        _newObjectInRoom = null;
        ActivateCurrentRoomInteraction(null);
        ChangeState(HouseState.Idle);
    }

    /// <summary>
    /// Reparents the object under the elements parent and turns on a furniture's shadow. Each small
    /// object it holds is registered as held, which keeps that object's parent, before the grid
    /// object itself is registered with the drag tracker.
    /// </summary>
    private void AddGridObjectToHouse(GridObject gridObject, RoomPosition roomPosition)
    {
        gridObject.transform.parent = _elementsInHouseParent;

        if (gridObject is FurnitureOnGrid furniture)
        {
            furniture.ActivateShadow();
        }

        foreach (var smallObject in gridObject.GetHoldSmallObjects())
        {
            AddSmallObjectToHouse(smallObject, roomPosition, true);
        }

        HouseDraggedObjectTracker.RegisterGridObject(gridObject);
    }

    /// <summary>
    /// Loads a saved small object. Unlike SpawnSmallObject, it sets no position here and only
    /// restores the saved state.
    /// </summary>
    public void LoadSmallObject(SmallObject smallObject, RoomPosition roomPosition)
    {
        smallObject.transform.parent = _elementsInHouseParent;
        smallObject.GetComponent<SavableSO>().LoadSmallObjectState();
        smallObject.ActivatePhysic(true, false);
        AddNewSOToRoom(smallObject, roomPosition, false);
    }

    /// <summary>
    /// Places the new instance at the current room's start point, so CurrentRoom must already be
    /// set.
    /// </summary>
    public void SpawnSmallObject(SmallObject smallObjectPrefab)
    {
        var so = SmallObjectInstantiator.Instantiate(smallObjectPrefab.gameObject);
        so.transform.position = CurrentRoom.SmallObjectStartPoint.position;
        so.ActivatePhysic(true, false);
        AddNewSOToRoom(so, CurrentRoom.RoomPosition, false);
    }

    public void AddNewSOToRoom(SmallObject so, RoomPosition roomPosition, bool holded = false)
    {
        AddSmallObjectToHouse(so, roomPosition, holded);
        AddSmallObjectToRoom(so, roomPosition);
    }

    /// <summary>
    /// Recursive registration. Every object in the held tree gets the same room position and is
    /// recorded with the drag tracker, the counter and the texture combiner. Nested objects pass
    /// holded as true, so they skip reparenting and stay attached to their holder.
    /// </summary>
    private void AddSmallObjectToHouse(SmallObject so, RoomPosition roomPosition, bool holded = false)
    {
        if (!holded)
            so.transform.parent = _elementsInHouseParent;

        so.currentRoomType = roomPosition;
        HouseDraggedObjectTracker.RegisterSO(so);
        HouseSOCounter.RecordSmallObject(so);

        // While GetFirstCombineStatus is false, objects are only collected. Once it is true, each
        // one is added to the combined texture directly.
        if (!CombineTextureSingleton.instance.GetFirstCombineStatus())
        {
            CombineTextureSingleton.instance.CollectSmallObject(so);
        }
        else
        {
            CombineTextureSingleton.instance.AddSmallObjectToCombineTexture(so);
        }

        foreach (var smallObject in so.GetHoldSmallObjects())
        {
            AddSmallObjectToHouse(smallObject, roomPosition, true);
        }
    }

    private void AddSmallObjectToRoom(SmallObject so, RoomPosition roomPosition)
    {
        GetRoomByPosition(roomPosition).AddSmallObject(so);
    }

    /// <summary>
    /// Subscribes the house to the tracker's drag events. The screen-side event is wired only for
    /// multi-room houses, so a single room never switches. This must run after _roomSwitchHandler
    /// is created, because the handlers use it.
    /// </summary>
    private void InitiateDraggedObjectTracker()
    {
        HouseDraggedObjectTracker = new HouseDraggedObjectTracker();
        HouseDraggedObjectTracker.OnFirstObjectDragged += HandleOnFirstObjectDragged;
        HouseDraggedObjectTracker.OnLastObjectReleased += HandleOnLastObjectReleased;

        HouseDraggedObjectTracker.OnStartDragGridObject += HandleOnStartDragGridObject;
        HouseDraggedObjectTracker.OnStopDragGridObject += HandleOnStopDragGridObject;

        HouseDraggedObjectTracker.OnStartDragSO += HandleOnStartDragSO;

        if (!IsSingleRoom())
            HouseDraggedObjectTracker.OnRoomSwitcherReachScreenSide += HandleOnRoomSwitcherReachScreenSide;
    }

    private void HandleOnFirstObjectDragged()
    {
        ChangeState(HouseState.DraggingObject);
    }

    /// <summary>
    /// Ignored while a room switch is running. Otherwise, a new object still off the grid puts the
    /// house in WaitingToDrag, and anything else gives Idle.
    /// </summary>
    private void HandleOnLastObjectReleased()
    {
        if(!_roomSwitchHandler.IsSwitchingRoom())
        {
            if (_newObjectInRoom != null && _newObjectInRoom.IsNotPlacedOnGrid())
            {
                ChangeState(HouseState.WaitingToDrag);
            }
            else
            {
                ChangeState(HouseState.Idle);
            }
        }
    }

    private void HandleOnRoomSwitcherReachScreenSide(IRoomSwitcher roomSwitcher, ScreenSide screenSide,
        bool triggeringFingerStillOnScreen)
    {
        SwitchRoom(roomSwitcher, screenSide, triggeringFingerStillOnScreen);
    }

    private void HandleOnStartDragGridObject(GridObject gridObject)
    {
        CurrentRoom.WakeUpAllSmallObjects();

        if(gridObject is FurnitureOnGrid)
        {
            PlayOneShotForHouse( "SO_UI_furniturePickUp" );
        }

        DoTVCheckAnimalsInRoom();
    }

    private void HandleOnStartDragSO(SmallObject so)
    {
        PlayOneShotForHouse( "SO_UI_objectPickUp" );
    }

    /// <summary>
    /// During a switch the outcome is decided later by DoHalfSwitchRoomEnded instead.
    /// </summary>
    private void HandleOnStopDragGridObject(GridObject gridObject)
    {
        if(IsSwitchingRoom())
        {
            return;
        }
        
        //New object dependent code
        if(_waitingForObjectToBePlaced)
        {
            // A drop on the trash bin counts as handled and clears the waiting flag, just like a
            // placement on the grid.
            if (gridObject.IsNotPlacedOnGrid() && !gridObject.IsOnTrashbin())
            {
                // The drop didn't place it on the grid, so go back to the original room
                GoToInitialRoom(gridObject);
            }
            else
            {
                _waitingForObjectToBePlaced = false;
            }
        }
        else
        {
            CurrentRoom.WakeUpAllSmallObjects();
            DoTVCheckAnimalsInRoom();
        }
    }

    /// <summary>
    /// Moves the FSM to the matching preset state and records the enum value. A value with no case
    /// leaves the FSM unchanged but still updates CurrentHouseState.
    /// </summary>
    public void ChangeState(HouseState houseState)
    {
        switch (houseState)
        {
            case HouseState.DraggingObject:
                _fsm.ChangeState(_draggingObjectState);
                break;
            case HouseState.Idle:
                _fsm.ChangeState(_idleHouseState);
                break;
            case HouseState.Transition:
                _fsm.ChangeState(_transitionState);
                break;
            case HouseState.ZoomingIn:
                _fsm.ChangeState(_zoomingInState);
                break;

            case HouseState.WaitingToDrag:
                _fsm.ChangeState(_waitingToDragObject);
                break;

            case HouseState.ZoomOut:
                _fsm.ChangeState(_zoomOutState);
                break;
        }

        CurrentHouseState = houseState;
    }

    /// <summary>
    /// Must run before StartHouse and InitAfterLoading. The first controller to call it becomes
    /// Instance, and any later one logs an error and destroys its GameObject.
    /// </summary>
    public void Init()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            AR.Logger.LogError("The scene can only have one HouseController.");
            Destroy(gameObject);
        }

        // Rooms are initialised before the switch handler and the other parts are built.
        _rooms = _roomsList.ToArray();
        InitRooms();

        _roomSwitchHandler = new RoomSwitchHandler(this);

        _houseSoundPlayer = GetComponent<ZenvoRix.SoundPlayer>();
        _houseSoundPlayer.Initialize();

        _mainCameraRaycast = UnityEngine.Camera.main.GetComponent<ZenvoRix.DPRaycastCamera>();

        _fsm = gameObject.AddComponent<FSM>();
        _idleHouseState = new IdleHouseState();
        _draggingObjectState = new DraggingObjectState();
        _zoomOutState = new ZoomOutState();
        _zoomingInState = new ZoomingInState();
        _transitionState = new TransitionState();
        _waitingToDragObject = new WaitingToDragObject();

        // The house starts zoomed out, and InitHouseState leaves that state untouched.
        ChangeState(HouseState.ZoomOut);

        _originalHouseElementsPosition = _elementsInHouseParent.localPosition;
        _originalHousePosition = gameObject.transform.position;

        InitiateDraggedObjectTracker();

        // The zoomer and the trash button exist only in multi-room houses.
        if(!IsSingleRoom())
        {
            HouseZoomer = GetComponentInChildren<HouseZoomer>();
            HouseZoomer.Initialize( this );
            InGameUI.GetCurrentUI<InHouseUI>().InitTrashButton( this );
        }

        HouseSOCounter = new HouseSOCounter();

        EffectManager.Initialize();
        InstantiateHouseModel();
        SetAmbienceSounds();
        HouseMusicHelper = new HouseMusicHelper();
    }

    /// <summary>
    /// Registers the raycast camera, picks the state and activates the current room. On any start
    /// after the first, a still-pending new object keeps the room's interactions off and is
    /// reactivated with its own interactions disabled.
    /// </summary>
    public void StartHouse()
    {
        InitHouseState();
        ShowHouseElements();
        // Zoom-in colliders are enabled only while the zoomer is zoomed out.
        HouseZoomer.SetZoomInCollidersEnabled(HouseZoomer.zoomState == global::HouseZoomer.ZoomState.ZoomOut);
        _doorsCollider.enabled = true;
        if (CurrentRoom != null)
        {
            CurrentRoom.Activate();

            if(_wasStartedOnce && _newObjectInRoom != null)
            {
                DeactivateCurrentRoomInteraction();
                _newObjectInRoom.Activate();
                _newObjectInRoom.DeactivateInteractions();
            }
        }

        _wasStartedOnce = true;
    }

    private void InitHouseState()
    {
        ZenvoRix.DPRaycaster.AddRaycastCamera(_mainCameraRaycast);

        // A zoomed-out house keeps its state. Otherwise a pending new object means WaitingToDrag,
        // and no pending object means Idle.
        if(_fsm.GetCurrentState() != _zoomOutState)
        {
            ChangeState(_newObjectInRoom != null ? HouseState.WaitingToDrag : HouseState.Idle);
        }
    }

    public void EndHouse()
    {
        CurrentRoom.Deactivate();
        HouseMusicHelper.UnMuteHouseDefaultMusic();
    }

    private void SetAmbienceSounds()
    {
        PersistentSoundManager.Instance.PlayAmbienceSound();
        PlayOneShotForHouse("SO_House@AmbienceNoiseInside" );
        _houseSoundPlayer.Mute( "SO_House@AmbienceNoiseInside", -1 );
    }

    /// <summary>
    /// Multi-room houses only. The prefab path is the fixed prefix plus the current skin id, so
    /// skin id 3 gives HouseSelection/HouseModel_03. The model is parented at the house origin with
    /// no rotation, and its doors controller is kept.
    /// </summary>
    private void InstantiateHouseModel()
    {
        if(!IsSingleRoom())
        {
            var prefabId = "HouseSelection/HouseModel_0" + Blackboard.Instance.currentHouseSkinID;
            var houseModelPrefab = (UnityEngine.GameObject)ResourcesManager.Instance.Load(prefabId);
            var houseModel = UnityEngine.Object.Instantiate(houseModelPrefab);
            houseModel.transform.parent = transform;
            houseModel.transform.localPosition = UnityEngine.Vector3.zero;
            houseModel.transform.localRotation = UnityEngine.Quaternion.identity;
            _doorsController = houseModel.GetComponent<HouseDoorsController>();
        }
    }

    private void InitRooms()
    {
        for (var i = 0; i < _roomsList.Count; i++)
        {
            _roomsList[i].Init(_roomsList[i].RoomPosition);
        }
    }

    public void InitAfterLoading()
    {
        InitRoomsAfterLoading();
        HouseMusicHelper.Init();
    }

    /// <summary>
    /// Every room is deactivated after loading. A room becomes active only when GoToRoom,
    /// SwitchRoom, GoToInitialRoom or StartHouse activates it.
    /// </summary>
    private void InitRoomsAfterLoading()
    {
        foreach (var roomController in _roomsList)
        {
            roomController.InitAfterLoading();
            roomController.Deactivate(true);
        }
    }

    /// <summary>
    /// Instance is cleared only if it is this controller, so destroying a duplicate leaves the
    /// first one registered.
    /// </summary>
    private void OnDestroy()
    {
        _roomSwitchHandler.DoDestroy();

        if (this == Instance)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Returns the first room found in the given side of the house.
    /// </summary>
    public static RoomPosition GetRoomPositionOnSide(ScreenSide screenSide, RoomPosition currentRoom)
    {
        // Rooms form a two-by-two layout. A side with no neighbour, or a current room not listed,
        // returns None. For example, BottomLeftRoom with Right gives BottomRightRoom, and with
        // Left gives None.
        var roomPosition = RoomPosition.None;
        switch (currentRoom)
        {
            case RoomPosition.BottomLeftRoom:
            {
                if (screenSide == ScreenSide.Top)
                    roomPosition = RoomPosition.TopLeftRoom;
                else if (screenSide == ScreenSide.Right)
                    roomPosition = RoomPosition.BottomRightRoom;
                break;
            }
            case RoomPosition.BottomRightRoom:
            {
                if (screenSide == ScreenSide.Top)
                    roomPosition = RoomPosition.TopRightRoom;
                else if (screenSide == ScreenSide.Left)
                    roomPosition = RoomPosition.BottomLeftRoom;
                break;
            }
            case RoomPosition.TopLeftRoom:
            {
                if (screenSide == ScreenSide.Bottom)
                    roomPosition = RoomPosition.BottomLeftRoom;
                else if (screenSide == ScreenSide.Right)
                    roomPosition = RoomPosition.TopRightRoom;
                break;
            }
            case RoomPosition.TopRightRoom:
            {

                if (screenSide == ScreenSide.Bottom)
                    roomPosition = RoomPosition.BottomRightRoom;
                else if (screenSide == ScreenSide.Left)
                    roomPosition = RoomPosition.TopLeftRoom;

                break;
            }
        }

        return roomPosition;
    }

    /// <summary>
    /// Linear search over _roomsList that returns null when no room has the position. The callers
    /// in this class use the result without checking for null.
    /// </summary>
    public RoomController GetRoomByPosition(RoomPosition roomPosition)
    {
        foreach (var roomController in _roomsList)
        {
            if (roomController.RoomPosition == roomPosition)
            {
                return roomController;
            }
        }

        return null;
    }

    /// <summary>
    /// Only a strictly larger count replaces the best room, so ties keep the earlier room in list
    /// order. If every room is empty the result is TopLeftRoom. For example, counts 0, 3, 3 return
    /// the second room.
    /// </summary>
    public RoomPosition GetRoomWithMostGridObjects()
    {
        var maxGridObjects = 0;
        var room = RoomPosition.TopLeftRoom;
        foreach (var roomController in _roomsList)
        {
            if (roomController.GridObjects.Count > maxGridObjects)
            {
                maxGridObjects = roomController.GridObjects.Count;
                room = roomController.RoomPosition;
            }
        }

        return room;
    }

    private RoomController GetRoomByController(GridController gridController)
    {
        for (var i = 0; i < _rooms.Length; i++)
        {
            if (_rooms[i].GridController == gridController)
            {
                return _rooms[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Reads the array copy, so the result is meaningful only after Init.
    /// </summary>
    public bool IsSingleRoom() => _rooms.Length == 1;

    private void DeactivateCurrentRoomInteraction(GridObject except = null)
    {
        CurrentRoom.DeactivateInteractionKeepSound(except);
    }

    private void ActivateCurrentRoomInteraction(GridObject excludedGridObject)
    {
        CurrentRoom.ActivateInteractionOnly(excludedGridObject);
    }

    private void AddNewGridObjectToRoom(GridObject gridObject, RoomPosition roomPosition, bool place = true)
    {
        var roomController = GetRoomByPosition(roomPosition);
        roomController.AddGridObject(gridObject, place);
    }

    /// <summary>
    /// Ignored while a switch is in progress. The switcher is removed from the old room and every
    /// drag there is cancelled before the old room is deactivated. The neighbour is found from the
    /// screen side, and the switcher is added to the new room, unplaced, once that room is active.
    /// </summary>
    private void SwitchRoom(IRoomSwitcher roomSwitcher, ScreenSide screenSide, bool triggeringFingerStillOnScreen)
    {
        if(_roomSwitchHandler.IsSwitchingRoom())
        {
            return;
        }

        RemoveSwitcherFromCurrentRoom(roomSwitcher);
        CancelEveryDragInCurrentRoom();

        CurrentRoom.Deactivate();
        var newRoomType = GetRoomPositionOnSide(screenSide, CurrentRoom.RoomPosition);
        CurrentRoom = _roomSwitchHandler.GoToRoomWithRoomSwitcher(newRoomType, roomSwitcher, triggeringFingerStillOnScreen);

        CurrentRoom.Activate();

        // A pending new object keeps the new room's other interactions off.
        if(_waitingForObjectToBePlaced)
        {
            CurrentRoom.DeactivateInteractionKeepSound();
        }

        AddToNewRoom(roomSwitcher);
    }

    /// <summary>
    /// Has effect only while a new object is pending. If the object is placed, the room is
    /// reactivated and the waiting ends. If it is unplaced and released, it goes back to its
    /// initial room. If it is unplaced and still held, nothing happens yet.
    /// </summary>
    public void DoHalfSwitchRoomEnded(IRoomSwitcher roomSwitcher)
    {
        if(_waitingForObjectToBePlaced)
        {
            // Precondition: while a new object is pending, the switcher must be a GridObject, or
            // this direct cast throws InvalidCastException.
            var gr = (GridObject)roomSwitcher;
            if(gr.IsNotPlacedOnGrid())
            {
                if(!gr.BeingDragged)
                {
                    // the drop didn't place it on the grid, so go back to the original room
                    GoToInitialRoom(gr);
                }
            }
            else
            {
                CurrentRoom.Activate();
                _waitingForObjectToBePlaced = false;
            }
        }
    }

    private void RemoveSwitcherFromCurrentRoom(IRoomSwitcher roomSwitcher)
    {
        if(roomSwitcher is GridObject)
        {
            CurrentRoom.RemoveGridObject((GridObject)roomSwitcher);
        }
        else if(roomSwitcher is SmallObject)
        {
            CurrentRoom.RemoveSmallObject((SmallObject)roomSwitcher);
        }
    }

    private void CancelEveryDragInCurrentRoom()
    {
        CurrentRoom.CancelGridObjectsDrag();
        CurrentRoom.CancelSmallObjectsDrag();
    }

    private void AddToNewRoom(IRoomSwitcher roomSwitcher)
    {
        if(roomSwitcher is GridObject)
        {
            CurrentRoom.AddGridObject((GridObject)roomSwitcher, false);
        }
        else if(roomSwitcher is SmallObject)
        {
            CurrentRoom.AddSmallObject((SmallObject)roomSwitcher);
        }
    }

    /// <summary>
    /// If the object's initial grid belongs to another room, the house moves there without
    /// interpolation and mutes the default music when that room has its own. The object is re-added
    /// unplaced, with the room's other interactions off. In every case the object then pops out and
    /// floats again.
    /// </summary>
    private void GoToInitialRoom(GridObject gridObject)
    {
        if (gridObject.InitialGridController != CurrentRoom.GridController)
        {
            CurrentRoom.RemoveGridObject(gridObject);
            var initialRoomController = GetRoomByController(gridObject.InitialGridController);
            if (this.GetRoomByPosition(initialRoomController.RoomPosition).MusicController.RoomHasMusic())
                this.HouseMusicHelper.MuteHouseDefaultMusic();

            CurrentRoom.Deactivate();
            CurrentRoom = _roomSwitchHandler.GoToRoom(initialRoomController.RoomPosition, true);

            CurrentRoom.Activate();
            CurrentRoom.DeactivateInteractionKeepSound();
            CurrentRoom.AddGridObject(gridObject, false);
        }

        gridObject.PopOut();
        gridObject.Float();
    }

    /// <summary>
    /// Returns to Idle only if no room object is still being dragged.
    /// </summary>
    public void DoSwitchRoomEnded()
    {
        if(!HouseDraggedObjectTracker.RoomObjectBeingDragged)
        {
            ChangeState(HouseState.Idle);
        }
    }

    /// <summary>
    /// Mutes the default music when the target room has its own music. It then deactivates any
    /// current room, lets the switch handler move to the target, and activates the room it returns.
    /// </summary>
    public void GoToRoom(RoomPosition roomPosition, bool interpolate = true)
    {
        if (this.GetRoomByPosition(roomPosition).MusicController.RoomHasMusic())
            this.HouseMusicHelper.MuteHouseDefaultMusic();

        if(CurrentRoom != null)
        {
            CurrentRoom.Deactivate();
        }

        CurrentRoom = _roomSwitchHandler.GoToRoom(roomPosition, interpolate);
        CurrentRoom.Activate();
    }

    /// <summary>
    /// Restores the default music and the outside ambience, and cancels all drags in the current
    /// room before the zoomer zooms out. CurrentRoom stays set.
    /// </summary>
    public void ZoomOut(bool instantly = false, bool activateRoomColliders = true)
    {
        HouseMusicHelper.PlayHouseDefaultMusic();
        _houseSoundPlayer.Mute("SO_House@AmbienceNoiseInside", 0.5f);
        PersistentSoundManager.Instance.UnMuteAmbienceSound();

        if(CurrentRoom != null)
        {
            CurrentRoom.Deactivate();
            CurrentRoom.CancelSmallObjectsDrag();
            CurrentRoom.CancelGridObjectsDrag();
        }

        HouseZoomer.ZoomOut(instantly, activateRoomColliders);
    }

    /// <summary>
    /// Enters ZoomingIn before moving. DoReachedRoom switches to Idle only if the state is still
    /// ZoomingIn by then.
    /// </summary>
    public void DoZoomIn(RoomPosition roomPosition, bool interpolate = true)
    {
        ChangeState(HouseState.ZoomingIn);
        GoToRoom(roomPosition, interpolate);
        PersistentSoundManager.Instance.MuteAmbienceSound();
        _houseSoundPlayer.UnMute( "SO_House@AmbienceNoiseInside", -1 );
        
        if(PaintableModeSceneController.IsDesignScene() && IsScanButtonIdleEnable)
        {
            InGameUI.GetCurrentUI<InHouseUI>().PlayScanButtonIdleAnimation();
        }
    }

    public void DoReachedRoom()
    {
        if(_fsm.GetCurrentState() == _zoomingInState)
        {
            ChangeState(HouseState.Idle);
        }
    }

    /// <summary>
    /// Moves the object from the current room to the room that owns gridController, placed at the
    /// given position. gridController must belong to one of the rooms.
    /// </summary>
    public void MoveGridObjectToGrid(GridController gridController, Grid.Position position, GridObject gridObject)
    {
        CurrentRoom.RemoveGridObject(gridObject);
        gridObject.Position = position;
        var targetRoom = GetRoomByController(gridController);
        targetRoom.AddGridObject(gridObject, true);
    }

    public void PlayOneShotForHouse(string sound)
    {
        _houseSoundPlayer.Play(sound);
    }

    public void DoAnimalsSayHi()
    {
        for (var i = 0; i < _roomsList.Count; i++)
        {
            _roomsList[i].DoAnimalsSayHi();
        }
    }

    public void DoTVCheckAnimalsInRoom()
    {
        for(int i = 0; i < _rooms.Length; ++i)
        {
            _rooms[i].DoTVCheckAnimalsInRoom();
        }
    }

    public void UpdateTvSoundState()
    {
        for (var i = 0; i < _rooms.Length; i++)
        {
            _rooms[i].UpdateTvSoundState();
        }
    }

    public void Show()
    {
        gameObject.transform.position = _originalHousePosition;

        ShowHouseElements();
    }

    /// <summary>
    /// Moves the whole house to a fixed distant point. Show restores the position recorded in Init.
    /// </summary>
    public void Hide()
    {
        gameObject.transform.position = new UnityEngine.Vector3(2000, -2000, -2000);
    }

    public void ShowHouseElements()
    {
        _elementsInHouseParent.localPosition = _originalHouseElementsPosition;
    }

    public void HideHouseElements()
    {
        _elementsInHouseParent.localPosition = new UnityEngine.Vector3(2000, -2000, -2000);
    }


    #endregion

    #region static methods

    public static bool HouseInScene()
    {
        return Instance != null;
    }

    #endregion
}
