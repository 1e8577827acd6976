/*
 * Manages one room: it keeps the lists of grid objects and small objects placed in it, and turns
 * their interaction on or off as the room gains or loses focus. The nested LightningController
 * turns the share of open curtains into a gray-to-white tint, and pushes it to every object and to
 * the room's own materials. The nested RoomMusicController keeps at most one stereo on, mutes or
 * resumes the house music, and tells animals whether to dance. RoomController also keeps at most
 * one television playing sound, moves the main camera to the room's camera point, and applies
 * floor and wall textures. RoomSwitchHandler uses these rooms to carry a dragged object to another
 * room during that camera move, then places it there or hands it back to the finger.
 */
using System;
using System.Collections.Generic;
using AR;
using ARTools;
using DG.Tweening;
using ZenvoRix;
using UnityEngine;
using UnityEngine.Serialization;

public class RoomController : MonoBehaviour
{
    /// <summary>
    /// Keeps a lighting factor in [0, 1] equal to the fraction of curtains that are open, and eases
    /// the room tint toward it whenever a curtain opens or closes.
    /// </summary>
    [System.Serializable]
    public class LightningController
    {
        private RoomController _roomController;
        private int _currentPlayingStereoSystem;
        
        [SerializeField, FormerlySerializedAs("windowsWithCurtains")] 
        private List<WindowWithCurtainsBase> _windowsWithCurtains;

        /// <summary>
        /// Share of the factor one curtain is worth; with 4 curtains this is 0.25.
        /// </summary>
        private float _factorPerCurtain;
        /// <summary>
        /// Factor currently applied, which the tween moves toward _lightningFactorTarget; it starts
        /// at 1 so the tint is white until InitLightning runs.
        /// </summary>
        private float _lightningFactor = 1.0f;
        private float _lightningFactorTarget;
        private Tweener _curtainsTweener;

        /// <summary>
        /// Must run after the room's objects are loaded, since UpdateLightning reads the room's
        /// object lists. With no curtains it returns early, so the factor stays 1 and no tint is
        /// pushed. Example: 3 curtains with 1 open gives a share of 0.333 and a target of 0.333.
        /// </summary>
        public void InitLightning(RoomController roomController)
        {
            _roomController = roomController;

            if (_windowsWithCurtains.Count == 0)
            {
                return;
            }

            int amountOpenCurtains = 0;
            int amountCurtains = 0;

            foreach (var windowWithCurtains in _windowsWithCurtains)
            {
                windowWithCurtains.OnCurtainsOpen += OnCurtainsOpenHandler;
                windowWithCurtains.OnCurtainsClose += OnCurtainsCloseHandler;

                if (windowWithCurtains.CurtainState == CurtainState.Opened)
                {
                    amountOpenCurtains++;
                }

                amountCurtains ++;
            }

            // The early return above keeps amountCurtains from being zero here.
            _factorPerCurtain = 1.0f / amountCurtains;
            _lightningFactorTarget = (float) amountOpenCurtains / amountCurtains;
            // The first value is applied at once rather than tweened, so the room starts at the
            // right light.
            UpdateLightning(_lightningFactorTarget);
        }

        /// <summary>
        /// Stops a running curtain tween so it no longer calls UpdateLightning after the room is
        /// destroyed; called from RoomController.OnDestroy.
        /// </summary>
        public void DeInitLightning()
        {
            _curtainsTweener.Kill();
        }

        /// <summary>
        /// Used both directly and as the tween setter, so each tween step recolors every grid
        /// object, every small object and the room materials with the same color.
        /// </summary>
        private void UpdateLightning(float factor)
        {
            _lightningFactor = factor;

            Color color = GetCurrentColor();

            foreach (var elementInRoom in _roomController._gridObjects)
            {
                elementInRoom.UpdateLightValue(color);
            }

            foreach (var elementInRoom in _roomController._smallObjects)
            {
                elementInRoom.UpdateLightValue(color);
            }

            _roomController.UpdateLightValue(color);
        }

        /// <summary>
        /// Lets an object that is added later take the current tint at once instead of waiting for
        /// the next curtain change.
        /// </summary>
        public void UpdateLightValueOnObject(IElementInRoom elementInRoom)
        {
            elementInRoom.UpdateLightValue(GetCurrentColor());
        }

        /// <summary>
        /// A factor of 0 gives gray, 1 gives white and 0.5 gives the color halfway between.
        /// </summary>
        public Color GetCurrentColor()
        {
            return Color.Lerp(Color.gray, Color.white, _lightningFactor);
        }

