/*
 * Builds the designer and paintable house scenes in code. Register adds the prefabs, then one
 * factory per scene. BuildHouse creates the shared parts: input, sound, camera, UI, the four rooms
 * with their zoom colliders, the doors, the effects and the house action. It returns the UI and
 * hands out the camera and the action. Each mode builder then adds its own parts and creates the
 * scene root, whose controller SetController wires. Fields are set through SceneKit.Set with names
 * given as strings, so those strings must match the component fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZenvoRix;

namespace Example
{
    /// <summary>
    /// The house scenes: DesignerModeScreen and PaintableModeScreen. Both hold the house (four rooms of
    /// 6x6 one-unit tiles, grid corners at x 0 or 10 and y 0 or 5, tiles going +x and -z), its camera,
    /// the house UI, the house action and the tester panels; the designer adds the scan parts, the
    /// paintable mode the inventory. The scene controller is on "SceneRoot", made after the house's
    /// parts so that they are awake when the controller starts them.
    /// </summary>
    public static class HouseScene
    {
        /// <summary>
        /// This order decides the order of the rooms list given to the house controller and the
        /// index of each snapshot point.
        /// </summary>
        private static readonly RoomPosition[] Rooms =
        {
            RoomPosition.BottomLeftRoom, RoomPosition.TopLeftRoom, RoomPosition.BottomRightRoom, RoomPosition.TopRightRoom
        };

        /// <summary>The cards of the paintable inventory (each has a model on the show rotator).</summary>
        private static readonly CardId[] InventoryCards = { CardId.Bed, CardId.Television, CardId.Richy };

        public static void Register()
        {
            // The prefabs are registered before the scenes, because the builders load the tile,
            // effect and tester prefabs by path through HousePrefabs.Get.
            HousePrefabs.Register();
            // Each scene is keyed by the name of its SceneType value.
            EngineHost.RegisterScene(SceneType.DesignerModeScreen.ToString(), BuildDesignerMode);
            EngineHost.RegisterScene(SceneType.PaintableModeScreen.ToString(), BuildPaintableMode);
        }

        /// <summary>The grid corner of a room.</summary>
        public static Vector3 RoomCorner(RoomPosition room)
        {
            // Right rooms move to x 10 and top rooms to y 5, so TopRightRoom gives (10, 5, 0).
            // BottomLeftRoom, and any value outside the four, gives (0, 0, 0). Rooms are 6 wide,
            // leaving a 4-unit gap between the left and right columns.
            bool right = room == RoomPosition.BottomRightRoom || room == RoomPosition.TopRightRoom;
            bool top = room == RoomPosition.TopLeftRoom || room == RoomPosition.TopRightRoom;
            return new Vector3(right ? 10f : 0f, top ? 5f : 0f, 0f);
        }

        private static void BuildDesignerMode()
        {
            Camera camera;
            HouseAction houseAction;
            // The designer screen uses DesignerUI and gets a hidden StartScanButton as its next
            // action's button.
            InHouseUI ui = BuildHouse(typeof(DesignerUI), "StartScanButton", out camera, out houseAction);

            // The root has no parent and sits at the world origin.
            GameObject root = SceneKit.Object("SceneRoot", null, Vector3.zero);
            SetController(root.AddComponent<DesignerModeSceneController>(), SceneType.DesignerModeScreen, camera, houseAction, ui);
            // The scan parts go on the same root, after the controller.
            ScanParts.AddTo(root);
        }

        private static void BuildPaintableMode()
        {
            Camera camera;
            HouseAction houseAction;
            InHouseUI ui = BuildHouse(typeof(PaintableUI), "InventoryButton", out camera, out houseAction);
            // The cards manager is added before the inventory is built.
            QuestScene.AddCardsManager();
            // The cast holds because BuildUI returns the component of the type it was given, here
            // PaintableUI.
            InventoryAction inventory = BuildInventory((PaintableUI)ui);

            GameObject root = SceneKit.Object("SceneRoot", null, Vector3.zero);
            PaintableModeSceneController controller = root.AddComponent<PaintableModeSceneController>();
            SetController(controller, SceneType.PaintableModeScreen, camera, houseAction, ui);
            // The inventory field is set after the fields both modes share.
            SceneKit.Set(controller, "_inventoryAction", inventory);
        }

        private static void SetController(HouseSceneController controller, SceneType sceneType, Camera camera, HouseAction houseAction, InHouseUI ui)
        {
            SceneKit.Set(controller, "SceneType", sceneType);
            SceneKit.Set(controller, "_mainCamera", camera);
            SceneKit.Set(controller, "_houseAction", houseAction);
            // BuildUI puts the Canvas on the same object as the UI component, so GetComponent
            // finds it there.
            SceneKit.Set(controller, "_uiCanvas", ui.GetComponent<Canvas>());
        }

        /// <summary>
        /// Input, sound, the camera, the UI, the house and the house action: what both house scenes share.
        /// </summary>
        private static InHouseUI BuildHouse(Type uiType, string nextActionButton, out Camera camera, out HouseAction houseAction)
        {
            SceneKit.Object("EventSystem", null, Vector3.zero, typeof(EventSystem));
            SceneKit.Object("DPInput", null, Vector3.zero, typeof(DPInput));
            SceneKit.Object("PersistentSoundManager", null, Vector3.zero, typeof(PersistentSoundManager), typeof(SoundPlayer));

            // The point (8, 5, -18) is centred on the house: x 8 is midway between x 0 and the
            // right rooms' far edge at 16, and y 5 is the line between the bottom and top rooms.
            // It sits 18 units in front.
            Transform unzoomPoint = SceneKit.Object("UnzoomPoint", null, new Vector3(8f, 5f, -18f)).transform;
            // The camera starts at the unzoom point with no rotation, looking along +z at the
            // house.
            GameObject cameraObject = SceneKit.Object("Main Camera", null, unzoomPoint.position, typeof(Camera), typeof(DPRaycastCamera));
            // The MainCamera tag lets Camera.main find this camera.
            cameraObject.tag = "MainCamera";
            camera = cameraObject.GetComponent<Camera>();

            InHouseUI ui = BuildUI(uiType, nextActionButton);

            GameObject house = SceneKit.Object("House", null, Vector3.zero, typeof(HouseController), typeof(SoundPlayer));
            HouseController houseController = house.GetComponent<HouseController>();
            // This parent for the objects inside the house is handed to the house controller
            // below.
            Transform elements = SceneKit.Object("ElementsInHouse", house.transform, Vector3.zero).transform;

            GameObject zoomer = SceneKit.Object("HouseZoomer", house.transform, Vector3.zero, typeof(HouseZoomer));
            // Keeping the world position leaves the point at (8, 5, -18), matching the camera's
            // start, while it now moves with the zoomer.
            unzoomPoint.SetParent(zoomer.transform, true);
            SceneKit.Set(zoomer.GetComponent<HouseZoomer>(), "unzoomPoint", unzoomPoint);

            List<RoomController> rooms = new List<RoomController>();
            // One inventory instance is shared by every room and by both of each room's save
            // components.
            WallFloorInventory wallFloorInventory = BuildWallFloorInventory();
            foreach (RoomPosition position in Rooms)
            {
                rooms.Add(BuildRoom(house.transform, position, wallFloorInventory));
                // Each zoom collider faces its room: the corner plus (3, 2.5, -6.3) is the middle
                // of the 6 by 5 front face, 0.3 in front of the floor's edge at z -6. TopLeftRoom
                // gives (3, 7.5, -6.3).
                GameObject zoomIn = SceneKit.Object(position + "ZoomIn", zoomer.transform, RoomCorner(position) + new Vector3(3f, 2.5f, -6.3f),
                    typeof(ZoomInCollider), typeof(DPRaycastReceiver));
                SceneKit.Box(zoomIn, new Vector3(6f, 5f, 0.2f));
                SceneKit.Set(zoomIn.GetComponent<ZoomInCollider>(), "roomPosition", position);
            }

            // The doors sit in the gap between the left rooms, ending at x 6, and the right rooms,
            // starting at x 10. The 3-wide box spans x 6.5 to 9.5 and 4 high around y 2 spans y 0
            // to 4.
            GameObject doors = SceneKit.Object("Doors", house.transform, new Vector3(8f, 2f, -6.8f), typeof(DPRaycastReceiver));
            BoxCollider doorsCollider = SceneKit.Box(doors, new Vector3(3f, 4f, 0.2f));

            GameObject effects = SceneKit.Object("EffectsManager", house.transform, Vector3.zero, typeof(EffectsManager));
            // Effects() loads each effect prefab by path, so it relies on Register having run.
            SceneKit.Set(effects.GetComponent<EffectsManager>(), "effectPrefabs", HousePrefabs.Effects());

            // The picture saver is built after all rooms, since it looks up each room's
            // CameraPoint.
            SceneKit.Set(houseController, "_gamePictureSaver", BuildPictureSaver(rooms));
            SceneKit.Set(houseController, "_roomsList", rooms);
            SceneKit.Set(houseController, "_elementsInHouseParent", elements);
            SceneKit.Set(houseController, "_effectManager", effects.GetComponent<EffectsManager>());
            SceneKit.Set(houseController, "_doorsCollider", doorsCollider);

            // The house action is a top-level object that gets the house controller and the doors'
            // receiver.
            houseAction = SceneKit.Object("HouseAction", null, Vector3.zero, typeof(HouseAction)).GetComponent<HouseAction>();
            SceneKit.Set(houseAction, "houseController", houseController);
            SceneKit.Set(houseAction, "doorsReceiver", doors.GetComponent<DPRaycastReceiver>());
            AddHouseTester();
            return ui;
        }

        /// <summary>
        /// The tester panels (on only when the Blackboard's testers are): HouseTester, with a button
        /// group of the registered furniture, of the animals, of the consumables (eatables and
        /// drinkables) and of the other small objects; GridTester, whose ObjectAdder lists the furniture.
        /// </summary>
        private static void AddHouseTester()
        {
            // Every grid object type is sorted by IsAnimal, and its prefab is loaded by its path.
            List<GameObject> furniture = new List<GameObject>();
            List<GameObject> animals = new List<GameObject>();
            foreach (GridObjectType type in Enum.GetValues(typeof(GridObjectType)))
            {
                (GridObjectDataConverter.IsAnimal(type) ? animals : furniture).Add(HousePrefabs.Get(GridObjectDataConverter.GetPrefabPath(type)));
            }
            List<GameObject> consumables = new List<GameObject>();
            List<GameObject> smallObjects = new List<GameObject>();
            foreach (SmallObjectType type in Enum.GetValues(typeof(SmallObjectType)))
            {
                // Only small object types whose prefab loads are kept, so null results are
                // skipped. An object built by HousePrefabs.SmallObject for Apple, Bread, Juice or
                // Cup carries an eatable or drinkable component and goes to consumables, while
                // Book goes to the other group.
                GameObject prefab = HousePrefabs.Get("SmallObjects/" + type);
                if (prefab != null)
                {
                    bool consumable = prefab.GetComponent<EatableSmallObject>() != null || prefab.GetComponent<DrinkableSmallObject>() != null;
                    (consumable ? consumables : smallObjects).Add(prefab);
                }
            }
            // The tester gets one group for furniture and one for animals, then one each for
            // consumables and other small objects.
            HouseTester tester = SceneKit.Object("HouseTester", null, Vector3.zero, typeof(HouseTester)).GetComponent<HouseTester>();
            SceneKit.Set(tester, "furnitureInstantiators", new List<HouseTester.Instantiator>
            {
                Instantiator("Furniture", InstantiatorType.GridObject, furniture), Instantiator("Animals", InstantiatorType.GridObject, animals)
            });
            SceneKit.Set(tester, "consumableInstantiators", new List<HouseTester.Instantiator> { Instantiator("Consumables", InstantiatorType.SmallObject, consumables) });
            SceneKit.Set(tester, "smallObjectsInstantiators", new List<HouseTester.Instantiator> { Instantiator("SmallObjects", InstantiatorType.SmallObject, smallObjects) });
            // The grid tester carries EnableIfTesterEnabled, and its ObjectAdder lists the
            // GridObject of each furniture prefab.
            GameObject gridTester = SceneKit.Object("GridTester", null, Vector3.zero, typeof(EnableIfTesterEnabled), typeof(ObjectAdder), typeof(GridTester));
            SceneKit.Set(gridTester.GetComponent<ObjectAdder>(), "gridObjects", furniture.ConvertAll(f => f.GetComponent<GridObject>()));
        }

        private static HouseTester.Instantiator Instantiator(string id, InstantiatorType type, List<GameObject> prefabs)
        {
            // ToArray copies the list, so later changes to the list do not reach the instantiator.
            return new HouseTester.Instantiator { id = id, type = type, list = prefabs.ToArray() };
        }

        /// <summary>
        /// A room: its floor and walls (their "_AR" materials take the floor and wall textures), the
        /// grid creator with the grid's corner, the grid visualizer with the room's camera point, and
        /// the room's save components.
        /// </summary>
        public static RoomController BuildRoom(Transform house, RoomPosition position, WallFloorInventory wallFloorInventory)
        {
            // The room object sits at its grid corner and carries the controller, the grid creator
            // and both save components.
            GameObject room = SceneKit.Object(position.ToString(), house, RoomCorner(position),
                typeof(RoomController), typeof(GridCreator), typeof(SavableFloor), typeof(SavableWall));
            // The floor is centred at (3, 0, -3), the middle of the 6 by 6 tiles going +x and -z
            // from the corner.
            GameObject floor = SceneKit.Object("Floor", room.transform, new Vector3(3f, 0f, -3f), typeof(RendererController));
            HousePrefabs.Look(floor, "Floor_AR");
            // The walls are centred on the back edge at z 0, halfway up the room's 5-unit height.
            GameObject walls = SceneKit.Object("Walls", room.transform, new Vector3(3f, 2.5f, 0f), typeof(RendererController));
            HousePrefabs.Look(walls, "Wall_AR");

            // The grid anchor sits at the room's origin, which is the grid corner.
            Transform anchor = SceneKit.Object("GridAnchor", room.transform, Vector3.zero).transform;
            GameObject grid = SceneKit.Object("Grid", room.transform, Vector3.zero, typeof(GridVisualizer));
            // The camera point is 11.5 in front and 4.5 up, tilted down 27.9 degrees about x.
            // BuildPictureSaver finds it by the name "CameraPoint" under the GridVisualizer.
            Transform cameraPoint = SceneKit.Object("CameraPoint", grid.transform, new Vector3(3f, 4.5f, -11.5f)).transform;
            cameraPoint.rotation = Quaternion.Euler(27.9f, 0f, 0f);
            SceneKit.Set(grid.GetComponent<GridVisualizer>(), "cameraPoint", cameraPoint);
            // New objects appear 1 unit in front of the floor's edge at z -6.
            SceneKit.Set(grid.GetComponent<GridVisualizer>(), "newObjectPoint",
                SceneKit.Object("NewObjectPoint", grid.transform, new Vector3(3f, 0f, -7f)).transform);

            GridCreator creator = room.GetComponent<GridCreator>();
            // The tile prefab is loaded by path, so the Tile prefab must be registered before the
            // room is built.
            SceneKit.Set(creator, "tilePrefab", HousePrefabs.Get(HousePrefabs.TilePath).GetComponent<TileVisualizer>());
            SceneKit.Set(creator, "gridAnchor", anchor);
            SceneKit.Set(creator, "gridVisualizer", grid.GetComponent<GridVisualizer>());

            RoomController controller = room.GetComponent<RoomController>();
            // The room position and the music controller are set directly rather than through
            // SceneKit.Set.
            controller.RoomPosition = position;
            controller.MusicController = new RoomController.RoomMusicController();
            // The one window goes into both the lighting controller's curtain list and the room's
            // window list.
            WindowWithCurtainsBase window = BuildWindow(room.transform, position);
            RoomController.LightningController lightning = new RoomController.LightningController();
            SceneKit.Set(lightning, "_windowsWithCurtains", new List<WindowWithCurtainsBase> { window });
            SceneKit.Set(controller, "_lightningController", lightning);
            SceneKit.Set(controller, "_windows", new List<WindowBase> { window });
            SceneKit.Set(controller, "_gridCreator", creator);
            // Small objects start 1 unit above the middle of the floor.
            SceneKit.Set(controller, "_smallObjectStartPoint", SceneKit.Object("SmallObjectStartPoint", room.transform, new Vector3(3f, 1f, -3f)).transform);
            SceneKit.Set(controller, "_wallsParent", walls.transform);
            SceneKit.Set(controller, "_floor", floor.transform);
            room.GetComponent<SavableFloor>().wallFloorInventory = wallFloorInventory;
            room.GetComponent<SavableWall>().wallFloorInventory = wallFloorInventory;
            return controller;
        }

        /// <summary>
        /// The window with curtains on a room's back wall (the kitchen's is a KitchenWindow): the
        /// window's clips and touched pane, the curtains' clips and the two touched curtains, its
        /// sound player, and its save component, whose id (the room's number) the saved state names.
        /// </summary>
        private static WindowWithCurtainsBase BuildWindow(Transform room, RoomPosition position)
        {
            // BottomLeftRoom gets a KitchenWindow. The cast below needs it to be a
            // WindowWithCurtainsBase.
            Type windowType = position == RoomPosition.BottomLeftRoom ? typeof(KitchenWindow) : typeof(WindowWithCurtainsBase);
            // The window is 3 up, 0.05 in front of the back wall at z 0.
            GameObject windowObject = SceneKit.Object("Window", room, new Vector3(3f, 3f, -0.05f),
                windowType, typeof(Animation), typeof(SavableWindow), typeof(SoundPlayer));
            // The id is the numeric value of the room's position.
            windowObject.GetComponent<SavableWindow>().id = (int)position;
            Animation windowAnimation = windowObject.GetComponent<Animation>();
            // These clip names match the openWindowStr and closeWindowStr strings set below.
            windowAnimation.AddClip(new AnimationClip(), "OpenWindow");
            windowAnimation.AddClip(new AnimationClip(), "CloseWindow");
            GameObject pane = SceneKit.Object("Pane", windowObject.transform, Vector3.zero, typeof(DPRaycastReceiver));
            HousePrefabs.Look(pane, "Window");
            // The pane's 1.6 by 1.6 box spans x -0.8 to 0.8.
            SceneKit.Box(pane, new Vector3(1.6f, 1.6f, 0.1f));

            // The curtains are 0.1 in front of the window.
            GameObject curtains = SceneKit.Object("Curtains", windowObject.transform, new Vector3(0f, 0f, -0.1f), typeof(Animation));
            Animation curtainsAnimation = curtains.GetComponent<Animation>();
            curtainsAnimation.AddClip(new AnimationClip(), "OpenCurtains");
            curtainsAnimation.AddClip(new AnimationClip(), "CloseCurtains");
            List<DPRaycastReceiver> curtainReceivers = new List<DPRaycastReceiver>();
            // Sides -1 and 1 put the curtains at x -1.2 and 1.2. Each is 0.8 wide, so it covers
            // 0.8 to 1.6 from the centre and flanks the pane.
            foreach (float side in new[] { -1f, 1f })
            {
                GameObject curtain = SceneKit.Object(side < 0f ? "LeftCurtain" : "RightCurtain", curtains.transform,
                    new Vector3(side * 1.2f, -0.1f, 0f), typeof(DPRaycastReceiver));
                HousePrefabs.Look(curtain, "Curtain");
                SceneKit.Box(curtain, new Vector3(0.8f, 2f, 0.1f));
                curtainReceivers.Add(curtain.GetComponent<DPRaycastReceiver>());
            }

            // The component is fetched by the chosen type, then cast to the base type whose fields
            // are set.
            WindowWithCurtainsBase window = (WindowWithCurtainsBase)windowObject.GetComponent(windowType);
            SceneKit.Set(window, "windowReceiver", pane.GetComponent<DPRaycastReceiver>());
            SceneKit.Set(window, "openWindowStr", "OpenWindow");
            SceneKit.Set(window, "closeWindowStr", "CloseWindow");
            SceneKit.Set(window, "openWindowSound", "SO_House@OpenWindow");
            SceneKit.Set(window, "closeWindowSound", "SO_House@CloseWindow");
            // The window uses the SoundPlayer on its own object.
            SceneKit.Set(window, "soundPlayer", windowObject.GetComponent<SoundPlayer>());
            SceneKit.Set(window, "curtainReceivers", curtainReceivers);
            SceneKit.Set(window, "curtainsAnimation", curtainsAnimation);
            SceneKit.Set(window, "openCurtainsStr", "OpenCurtains");
            SceneKit.Set(window, "closeCurtainsStr", "CloseCurtains");
            SceneKit.Set(window, "openCurtainsSound", "SO_House@OpenCurtains");
            SceneKit.Set(window, "closeCurtainsSound", "SO_House@CloseCurtains");
            return window;
        }

        /// <summary>The floor and wall textures that saved houses name by id.</summary>
        public static WallFloorInventory BuildWallFloorInventory()
        {
            // The inventory is a ScriptableObject created in memory and named.
            WallFloorInventory inventory = ScriptableObject.CreateInstance<WallFloorInventory>();
            inventory.name = "WallFloorInventory";
            List<WallFloorInventory.Wall> walls = new List<WallFloorInventory.Wall>();
            foreach (WallFloorInventory.WallId id in Enum.GetValues(typeof(WallFloorInventory.WallId)))
            {
                // Undetermined has no texture and is skipped.
                if (id != WallFloorInventory.WallId.Undetermined)
                {
                    // Each texture is named after its id.
                    walls.Add(new WallFloorInventory.Wall { wallId = id, texture = Texture(id.ToString()) });
                }
            }
            List<WallFloorInventory.Floor> floors = new List<WallFloorInventory.Floor>();
            foreach (WallFloorInventory.FloorId id in Enum.GetValues(typeof(WallFloorInventory.FloorId)))
            {
                if (id != WallFloorInventory.FloorId.Undetermined)
                {
                    floors.Add(new WallFloorInventory.Floor { floorId = id, texture = Texture(id.ToString()) });
                }
            }
            SceneKit.Set(inventory, "wallTextures", walls.ToArray());
            SceneKit.Set(inventory, "floorTextures", floors.ToArray());
            return inventory;
        }

        private static Texture2D Texture(string name)
        {
            // A 4 by 4 texture is given the name it will be listed under.
            Texture2D texture = new Texture2D(4, 4);
            texture.name = name;
            return texture;
        }

        /// <summary>The thumbnail camera and the point it shoots each room from.</summary>
        private static GamePictureSaver BuildPictureSaver(List<RoomController> rooms)
        {
            // Disabling the camera stops it drawing on its own each frame.
            GameObject saver = SceneKit.Object("GamePictureSaver", null, Vector3.zero, typeof(Camera), typeof(SnapshotCamera), typeof(GamePictureSaver));
            saver.GetComponent<Camera>().enabled = false;
            // The point type is a nested type found by reflection, and NonPublic alone finds it
            // only if it is not public.
            Type pointType = typeof(GamePictureSaver).GetNestedType("SnapshotPoint", System.Reflection.BindingFlags.NonPublic);
            // This creates an array of that type with one slot per room.
            Array points = Array.CreateInstance(pointType, rooms.Count);
            for (int i = 0; i < rooms.Count; i++)
            {
                // The CameraPoint is found by name under the room's GridVisualizer.
                Transform point = rooms[i].GetComponentInChildren<GridVisualizer>().transform.Find("CameraPoint");
                // Activator needs a public constructor taking a RoomPosition and a Transform. Slot
                // i matches rooms[i], so it follows the Rooms order.
                points.SetValue(Activator.CreateInstance(pointType, rooms[i].RoomPosition, point), i);
            }
            GamePictureSaver pictureSaver = saver.GetComponent<GamePictureSaver>();
            SceneKit.Set(pictureSaver, "snapshotCamera", saver.GetComponent<SnapshotCamera>());
            SceneKit.Set(pictureSaver, "snapshotPoint", points);
            return pictureSaver;
        }

        /// <summary>
        /// The house UI on its canvas: back, zoom out, confirm, the next action's button, the trash
        /// bin (with its model and open/close clips), the room arrows and the full-screen fade.
        /// </summary>
        private static InHouseUI BuildUI(Type uiType, string nextActionButton)
        {
            // One object holds the RectTransform, the Canvas and the mode's UI component.
            GameObject canvas = new GameObject("UI", typeof(RectTransform), typeof(Canvas), uiType);
            // Only the back button starts visible; zoom out, confirm and the next action's button
            // are hidden.
            UIButton(canvas.transform, "BackButton", new Vector2(100f, 980f), typeof(UIButton));
            UIButton(canvas.transform, "ZoomOutButton", new Vector2(1820f, 980f), typeof(UIButton)).SetActive(false);
            UIButton(canvas.transform, "ConfirmButton", new Vector2(960f, 100f), typeof(UIButton)).SetActive(false);
            UIButton(canvas.transform, nextActionButton, new Vector2(1820f, 700f), typeof(UIButton)).SetActive(false);

            // The trash button is sized 200 by 200 around its point.
            GameObject trash = UIButton(canvas.transform, "TrashButton", new Vector2(1800f, 120f), typeof(TrashButton), typeof(HouseObjectSoundPlayer));
            ((RectTransform)trash.transform).sizeDelta = new Vector2(200f, 200f);
            // The trash model's Animation holds the Open and Close clips the model refers to.
            GameObject trashModel = SceneKit.Object("TrashModel", trash.transform, Vector3.zero, typeof(TrashModel), typeof(Animation));
            Animation openClose = trashModel.GetComponent<Animation>();
            openClose.AddClip(new AnimationClip(), "Open");
            openClose.AddClip(new AnimationClip(), "Close");
            SceneKit.Set(trashModel.GetComponent<TrashModel>(), "_openCloseAnimation", openClose);
            SceneKit.Set(trashModel.GetComponent<TrashModel>(), "_eatPoint", SceneKit.Object("EatPoint", trashModel.transform, Vector3.zero).transform);

            // SwitchRoomUI sits at the screen centre, so its arrows' screen points still convert
            // correctly under it.
            GameObject arrows = UIObject("SwitchRoomUI", canvas.transform, new Vector2(960f, 540f), typeof(SwitchRoomUI));
            SwitchRoomUI switchRoomUI = arrows.GetComponent<SwitchRoomUI>();
            SceneKit.Set(switchRoomUI, "leftArrow", Arrow(arrows.transform, "LeftArrow", new Vector2(60f, 540f)));
            SceneKit.Set(switchRoomUI, "rightArrow", Arrow(arrows.transform, "RightArrow", new Vector2(1860f, 540f)));
            SceneKit.Set(switchRoomUI, "topArrow", Arrow(arrows.transform, "TopArrow", new Vector2(960f, 1020f)));
            SceneKit.Set(switchRoomUI, "bottomArrow", Arrow(arrows.transform, "BottomArrow", new Vector2(960f, 60f)));

            // The fade is a full-screen black image and the canvas's last child, so it draws over
            // the earlier UI.
            GameObject fade = UIObject("Fade", canvas.transform, new Vector2(960f, 540f), typeof(Image), typeof(FadeInOut));
            ((RectTransform)fade.transform).sizeDelta = new Vector2(Driver.ScreenWidth, Driver.ScreenHeight);
            fade.GetComponent<Image>().color = Color.black;
            return (InHouseUI)canvas.GetComponent(uiType);
        }

        private static ArrowUIElement Arrow(Transform parent, string name, Vector2 screenPoint)
        {
            // Arrows start hidden, and the caller keeps the ArrowUIElement.
            GameObject arrow = UIButton(parent, name, screenPoint, typeof(ArrowUIElement));
            arrow.SetActive(false);
            return arrow.GetComponent<ArrowUIElement>();
        }

        /// <summary>A UI object centred on a screen point (the canvas covers the screen).</summary>
        private static GameObject UIObject(string name, Transform parent, Vector2 screenPoint, params Type[] components)
        {
            // The anchored position is the screen point minus half the screen size. With a 1920 by
            // 1080 screen, (100, 980) becomes (-860, 440), an offset from the parent's centre
            // under a new RectTransform's default centre anchors.
            GameObject gameObject = new GameObject(name, typeof(RectTransform));
            // Passing false keeps the local values rather than the world position.
            gameObject.transform.SetParent(parent, false);
            foreach (Type component in components)
            {
                gameObject.AddComponent(component);
            }
            ((RectTransform)gameObject.transform).anchoredPosition = screenPoint - new Vector2(Driver.ScreenWidth * 0.5f, Driver.ScreenHeight * 0.5f);
            return gameObject;
        }

        /// <summary>A button (image, Button and its UIElement, named by its ElementID).</summary>
        private static GameObject UIButton(Transform parent, string name, Vector2 screenPoint, params Type[] uiComponents)
        {
            // The Image and Button come first, then the extra components in the given order.
            GameObject button = UIObject(name, parent, screenPoint, typeof(Image), typeof(Button));
            foreach (Type component in uiComponents)
            {
                button.AddComponent(component);
            }
            return button;
        }

        /// <summary>
        /// The inventory of the paintable mode: the cards on the inventory panel (hidden with its
        /// background until shown), the select and show actions, and the show stage far from the
        /// house: its camera, the rotator and the painted model of each card.
        /// </summary>
        private static InventoryAction BuildInventory(PaintableUI ui)
        {
            // The inventory background is a full-screen image that starts hidden.
            GameObject background = UIObject("InventoryBackground", ui.transform, new Vector2(960f, 540f), typeof(Image));
            ((RectTransform)background.transform).sizeDelta = new Vector2(Driver.ScreenWidth, Driver.ScreenHeight);
            background.SetActive(false);
            // The panel is full screen, with no components of its own, and starts hidden.
            GameObject panel = UIObject("InventoryPanel", ui.transform, new Vector2(960f, 540f));
            ((RectTransform)panel.transform).sizeDelta = new Vector2(Driver.ScreenWidth, Driver.ScreenHeight);
            panel.SetActive(false);
            SceneKit.Set(ui, "background", background);
            SceneKit.Set(ui, "inventoryPanel", panel);
            // The fade stays on top of the inventory.
            ui.transform.Find("Fade").SetAsLastSibling();

            // The stage at x 100 lies well outside the house, which spans x 0 to 16.
            GameObject stage = SceneKit.Object("ShowStage", null, new Vector3(100f, 0f, 0f));
            // The show camera is 4 back and 1 up from the stage.
            GameObject showCamera = SceneKit.Object("ShowCamera", stage.transform, new Vector3(0f, 1f, -4f), typeof(Camera));
            GameObject rotator = SceneKit.Object("ShowModelRotator", stage.transform, Vector3.zero, typeof(ShowModelRotator));
            // The model owner sits 50 below the stage.
            GameObject owner = SceneKit.Object("ModelOwner", stage.transform, new Vector3(0f, -50f, 0f), typeof(ModelOwner));

            for (int i = 0; i < InventoryCards.Length; i++)
            {
                CardId card = InventoryCards[i];
                // Cards are placed at x 660 plus 300 times the index: 660, 960 and 1260. This
                // centres three cards on 960, and each is 250 wide, leaving 50 between them.
                GameObject element = UIObject("Card" + card, panel.transform, new Vector2(660f + 300f * i, 540f), typeof(Image), typeof(Button), typeof(InventoryElement));
                ((RectTransform)element.transform).sizeDelta = new Vector2(250f, 350f);
                SceneKit.Set(element.GetComponent<InventoryElement>(), "cardId", card);
                // Each card's paint texture is named after the card plus "Paint".
                SceneKit.Set(element.GetComponent<InventoryElement>(), "paint", Texture(card + "Paint"));

                // Each card gets a holder named after it under the model owner, with a model whose
                // material is named after the card plus "_AR".
                GameObject holder = SceneKit.Object(card.ToString(), owner.transform, Vector3.zero, typeof(ModelHolder), typeof(RendererController));
                GameObject model = SceneKit.Object("Model", holder.transform, Vector3.zero);
                HousePrefabs.Look(model, card + "_AR");
            }

            // The select and show actions are children of the InventoryAction object.
            GameObject actions = SceneKit.Object("InventoryAction", null, Vector3.zero, typeof(InventoryAction));
            SelectAction select = SceneKit.Object("SelectAction", actions.transform, Vector3.zero, typeof(SelectAction)).GetComponent<SelectAction>();
            ShowAction show = SceneKit.Object("ShowAction", actions.transform, Vector3.zero, typeof(ShowAction)).GetComponent<ShowAction>();
            // The show action gets the rotator, the model owner and the stage's camera.
            SceneKit.Set(show, "rotatorParent", rotator.transform);
            SceneKit.Set(show, "modelOwner", owner.GetComponent<ModelOwner>());
            SceneKit.Set(show, "showModelRotator", rotator.GetComponent<ShowModelRotator>());
            SceneKit.Set(show, "showActionCamera", showCamera.GetComponent<Camera>());
            // The inventory action is returned with both actions set, for the paintable
            // controller's field.
            InventoryAction inventory = actions.GetComponent<InventoryAction>();
            SceneKit.Set(inventory, "_selectAction", select);
            SceneKit.Set(inventory, "_showAction", show);
            return inventory;
        }
    }
}