        /// <summary>
        /// Moves the target up by one curtain share and restarts the tween from the current factor,
        /// even mid-tween, so quick clicks chain smoothly. Example: with 4 curtains and a target of
        /// 0.5, opening one gives 0.75, tweened over SwitchRoomDuration.
        /// </summary>
        private void OnCurtainsOpenHandler()
        {
            _lightningFactorTarget += _factorPerCurtain;
            // The clamp keeps the target inside [0, 1] if events outnumber the curtains counted at
            // init or float sums drift.
            _lightningFactorTarget = Mathf.Clamp01(_lightningFactorTarget);
            _curtainsTweener.Kill();
            _curtainsTweener = DOTween.To(UpdateLightning, _lightningFactor, _lightningFactorTarget, SwitchRoomDuration);
        }
        
        private void OnCurtainsCloseHandler()
        {
            // Mirror of the open handler: takes away one curtain share and clamps at 0.
            _lightningFactorTarget -= _factorPerCurtain;
            _lightningFactorTarget = Mathf.Clamp01(_lightningFactorTarget);
            _curtainsTweener.Kill();
            _curtainsTweener = DOTween.To(UpdateLightning, _lightningFactor, _lightningFactorTarget, SwitchRoomDuration);
        }
    }

    /// <summary>
    /// Tracks the stereos placed in the room and keeps at most one turned on. Turning one on
    /// silently turns the previous one off and mutes the house default music. Animals dance exactly
    /// when any stereo in the room is on.
    /// </summary>
    [Serializable]
    public class RoomMusicController
    {
        /// <summary>
        /// Raised only when a stereo in this room is switched on by its own toggle, not when one is
        /// added already on.
        /// </summary>
        public Action OnStereoTurnedOn;
        
        private RoomController _roomController;
        private List<StereoSystem> _stereoSystemInRoom;

        /// <summary>
        /// Must run before any AddStereoSystem call, because it creates the list;
        /// RoomController.Init calls it.
        /// </summary>
        public void Init(RoomController roomController)
        {
            _roomController = roomController;
            _stereoSystemInRoom = new List<StereoSystem>();
            UpdateAnimalsDanceInfo();
        }

        /// <summary>
        /// If the added stereo is already on, the stereo that was playing before is switched off,
        /// so the newcomer wins.
        /// </summary>
        public void AddStereoSystem(StereoSystem stereoSystem)
        {
            stereoSystem.OnStereoSystemToggled += OnStereoSystemToggledHandler;
            _stereoSystemInRoom.Add(stereoSystem);
            UpdateStereoSystemsToggleWhenAddingStereoSystem(stereoSystem);
            UpdateAnimalsDanceInfo();
        }

        /// <summary>
        /// Once no stereo in the room is on, the house default music resumes; the null check lets
        /// this run while the house is being torn down.
        /// </summary>
        public void RemoveStereoSystem(StereoSystem stereoSystem)
        {
            stereoSystem.OnStereoSystemToggled -= OnStereoSystemToggledHandler;
            _stereoSystemInRoom.Remove(stereoSystem);
            UpdateAnimalsDanceInfo();
            if (!RoomHasMusic() && HouseController.Instance != null)
            {
                HouseController.Instance.HouseMusicHelper.PlayHouseDefaultMusic();
            }
        }

        public void SetStereoSystemVolume(float volume)
        {
            for (int i = 0; i < _stereoSystemInRoom.Count; i++)
            {
                _stereoSystemInRoom[i].SetVolume(volume);
            }
        }

        /// <summary>
        /// Restarts playback on each stereo whose state is on, without changing which stereo is
        /// selected.
        /// </summary>
        public void PlayActiveStereoSystem()
        {
            for ( int i = 0 ; i < _stereoSystemInRoom.Count ; i++ )
            {
                if ( _stereoSystemInRoom[i].IsStereoSystemOn )
                {
                    _stereoSystemInRoom [ i ].ForceOpen();
                }
            }
        }

        /// <summary>
        /// On turn-on, the other stereo goes off first, then house music is muted and listeners are
        /// told; on turn-off, the house music resumes.
        /// </summary>
        private void OnStereoSystemToggledHandler(StereoSystem toggledStereoSystem)
        {
            if ( toggledStereoSystem.IsStereoSystemOn )
            {
                TurnOffPreviousStereoSystem(toggledStereoSystem);
                HouseController.Instance.HouseMusicHelper.MuteHouseDefaultMusic();
                if (OnStereoTurnedOn != null)
                {
                    OnStereoTurnedOn.Invoke();
                }
            }
            else
            {
                HouseController.Instance.HouseMusicHelper.PlayHouseDefaultMusic();
            }

            UpdateAnimalsDanceInfo();
        }

        /// <summary>
        /// Called only from AddStereoSystem, where the newcomer's own toggle event is not raised.
        /// </summary>
        private void UpdateStereoSystemsToggleWhenAddingStereoSystem(StereoSystem newStereoSystem)
        {
            if (newStereoSystem.IsStereoSystemOn)
            {
                TurnOffPreviousStereoSystem(newStereoSystem);
            }
        }

        private void TurnOffPreviousStereoSystem(StereoSystem currentStereoSystem)
        {
            // The current stereo is ignored so the search finds the one that was on before it.
            StereoSystem previousStereoSystem = FindStereoSystemOn(currentStereoSystem);

            if (previousStereoSystem != null)
            {
                TriggerStereoSystemWithoutNotification(previousStereoSystem);
            }
        }

        /// <summary>
        /// The handler is detached around Trigger so switching the old stereo off does not re-enter
        /// OnStereoToggledHandler and resume the house music while the new stereo is playing.
        /// </summary>
        private void TriggerStereoSystemWithoutNotification(StereoSystem stereoSystem)
        {
            stereoSystem.OnStereoSystemToggled -= OnStereoSystemToggledHandler;
            stereoSystem.Trigger();
            stereoSystem.OnStereoSystemToggled += OnStereoSystemToggledHandler;
        }
        
        /// <summary>
        /// Pushes the music state to every animal on the grid; other grid objects are skipped.
        /// </summary>
        private void UpdateAnimalsDanceInfo()
        {
            bool isDancingEnabled = RoomHasMusic();

            for (int i = 0; i < _roomController._gridObjects.Count; i++)
            {
                GridObject gridObject = _roomController._gridObjects[i];

                if (gridObject is AnimalOnGrid)
                {
                    gridObject.GetComponent<Animal>().SetDancingEnabled(isDancingEnabled);
                }
            }
        }

        public bool RoomHasMusic()
        {
            return FindStereoSystemOn() != null;
        }

        /// <summary>
        /// Returns the first stereo in the list that is on, skipping stereoSystemToIgnore when one
        /// is given; with no ignore, every stereo is checked.
        /// </summary>
        private StereoSystem FindStereoSystemOn(StereoSystem stereoSystemToIgnore = null)
        {
            for (int i = 0; i < _stereoSystemInRoom.Count; i++)
            {
                bool considerStereo = (stereoSystemToIgnore != null && stereoSystemToIgnore != _stereoSystemInRoom[i]) ||
                                      stereoSystemToIgnore == null;

                if (considerStereo && _stereoSystemInRoom[i].IsStereoSystemOn)
                {
                    return _stereoSystemInRoom[i];
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Length in seconds of the camera move between rooms and of the curtain light tween.
    /// </summary>
    private const float SwitchRoomDuration = 1f;

    [SerializeField, FormerlySerializedAs("gridCreator")]
    private GridCreator _gridCreator;

    [SerializeField, FormerlySerializedAs("smallObjectStartPoint")]
    private Transform _smallObjectStartPoint;

    [SerializeField, FormerlySerializedAs("wallsParent")] 
    private Transform _wallsParent;

    [SerializeField, FormerlySerializedAs("floor")]
    private Transform _floor;

    [SerializeField, FormerlySerializedAs("windows")]
    private List<WindowBase> _windows;

    [SerializeField, FormerlySerializedAs("roomMusicController")]
    public RoomMusicController MusicController;

    [SerializeField, FormerlySerializedAs("lightningController")]
    private LightningController _lightningController;

    [FormerlySerializedAs("roomPosition")] public RoomPosition RoomPosition;
    
    public GridController GridController { get; private set; }
    public Transform SmallObjectStartPoint => _smallObjectStartPoint;

    private readonly List<GridObject> _gridObjects = new List<GridObject>();

    /// <summary>
    /// Small objects in the room, including ones held by other objects, which AddSmallObject adds
    /// recursively.
    /// </summary>
    private List<SmallObject> _smallObjects = new List<SmallObject>();
    public Color GetRoomLight()
    {
        return _lightningController.GetCurrentColor();
    }

    /// <summary>
    /// Televisions among the grid objects; their list order sets which one keeps the sound in
    /// UpdateTvSoundState.
    /// </summary>
    List<ToggableTelevision> tvs = new List<ToggableTelevision>(); 
    private GridObjectPopper _gridObjectPopper;
    private GridObject _gridObjectBeingAdded;
    public List<GridObject> GridObjects => _gridObjects;
    public List<SmallObject> SmallObjects => _smallObjects;

    /// <summary>
    /// Array copy of _windows filled in InitWindows and exposed through Windows.
    /// </summary>
    private WindowBase[] _windowsArray;

    /// <summary>
    /// Parallel to _Material: entry i holds the material tinted for renderer i.
    /// </summary>
    private Renderer[] _renderers;
    private Material[] _Material;

    public WindowBase[] Windows => _windowsArray;

    /// <summary>
    /// Materials whose shared name contains "_AR" are fetched through renderer.material, which in
    /// Unity gives the renderer its own instance; all other renderers keep the shared material, so
    /// tinting them changes every renderer using that asset. The grid is created before the popper
    /// and the music controller is set up before any object can be added. The room starts with its
    /// grid and windows inactive.
    /// </summary>
    public void Init(RoomPosition roomPosition)
    {
        _renderers = this.GetComponentsInChildren<Renderer>();
        _Material = new Material[_renderers.Length];

        for (int i = 0; i < _renderers.Length; i++)
        {
            Material sharedMaterial = _renderers[i].sharedMaterial;
            
            if (sharedMaterial.name.Contains("_AR"))
            {
                _Material[i] = _renderers[i].material;
            }
            else
            {
                _Material[i] = sharedMaterial;
            }
        }


        GridController = GetGridController();
        RoomPosition = roomPosition;
        _gridObjectPopper = new GridObjectPopper(this);
        GridController.Deactivate();
        MusicController.Init(this);
        InitWindows();
        DeactivateWindows();
    }

    /// <summary>
    /// Lighting starts here rather than in Init, so the first tint reaches the objects added during
    /// loading.
    /// </summary>
    public void InitAfterLoading()
    {
        foreach (var gridObject in _gridObjects)
        {
            var initializable = gridObject.GetComponent<IInitializableAfterLoading>();

            if (initializable != null)
            {
                initializable.InitializeAfterLoading();
            }
        }

        // Requires _windowsWithCurtains to be assigned, since InitLightning reads its Count.
        _lightningController.InitLightning(this);
    }

    /// <summary>
    /// Each window is initialized and left disabled until Activate enables it.
    /// </summary>
    private void InitWindows()
    {
        _windowsArray = new WindowBase[_windows.Count];
        
        for ( int i = 0 ; i < _windows.Count ; i++ )
        {
            _windows[i].Init();
            _windows[i].SetEnabled(false);
            _windowsArray[i] = _windows[i];
        }
    }

    /// <summary>
    /// Order used when the room gains focus: grid objects, the grid, small objects, then windows.
    /// </summary>
    public void Activate()
    {
        ActivateGridObjects();
        GridController.Activate();
        ActivateSmallObjects();
        ActivateGridObjects();
        ActivateWindows();
    }

    /// <summary>
    /// Turns back on only object interaction, leaving the grid and windows as they are;
    /// excludedGridObject is not touched.
    /// </summary>
    public void ActivateInteractionOnly(GridObject excludedGridObject = null)
    {
        ActivateGridObjects(excludedGridObject);
        ActivateSmallObjects();
    }

    /// <summary>
    /// afterLoading is passed through to each object's Deactivate.
    /// </summary>
    public void Deactivate(bool afterLoading = false)
    {
        DeactivateGridObjects(afterLoading);
        GridController.Deactivate();
        DeactivateSmallObjects(afterLoading);
        DeactivateWindows();
    }

    /// <summary>
    /// Passes mute = false so objects stop reacting but keep their sound; except is left untouched.
    /// </summary>
    public void DeactivateInteractionKeepSound(GridObject except = null)
    {
        DeactivateGridObjects(false,false,except);
        DeactivateSmallObjects(false,false);
    }

    private void ActivateGridObjects(GridObject excludedGridObject = null)
    {
        foreach (var gridObject in _gridObjects)
        {
            if (excludedGridObject == gridObject)
            {
                continue;
            }
            gridObject.Activate();
        }
    }

    private void DeactivateGridObjects(bool afterLoading = false, bool mute = true, GridObject except = null)
    {
        foreach (var gridObject in _gridObjects)
        {
            if (except == gridObject)
            {
                continue;
            }
            gridObject.Deactivate(afterLoading, mute);
        }
    }

    private void DeactivateSmallObjects(bool afterLoading = false, bool mute = true)
    {
        foreach (var smallObject in _smallObjects)
        {
            smallObject.Deactivate(afterLoading, mute);
        }
    }
    
    /// <summary>
    /// Held small objects are skipped, so only free ones are turned back on.
    /// </summary>
    private void ActivateSmallObjects()
    {
        foreach (var smallObject in _smallObjects)
        {
            if (!smallObject.Holded)
            {
                smallObject.Activate();
            }
        }
    }

    private void ActivateWindows()
    {
        foreach (var window in _windows)
        {
            window.SetEnabled(true);
        }
    }
    
    private void DeactivateWindows()
    {
        foreach (var window in _windows)
        {
            window.SetEnabled(false);
        }
    }

    public void DoAnimalsSayHi()
    {
        for (int i = 0; i < _gridObjects.Count; i++)
        {
            if (_gridObjects[i] is AnimalOnGrid)
            {
                _gridObjects[i].GetComponent<Animal>().TriggerSayHi();
            }
        }
    }

    public void DoTVCheckAnimalsInRoom()
    {
        for (int i = 0; i < _gridObjects.Count; i++)
        {
            if (_gridObjects[i].GridObjectType == GridObjectType.Television)
            {
                _gridObjects[i].GetComponent<ToggableTelevision>().TryNotifyAnimalsAtBack();
            }
        }
    }
    
    /// <summary>
    /// Keeps at most one television playing sound. A television that is off but still sounding is
    /// stopped, and so is every television after the first one found playing with sound. If none
    /// plays with sound, the last one that is on but silent gets the sound. Example: [A off with
    /// sound, B on silent] stops A, then B starts its sound.
    /// </summary>
    public void UpdateTvSoundState()
    {
        bool foundTvPlayingSoundOn = false;
        ToggableTelevision tvPlayingSoundOff = null;
        
        for (int i = 0; i < tvs.Count; i++)
        {
            //If TV is off or another one is playing the sound, 
            //then pause the sound of this one. 
            if ( IsTVOffButSoundPlaying ( tvs[i] )  || foundTvPlayingSoundOn )
            {
                tvs[i].StopTVSound();
            }

            if ( IsTVPlayingWithSound ( tvs[i] ) )
            {
                foundTvPlayingSoundOn = true;
            }

            if (IsTVPlayingWithoutSound(tvs[i]))
            {
                tvPlayingSoundOff = tvs[i];
            }
        }
        
        if ( !foundTvPlayingSoundOn && tvPlayingSoundOff != null )
        {
            tvPlayingSoundOff.PlayTVSound();
        }
    }
    
    private bool IsTVOffButSoundPlaying ( ToggableTelevision tv )
    {
        return !tv.IsOn && tv.SoundPlaying ;
    }

    private bool IsTVPlayingWithSound ( ToggableTelevision tv )
    {
        return tv.IsOn && tv.SoundPlaying ;
    }

    private bool IsTVPlayingWithoutSound ( ToggableTelevision tv )
    {
        return tv.IsOn && !tv.SoundPlaying ;
    }
    
    /// <summary>
    /// Registers the object with the room, its grid and every subsystem: the TV list, destroy
    /// tracking, held small objects, animals inside furniture, lighting, stereo and dancing. The
    /// object is deactivated when this room is not the current one.
    /// </summary>
    public void AddGridObject(GridObject gridObject, bool placeObject = false)
    {
        _gridObjects.Add(gridObject);

        if (gridObject.GridObjectType == GridObjectType.Television)
        {
            tvs.Add(gridObject.GetComponent<ToggableTelevision>());
            UpdateTvSoundState();
        }

        gridObject.OnDestroyEvent += OnGridObjectDestroyed;
        gridObject.SetCurrentRoom(RoomPosition);
        GridController.AddGridObject(gridObject, placeObject);

        foreach (var holdSmallObject in gridObject.GetHoldSmallObjects())
        {
            AddSmallObject(holdSmallObject);
        }

        // Add the pets and babies if it's a furniture!
        if (gridObject is FurnitureOnGrid furniture)
        {
            IInteractiveFurniture invitationFurniture = furniture.InteractiveFurniture;

            if ( invitationFurniture != null )
            {
                List<IAnimalObject> animalsInFurniture = invitationFurniture.GetAnimals();

                for ( int i = 0 ; i < animalsInFurniture.Count ; i++ )
                {
                    // Each animal goes through this same method, so it gets its own grid, lighting
                    // and dancing setup; the cast expects every animal in furniture to be an
                    // AnimalOnGrid.
                    AddGridObject ( ( AnimalOnGrid ) animalsInFurniture [ i ] , false );
                }
            }
        }

        _lightningController.UpdateLightValueOnObject(gridObject);
        
        StereoSystem stereo = gridObject.GetComponent<StereoSystem>();

        if (stereo != null)
        {
            MusicController.AddStereoSystem(stereo);
        }

        // Set after any stereo is registered, so the animal reads the room's up-to-date music
        // state.
        if ( gridObject is AnimalOnGrid )
        {
            gridObject.GetComponent<Animal>().SetDancingEnabled(MusicController.RoomHasMusic());
        }

        // Sometimes this objects are added to a not selected room, so we must deactivate it.
        if ( HouseController.Instance.CurrentRoom != this )
        {
            gridObject.Deactivate();
        }
    }
    
    /// <summary>
    /// Unsubscribes first, then removes, so a destroyed object leaves every list that tracks it.
    /// </summary>
    private void OnGridObjectDestroyed(GridObject gridObject)
    {
        gridObject.OnDestroyEvent -= OnGridObjectDestroyed;
        RemoveGridObject(gridObject);
    }

    /// <summary>
    /// Mirrors AddGridObject, including removing held small objects and animals in furniture
    /// recursively. It does not restore the object's tint or room, and the TV sound is re-evaluated
    /// once the television is gone.
    /// </summary>
    public void RemoveGridObject(GridObject gridObject)
    {
        _gridObjects.Remove(gridObject);
        gridObject.OnDestroyEvent -= OnGridObjectDestroyed;
        if (gridObject.GridObjectType == GridObjectType.Television)
        {
            tvs.Remove(gridObject.GetComponent<ToggableTelevision>());
            UpdateTvSoundState();
        }

        foreach (var holdSmallObject in gridObject.GetHoldSmallObjects())
        {
            RemoveSmallObject(holdSmallObject);
        }

        GridController.RemoveObject(gridObject);

        // Remove the pets and babies if it's a furniture!
        if (gridObject is FurnitureOnGrid furniture)
        {
            IInteractiveFurniture invitationFurniture = furniture.InteractiveFurniture;

            if ( invitationFurniture != null )
            {
                List<IAnimalObject> animalsInFurniture = invitationFurniture.GetAnimals();

                for ( int i = 0 ; i < animalsInFurniture.Count ; i++ )
                {
                    RemoveGridObject ( ( AnimalOnGrid ) animalsInFurniture [ i ] ) ;
                }
            }
        }

      
        StereoSystem stereo = gridObject.GetComponent<StereoSystem>();

        if (stereo != null)
        {
            MusicController.RemoveStereoSystem(stereo);
        }
    }

    /// <summary>
    /// Allows one pop-out at a time; the slot is freed when the popper raises OnStartPopOut, so the
    /// next pop can begin once the previous one has started. Returns false and logs a warning
    /// otherwise.
    /// </summary>
    public bool PopOutObject(GridObject gridObject)
    {
        if (_gridObjectBeingAdded == null)
        {
            _gridObjectBeingAdded = gridObject;
            _gridObjectPopper.OnStartPopOut += HandleOnStartPopOut;
            _gridObjectPopper.PopOutObject(gridObject);
            return true;
        }

        Debug.LogWarning("Wait for the object to finish popping out before to add a new one.");
        return false;
    }

    /// <summary>
    /// Detaches itself so the handler runs once per pop-out.
    /// </summary>
    private void HandleOnStartPopOut(GridObject gridObject)
    {
        _gridObjectPopper.OnStartPopOut -= HandleOnStartPopOut;
        _gridObjectBeingAdded = null;
    }

    public void CancelGridObjectsDrag()
    {
        foreach (var gridObject in _gridObjects)
        {
            if (gridObject.BeingDragged)
            {
                gridObject.CancelDrag(true);
            }
        }
    }



    /// <summary>
    /// The previous room type is read before it is overwritten so the texture combiner receives
    /// both the old and new values. Held small objects are added recursively and take the current
    /// tint.
    /// </summary>
    public void AddSmallObject(SmallObject smallObject)
    {
        _smallObjects.Add(smallObject);
        smallObject.OnDestroyEvent += OnSmallObjectDestroyed;

        smallObject.AssignToGrid(GridController);
        smallObject.CurrentRoom = this;
      
        RoomPosition previousRoomType = smallObject.currentRoomType;
        smallObject.currentRoomType = RoomPosition;

        CombineTextureSingleton.instance.UpdateSmallObjectRoomType(smallObject, previousRoomType);

        foreach (var holdSmallObject in smallObject.GetHoldSmallObjects())
        {
            AddSmallObject(holdSmallObject);
        }

        _lightningController.UpdateLightValueOnObject(smallObject);
    }
    
    /// <summary>
    /// Mirrors AddSmallObject for the lists and events, but leaves CurrentRoom and currentRoomType
    /// as they were.
    /// </summary>
    public void RemoveSmallObject(SmallObject smallObject)
    {
      
        _smallObjects.Remove(smallObject);
        smallObject.OnDestroyEvent -= OnSmallObjectDestroyed;
     
        foreach (var holdSmallObject in smallObject.GetHoldSmallObjects())
        {
            RemoveSmallObject(holdSmallObject);
        }
    }

    public void WakeUpAllSmallObjects()
    {
        foreach (var _smallObject in _smallObjects)
        {
            _smallObject.WakeUp();
        }
    }

    private void OnSmallObjectDestroyed(SmallObject smallObject)
    {
        smallObject.OnDestroyEvent -= OnSmallObjectDestroyed;
        _smallObjects.Remove(smallObject);
    }

    public void CancelSmallObjectsDrag()
    {
        foreach (var smallObject in _smallObjects)
        {
            if (smallObject.BeingDragged)
            {
                smallObject.CancelDrag(true);
            }
        }
    }

    // ROOM CHANGING
    public void PlaceCamera(bool interpolate)
    {
        // Creates the grid on demand if the camera is placed before Init.
        if (GridController == null)
        {
            GridController = GetGridController();
        }

        if (GridController != null)
        {
            var cameraPoint = GridController.GetCameraPoint();

            if (cameraPoint != null)
            {
                // Interpolating moves and rotates the camera over 1 s with OutQuart, raises the
                // half-reached event after a third of that (about 0.33 s) and the reached event
                // when the move ends. Invoke finds the method by its string name, so renaming
                // HandleHalfReachedRoom breaks it.
                if (interpolate)
                {
                    Camera.main.transform.DOMove(cameraPoint.transform.position, SwitchRoomDuration).SetEase(Ease.OutQuart)
                        .OnComplete(HandleReachedRoom);
                    Camera.main.transform.DORotate(cameraPoint.transform.rotation.eulerAngles, SwitchRoomDuration).SetEase(Ease.OutQuart);
                    Invoke("HandleHalfReachedRoom", SwitchRoomDuration / 3.0f);
                }
                else
                {
                    // The instant path snaps the camera and raises both events at once,
                    // half-reached first, keeping the same order as the tweened path.
                    Camera.main.transform.position = cameraPoint.transform.position;
                    Camera.main.transform.rotation = cameraPoint.transform.rotation;
                    HandleHalfReachedRoom();
                    HandleReachedRoom();
                }
            }
        }
        else
        {
            AR.Logger.LogError("Error: grid controller not found for room " + transform.name);
        }
    }

    private void HandleReachedRoom()
    {
        HouseController.Instance.DoReachedRoom();
    }

    /// <summary>
    /// Raised partway through the camera move; RoomSwitchHandler uses it to drop the carried object
    /// into the new room.
    /// </summary>
    public event Action OnHalfReachRoom;

    private void HandleHalfReachedRoom()
    {
        if (OnHalfReachRoom != null)
        {
            OnHalfReachRoom.Invoke();
        }
    }

    // GRID CONTROLLER
    public GridController GetGridController()
    {
        // The grid is created once and cached; a missing GridCreator is logged and null is
        // returned.
        if (GridController == null)
        {
            if (_gridCreator != null)
            {
                GridController = _gridCreator.CreateGrid();
            }
            else
            {
                AR.Logger.LogError("GridCreator was not initialized for room " + transform.name);
            }
        }

        return GridController;
    }

    /// <summary>
    /// Outside house loading, the stored texture is deleted before the new one is applied. The
    /// texture goes into "_MainTex" of the floor materials matched by the "_AR" filter, and the
    /// floor state is saved afterwards.
    /// </summary>
    public void SetFloorTexture(Texture2D texture, bool loadingHouse = false)
    {
        SavableFloor savableFloor = GetComponent<SavableFloor>();
        if (!loadingHouse)
        {
            savableFloor.DeleteARTexture();
        }

        RendererController rendererController = _floor.GetComponent<RendererController>();
        rendererController.ApplyTextureWithFilter(texture, "_MainTex", "_AR");
        savableFloor.SaveFloorState();
    }

    /// <summary>
    /// Same steps as SetFloorTexture, applied to the walls parent and saved through SavableWall.
    /// </summary>
    public void SetWallsTexture(Texture2D texture, bool loadingHouse = false)
    {
        SavableWall savableWall = GetComponent<SavableWall>();
        if (!loadingHouse)
        {
            savableWall.DeleteARTexture();
        }

        RendererController rendererController = _wallsParent.GetComponent<RendererController>();
        rendererController.ApplyTextureWithFilter(texture, "_MainTex", "_AR");
        savableWall.SaveWallState();
    }

    public Texture2D GetFloorTexture()
    {
        RendererController rendererController = _floor.GetComponent<RendererController>();
        return rendererController.GetTextureWithFilter("_MainTex", "_AR");
    }

    public Texture2D GetWallsTexture()
    {
        RendererController rendererController = _wallsParent.GetComponent<RendererController>();
        return rendererController.GetTextureWithFilter("_MainTex", "_AR");
    }

    /// <summary>
    /// Writes the tint into "_TintColor" of each material collected in Init, keeping each
    /// material's own alpha.
    /// </summary>
    private void UpdateLightValue(Color color)
    {
        for (int i = 0; i < _Material.Length; i++)
        {
            ColorTools.TrySetColorButAlpha(_Material [ i ] , "_TintColor", color);
        }
    }

    /// <summary>
    /// Held small objects are skipped; the pass over small objects runs before the one over grid
    /// objects.
    /// </summary>
    public void SetEmpty()
    {
        for (int i = 0; i < _smallObjects.Count; i++)
        {
            if (!_smallObjects[i].Holded)
            {
                _smallObjects[i].DestroyDeletable();
            }
        }

        for (int i = 0; i < _gridObjects.Count; i++)
        {
            _gridObjects[i].DestroyDeletable();
        }
    }

    /// <summary>
    /// Puts the tint back to white because shared materials outlive this room and would stay tinted
    /// for every renderer using them.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < _Material.Length; i++)
        {
            ColorTools.TrySetColorButAlpha(_Material[i], "_TintColor", Color.white);
        }
        _lightningController.DeInitLightning();
    }
}

/// <summary>
/// Carries an IRoomSwitcher object into another room while the camera moves there. Halfway through
/// the move it either places the object in the new room or, if the finger that dragged it is still
/// down, lets the drag continue. A non-null _roomSwitcherChangingRoom marks a switch in progress.
/// </summary>
public class RoomSwitchHandler
{
    private IRoomSwitcher _roomSwitcherChangingRoom;
    private RoomController _nextRoom;
    private bool _touchWasReleased;
    /// <summary>
    /// Whether the finger that triggered the switch was down when it started; if not, the object is
    /// placed without waiting for a release.
    /// </summary>
    private bool _triggeringFingerStillOnScreen;
    private int _lastFingerIdDragging;
    private readonly IRoomSwitcherHandlerListener _listener;

    public RoomSwitchHandler(IRoomSwitcherHandlerListener listener)
    {
        _listener = listener;
    }

    public bool IsSwitchingRoom()
    {
        return _roomSwitcherChangingRoom != null;
    }

    /// <summary>
    /// Returns null without side effects while a switch is in progress. Otherwise it stops the
    /// drag, watches the dragging finger when one is still down, parents the object to the camera,
    /// starts the tweened camera move and waits for the destination's half-reached event.
    /// </summary>
    public RoomController GoToRoomWithRoomSwitcher(RoomPosition roomPosition, IRoomSwitcher roomSwitcher,
        bool triggeringFingerStillOnScreen)
    {
        if (IsSwitchingRoom())
        {
            return null;
        }

        _triggeringFingerStillOnScreen = triggeringFingerStillOnScreen;
        _roomSwitcherChangingRoom = roomSwitcher;
        _roomSwitcherChangingRoom.DeactivateDraggable();

        if (_triggeringFingerStillOnScreen)
        {
            _lastFingerIdDragging = _roomSwitcherChangingRoom.GetDraggingFingerID();
            DPInput.Instance.OnTouchUp += HandleOnTouchUp;
        }

        if (_roomSwitcherChangingRoom is GridObject)
        {
            (_roomSwitcherChangingRoom as GridObject).HideShadow();
        }

        // Done before the camera starts moving so the object travels along with the view.
        AttachSwitcherToCamera();
        _nextRoom = GoToRoom(roomPosition, true);
        _nextRoom.OnHalfReachRoom += HandleOnHalfReachRoom;
        return _nextRoom;
    }

    /// <summary>
    /// Looks the room up through HouseController and places the camera there; it does not use or
    /// change switch state.
    /// </summary>
    public RoomController GoToRoom(RoomPosition roomPosition, bool interpolate)
    {
        RoomController newRoomController = HouseController.Instance.GetRoomByPosition(roomPosition);
        newRoomController.PlaceCamera(interpolate);
        return newRoomController;
    }

    /// <summary>
    /// Unsubscribes from touch input if a switch was still waiting for its finger when this handler
    /// is discarded.
    /// </summary>
    public void DoDestroy()
    {
        if (DPInput.Instance != null)
        {
            DPInput.Instance.OnTouchUp -= HandleOnTouchUp;
        }
    }

    private void AttachSwitcherToCamera()
    {
        _roomSwitcherChangingRoom.CancelDrag(executeDragStopLogic: false);
        _roomSwitcherChangingRoom.PlaceUnderMainCamera();
    }

    /// <summary>
    /// Only the finger that was dragging counts; other touches ending are ignored.
    /// </summary>
    private void HandleOnTouchUp(DPTouch touch)
    {
        if (_lastFingerIdDragging == touch.fingerId)
        {
            _touchWasReleased = true;
        }
    }

    /// <summary>
    /// Runs once per switch: it unsubscribes from both events and moves the object under the house
    /// elements. A released or absent finger places the object in the room; a finger still down
    /// resumes the drag. Clearing _roomSwitcherChangingRoom at the end allows the next switch.
    /// </summary>
    private void HandleOnHalfReachRoom()
    {
        if (_roomSwitcherChangingRoom is GridObject)
        {
            (_roomSwitcherChangingRoom as GridObject).ShowShadow();
        }

        DPInput.Instance.OnTouchUp -= HandleOnTouchUp;
        _nextRoom.OnHalfReachRoom -= HandleOnHalfReachRoom;
        _roomSwitcherChangingRoom.PlaceUnderElementsInHouse();
        if (_touchWasReleased || !_triggeringFingerStillOnScreen)
        {
            _roomSwitcherChangingRoom.ReactivateDraggable();
            _roomSwitcherChangingRoom.ForcePlaceInRoom();
            _touchWasReleased = false;
        }
        else
        {
            _roomSwitcherChangingRoom.ReactivateDragAfterCancel();
        }

        HouseController.Instance.DoSwitchRoomEnded();
        _listener.DoHalfSwitchRoomEnded(_roomSwitcherChangingRoom);
        _roomSwitcherChangingRoom = null;
    }
}
