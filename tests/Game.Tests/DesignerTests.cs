using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Drives a house scene as the player does: taps and drags at the screen points of the scene's
    /// objects, seen through the main camera.
    /// </summary>
    public abstract class HouseSceneTest : GameTest, IDisposable
    {
        protected readonly List<string> Errors = new List<string>();

        protected HouseSceneTest()
        {
            EngineHost.LogMessage += OnLog;
        }

        private void OnLog(string level, string text)
        {
            if (level.IndexOf("rror", StringComparison.Ordinal) >= 0 || level.IndexOf("xception", StringComparison.Ordinal) >= 0)
            {
                Errors.Add(text);
            }
        }

        protected static HouseController House
        {
            get { return HouseController.Instance; }
        }

        protected static RoomController Room
        {
            get { return House.CurrentRoom; }
        }

        protected string HouseFolder
        {
            get { return Path.Combine(SavedHousesPath, "House_0"); }
        }

        protected static Vector2 OnScreen(Vector3 world)
        {
            Vector3 point = Camera.main.WorldToScreenPoint(world);
            return new Vector2(point.x, point.y);
        }

        /// <summary>
        /// The middle of a grid object's footprint on the floor (the ray meets the object's collider
        /// first); a drag taken there moves the object's tile with the finger's tile.
        /// </summary>
        protected static Vector2 OnScreen(GridObject gridObject)
        {
            return OnScreen(gridObject.transform.position + new Vector3(gridObject.Size * 0.5f, 0f, -0.5f));
        }

        /// <summary>Where a grid object's middle is when it stands on the tile (x, y) of the current room.</summary>
        protected static Vector2 PlaceOnScreen(GridObject gridObject, float x, float y)
        {
            return OnScreen(HouseScene.RoomCorner(Room.RoomPosition) + new Vector3(x + gridObject.Size * 0.5f, 0f, -y - 0.5f));
        }

        /// <summary>The middle of a tile of the current room, on the floor.</summary>
        protected static Vector2 TileOnScreen(int x, int y)
        {
            return OnScreen(HouseScene.RoomCorner(Room.RoomPosition) + new Vector3(x + 0.5f, 0f, -y - 0.5f));
        }

        protected static void Tap(Vector2 point)
        {
            Driver.Tap(point.x, point.y);
        }

        protected static void Drag(Vector2 from, Vector2 to, int frames = 20)
        {
            Driver.Drag(from.x, from.y, to.x, to.y, frames);
            EngineHost.RunFrames(20);
        }

        /// <summary>
        /// A drag as a player makes it: the finger first moves a little (a grid object follows the
        /// finger from there), goes to the target shifted by that first move, and stays there a
        /// while, so that a small object (which trails the finger on its dragging plane) catches up.
        /// </summary>
        protected static void DragAndHold(Vector2 from, Vector2 to, int frames = 30, int holdFrames = 20)
        {
            Vector2 lead = new Vector2(0f, 20f);
            EngineHost.SetTouches(new Touch(0, from, TouchPhase.Began));
            EngineHost.RunFrames(1);
            EngineHost.SetTouches(new Touch(0, from + lead, lead, TouchPhase.Moved));
            EngineHost.RunFrames(1);
            Vector2 previous = from + lead;
            for (int i = 1; i <= frames + holdFrames; i++)
            {
                Vector2 point = Vector2.Lerp(from, to, Mathf.Min(1f, (float)i / frames)) + lead;
                EngineHost.SetTouches(new Touch(0, point, point - previous, i > frames ? TouchPhase.Stationary : TouchPhase.Moved));
                EngineHost.RunFrames(1);
                previous = point;
            }
            EngineHost.SetTouches(new Touch(0, previous, TouchPhase.Ended));
            EngineHost.RunFrames(20);
        }

        /// <summary>The program starts again on the scene (the save folder stays).</summary>
        protected void Restart(string sceneName)
        {
            ARLoader.CurrentScene = SceneType.None;
            StartScene(sceneName);
        }

        /// <summary>Runs frames until the condition holds; false when it never did.</summary>
        protected static bool Within(int frames, Func<bool> condition)
        {
            for (int i = 0; i < frames; i++)
            {
                if (condition())
                {
                    return true;
                }
                EngineHost.RunFrames(1);
            }
            return condition();
        }

        /// <summary>Taps the doors; the rooms take taps half a second later.</summary>
        protected static void OpenDoors()
        {
            Tap(OnScreen(GameObject.Find("Doors").transform.position));
            EngineHost.RunFrames(60);
        }

        protected static void ZoomInto(RoomPosition room)
        {
            Tap(OnScreen(GameObject.Find(room + "ZoomIn").transform.position));
            EngineHost.RunFrames(40);
        }

        protected static T InRoom<T>(GridObjectType type) where T : GridObject
        {
            return (T)Room.GridObjects.First(g => g.GridObjectType == type);
        }

        protected static RoomController RoomHolding(GridObjectType type)
        {
            foreach (RoomPosition position in Enum.GetValues(typeof(RoomPosition)))
            {
                RoomController room = position == RoomPosition.None ? null : House.GetRoomByPosition(position);
                if (room != null && room.GridObjects.Any(g => g.GridObjectType == type))
                {
                    return room;
                }
            }
            return null;
        }

        /// <summary>The first grid object of the type, in whichever room holds it.</summary>
        protected static GridObject InHouse(GridObjectType type)
        {
            return RoomHolding(type).GridObjects.First(g => g.GridObjectType == type);
        }

        /// <summary>Each room's grid objects and loose small objects, as "Room: Type (x, y) ...".</summary>
        protected static string DescribeHouse()
        {
            List<string> rooms = new List<string>();
            foreach (RoomPosition position in new[] { RoomPosition.BottomLeftRoom, RoomPosition.TopLeftRoom, RoomPosition.BottomRightRoom, RoomPosition.TopRightRoom })
            {
                RoomController room = House.GetRoomByPosition(position);
                IEnumerable<string> grid = room.GridObjects.Select(g => g.GridObjectType + " " + g.Position).OrderBy(s => s);
                IEnumerable<string> small = room.SmallObjects.Select(s => s.SmallObjectType + " " + s.transform.localPosition).OrderBy(s => s);
                rooms.Add(position + ": " + string.Join(", ", grid.Concat(small)));
            }
            return string.Join("\n", rooms);
        }

        protected HouseData SavedHouse()
        {
            return (HouseData)DataStorage.LoadObjectFromFile(Path.Combine(HouseFolder, "content.json"), typeof(HouseData));
        }

        public new void Dispose()
        {
            EngineHost.LogMessage -= OnLog;
            base.Dispose();
        }
    }

    /// <summary>
    /// DesignerModeScreen, started directly as a full-version player does. The first start of house 0
    /// loads default house 5 (the seed of the default house is the time, 0 at start): bottom left
    /// Table (2, 0) and Fridge (5, 3) with a Juice; top right Lamp (0, 0), Television (1, 0), Ziggy
    /// (1, 4) and an Apple.
    /// </summary>
    public class DesignerTests : HouseSceneTest
    {
        private void StartDesigner()
        {
            StartScene("DesignerModeScreen");
            Blackboard.Instance.currentGameVersion = GameVersion.FullVersion;
        }

        [Fact]
        public void ANewHouseIsFilledFromADefaultHouse()
        {
            StartDesigner();

            HouseData house5 = (HouseData)DataStorage.LoadObjectFromString(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "defaultHouses", "house_5.json")), typeof(HouseData));
            foreach (RoomData roomData in house5.RoomDataList)
            {
                RoomController room = House.GetRoomByPosition(roomData.RoomPosition);
                Assert.Equal(roomData.GridObjectDataList.Select(g => g.GridObjectType + " " + g.Position).OrderBy(s => s),
                    room.GridObjects.Select(g => g.GridObjectType + " " + g.Position).OrderBy(s => s));
                Assert.Equal(roomData.SmallObjectDataList.Select(s => s.SmallObjectType).OrderBy(s => s),
                    room.SmallObjects.Select(s => s.SmallObjectType).OrderBy(s => s));
                Assert.Equal(roomData.FloorData.FloorId.ToString(), room.GetFloorTexture().name);
                Assert.Equal(roomData.WallData.WallId.ToString(), room.GetWallsTexture().name);
            }
            // Each object stands on its tile of its room's grid.
            GridObject fridge = InHouse(GridObjectType.Fridge);
            Assert.Equal(new Vector3(5f, 0f, -3f), fridge.transform.position);
            Assert.Same(fridge, RoomHolding(GridObjectType.Fridge).GridController.Grid.GetTileAtPos(new Grid.Position(5, 3)).GridObject);
            Assert.Empty(Errors);
        }

        [Fact]
        public void EnteringTheHouseOpensTheDoorsZoomsIntoRoomsAndOutAgain()
        {
            StartDesigner();
            Animal ziggy = InHouse(GridObjectType.Ziggy).GetComponent<Animal>();

            Tap(OnScreen(GameObject.Find("Doors").transform.position));
            Assert.True(Within(60, () => ziggy.GetComponent<HouseObjectSoundPlayer>().IsPlaying("HiZiggy")));
            EngineHost.RunFrames(30);
            Assert.Equal(HouseDoorsControllerState.Opened, House.DoorsController.CurrentState);

            ZoomInto(RoomPosition.BottomLeftRoom);
            Assert.Equal(RoomPosition.BottomLeftRoom, Room.RoomPosition);
            Assert.Equal(HouseState.Idle, House.CurrentHouseState);
            Assert.Equal(new Vector3(3f, 4.5f, -11.5f), Camera.main.transform.position);

            Assert.True(Driver.Press("RightArrow"));
            EngineHost.RunFrames(40);
            Assert.Equal(RoomPosition.BottomRightRoom, Room.RoomPosition);

            // A dragged object held at the top of the screen takes the house up to the room above.
            FurnitureOnGrid bathtub = InRoom<FurnitureOnGrid>(GridObjectType.Bathtub);
            Drag(OnScreen(bathtub), new Vector2(960f, 1075f), 30);
            EngineHost.RunFrames(30);
            Assert.Equal(RoomPosition.TopRightRoom, Room.RoomPosition);
            Assert.Contains(bathtub, Room.GridObjects);
            Assert.False(bathtub.IsNotPlacedOnGrid());

            Assert.True(Driver.Press("ZoomOutButton"));
            EngineHost.RunFrames(40);
            Assert.Equal(HouseZoomer.ZoomState.ZoomOut, House.HouseZoomer.zoomState);
            Assert.Equal(new Vector3(8f, 5f, -18f), Camera.main.transform.position);
            Assert.Empty(Errors);
        }

        [Fact]
        public void FurnitureAndAnimalsAreDraggedFromTileToTile()
        {
            StartDesigner();
            OpenDoors();
            ZoomInto(RoomPosition.TopRightRoom);

            FurnitureOnGrid lamp = InRoom<FurnitureOnGrid>(GridObjectType.Lamp);
            DragAndHold(OnScreen(lamp), PlaceOnScreen(lamp, 4, 2));
            Assert.Equal(new Grid.Position(4, 2), lamp.Position);
            Assert.Equal(HouseScene.RoomCorner(RoomPosition.TopRightRoom) + new Vector3(4f, 0f, -2f), lamp.transform.position);
            Assert.Null(Room.GridController.Grid.GetTileAtPos(new Grid.Position(0, 0)).GridObject);

            AnimalOnGrid ziggy = InRoom<AnimalOnGrid>(GridObjectType.Ziggy);
            DragAndHold(OnScreen(ziggy), PlaceOnScreen(ziggy, 5, 5));
            Assert.Equal(new Grid.Position(5, 5), ziggy.Position);
            Assert.Same(ziggy, Room.GridController.Grid.GetTileAtPos(new Grid.Position(5, 5)).GridObject);
            Assert.Equal(HouseState.Idle, House.CurrentHouseState);
            Assert.Empty(Errors);
        }

        [Fact]
        public void ADropOnATakenTileGoesToTheNearestFreeOne()
        {
            StartDesigner();
            OpenDoors();
            ZoomInto(RoomPosition.BottomLeftRoom);

            // The table (two tiles wide) dropped on (4, 3) would cover the fridge's (5, 3). The free
            // places one step away are (3, 3) along the row and (4, 2), (4, 4) along the column:
            // the column wins ties, and the finger in the lower half of its tile picks (4, 4).
            FurnitureOnGrid table = InRoom<FurnitureOnGrid>(GridObjectType.Table);
            FurnitureOnGrid fridge = InRoom<FurnitureOnGrid>(GridObjectType.Fridge);
            DragAndHold(OnScreen(table), PlaceOnScreen(table, 4, 3.25f));
            Grid grid = Room.GridController.Grid;
            Assert.Equal(new Grid.Position(5, 3), fridge.Position);
            Assert.Equal(new Grid.Position(4, 4), table.Position);
            Assert.Same(table, grid.GetTileAtPos(table.Position).GridObject);
            Assert.Same(table, grid.GetTileAtPos(table.Position + new Grid.Position(1, 0)).GridObject);
            Assert.Same(fridge, grid.GetTileAtPos(new Grid.Position(5, 3)).GridObject);
        }

        [Fact]
        public void SmallObjectsAreDroppedOnTheFloorAndGivenToAnimals()
        {
            StartDesigner();
            OpenDoors();
            ZoomInto(RoomPosition.TopRightRoom);

            SmallObject apple = Room.SmallObjects.First(s => s.SmallObjectType == SmallObjectType.Apple);
            Vector3 before = apple.transform.position;
            DragAndHold(OnScreen(apple.transform.position), TileOnScreen(4, 1));
            Assert.True(Vector3.Distance(before, apple.transform.position) > 1f);
            Assert.InRange(apple.transform.position.y, 5.05f, 5.2f);
            Assert.Contains(apple, Room.SmallObjects);

            // Dropped on Ziggy, the apple goes to its mouth and is eaten.
            AnimalOnGrid ziggy = InRoom<AnimalOnGrid>(GridObjectType.Ziggy);
            DragAndHold(OnScreen(apple.transform.position), OnScreen(ziggy.GetAnimal().MouthPoint.position));
            Assert.True(apple == null);
            Assert.DoesNotContain(Room.SmallObjects, s => s == null || s.SmallObjectType == SmallObjectType.Apple);
            Assert.Empty(Errors);
        }

        [Fact]
        public void ASmallObjectWithItsPivotAtItsBottomLandsOnTheFloor()
        {
            StartDesigner();
            OpenDoors();
            ZoomInto(RoomPosition.TopRightRoom);

            // The collider it rests with sits above its pivot, as a model's with the pivot at its bottom.
            SmallObject apple = Room.SmallObjects.First(s => s.SmallObjectType == SmallObjectType.Apple);
            apple.transform.Find("Collision").localPosition = new Vector3(0f, 0.1f, 0f);
            DragAndHold(OnScreen(apple.transform.position), TileOnScreen(4, 1));
            Assert.Equal(5f, apple.transform.position.y, 3);
            Assert.Empty(Errors);
        }

        [Fact]
        public void ASmallObjectWithAMeshFilterBeyondItsRenderersJoinsItsRoomsAtlas()
        {
            StartScene("DesignerModeScreen", true);
            // After the first combine of the rooms' small objects (0.5 s), the apple's model gets a
            // part with a mesh filter and no renderer of its own; one joins the top left room.
            EngineHost.RunFrames(20);
            SceneKit.Object("Leaf", HousePrefabs.Get("SmallObjects/" + SmallObjectType.Apple).transform, Vector3.zero, typeof(MeshFilter));
            OpenDoors();
            GUI.PressButton("Go To Room");
            GUI.PressButton("Top left");
            EngineHost.RunFrames(45);
            GUI.PressButton("Consumables");
            Assert.True(GUI.PressButton("Apple"));

            SmallObject apple = Room.SmallObjects.Single(s => s.SmallObjectType == SmallObjectType.Apple);
            Assert.Equal(RoomPosition.TopLeftRoom, Room.RoomPosition);
            Assert.Equal("AR/SimpleUnilt", apple.GetComponentInChildren<MeshRenderer>().sharedMaterial.shader.name);
            Assert.Empty(Errors);
        }

        [Fact]
        public void ASmallObjectHeldByAnAnimalIsSavedWithItAndHeldAgainOnLoad()
        {
            StartDesigner();
            OpenDoors();
            ZoomInto(RoomPosition.BottomRightRoom);

            // A book is not eaten: it goes to the hand nearest to where it is dropped.
            AnimalOnGrid meiMei = InRoom<AnimalOnGrid>(GridObjectType.MeiMeiJr);
            SmallObject book = Room.SmallObjects.First(s => s.SmallObjectType == SmallObjectType.Book);
            Transform rightHand = meiMei.transform.Find("Dragger/Model/Skin/RightHand");
            DragAndHold(OnScreen(book.transform.position), OnScreen(rightHand.position));
            Assert.Same(rightHand, book.transform.parent);
            Assert.True(book.Holded);
            EngineHost.ApplicationQuit();

            RoomData saved = SavedHouse().RoomDataList.First(r => r.RoomPosition == RoomPosition.BottomRightRoom);
            Assert.Empty(saved.SmallObjectDataList);
            SmallObjectData held = saved.GridObjectDataList.First(g => g.GridObjectType == GridObjectType.MeiMeiJr).SmallObjectDataList.Single();
            Assert.Equal(SmallObjectType.Book, held.SmallObjectType);
            Assert.Equal((int)SmallObjectHolder.HolderIdEnum.Animal, held.HolderId);
            Assert.Equal(1, held.TransformParentId);

            Restart("DesignerModeScreen");
            RoomController room = House.GetRoomByPosition(RoomPosition.BottomRightRoom);
            GridObject loaded = room.GridObjects.First(g => g.GridObjectType == GridObjectType.MeiMeiJr);
            SmallObject loadedBook = loaded.GetHoldSmallObjects().Single();
            Assert.Equal("RightHand", loadedBook.transform.parent.name);
            Assert.Contains(loadedBook, room.SmallObjects);
            Assert.Empty(Errors);
        }

        [Fact]
        public void TappedFurnitureToggles()
        {
            StartDesigner();
            OpenDoors();
            ZoomInto(RoomPosition.TopRightRoom);

            ToggableLamp lamp = InRoom<FurnitureOnGrid>(GridObjectType.Lamp).GetComponent<ToggableLamp>();
            Tap(OnScreen(lamp.GetComponent<GridObject>()));
            Assert.True(lamp.Opened);
            Tap(OnScreen(lamp.GetComponent<GridObject>()));
            Assert.False(lamp.Opened);

            // The television steps through its four states, on and off in turn.
            ToggableTelevision tv = InRoom<FurnitureOnGrid>(GridObjectType.Television).GetComponent<ToggableTelevision>();
            List<string> states = new List<string>();
            for (int i = 0; i < 4; i++)
            {
                Tap(OnScreen(tv.GetComponent<GridObject>()));
                states.Add(tv.CurrentState + (tv.IsOn ? " on" : " off"));
            }
            Assert.Equal(new[] { "FrontTwo on", "BackOne on", "BackTwo off", "FrontOne off" }, states);
            Assert.Equal(new Grid.Position(1, 0), tv.GetComponent<GridObject>().Position);
            Assert.Empty(Errors);
        }

        [Fact]
        public void ObjectsDroppedOnTheTrashBinAreDeletedAndNoLongerSaved()
        {
            StartDesigner();
            OpenDoors();
            ZoomInto(RoomPosition.TopRightRoom);

            AnimalOnGrid ziggy = InRoom<AnimalOnGrid>(GridObjectType.Ziggy);
            AnimalLookLogic look = ziggy.GetAnimal().AnimalObjectToFollowLogic;
            SmallObject apple = Room.SmallObjects.First(s => s.SmallObjectType == SmallObjectType.Apple);
            Drag(OnScreen(ziggy), new Vector2(1800f, 120f));
            EngineHost.RunFrames(30);
            Drag(OnScreen(apple.transform.position), new Vector2(1800f, 120f));
            EngineHost.RunFrames(30);

            Assert.True(ziggy == null);
            // The deleted animal's head no longer follows dragged objects.
            Assert.DoesNotContain(House.HouseDraggedObjectTracker.OnStartDragSO.GetInvocationList(), h => h.Target == look);
            Assert.True(apple == null);
            Assert.Equal(new[] { GridObjectType.Lamp, GridObjectType.Television }, Room.GridObjects.Select(g => g.GridObjectType).OrderBy(t => t));
            Assert.Empty(Room.SmallObjects);
            Assert.Null(Room.GridController.Grid.GetTileAtPos(new Grid.Position(1, 4)).GridObject);
            Assert.False(GameObject.Find("TrashButton") != null);

            EngineHost.ApplicationQuit();
            RoomData saved = SavedHouse().RoomDataList.First(r => r.RoomPosition == RoomPosition.TopRightRoom);
            Assert.Equal(2, saved.GridObjectDataList.Count);
            Assert.Empty(saved.SmallObjectDataList);
            Assert.Empty(Errors);
        }

        [Fact]
        public void AStereoMovedToAnotherRoomAndThrownAwayLeavesTheHouseMusicToTheStereoPlayingThere()
        {
            // House 0 laid out with a stereo in the bottom right room (2, 0) and one in the top right room (5, 0).
            Func<string, int, int, string> room = (position, window, x) => "{\"RoomPosition\":\"" + position
                + "\",\"GridObjectDataList\":[{\"GridObjectType\":\"StereoSystem\",\"Position\":{\"X\":" + x + ",\"Y\":0}}],\"SmallObjectDataList\":[],"
                + "\"WindowDataList\":[{\"ID\":" + window + ",\"WindowState\":\"Closed\",\"CurtainState\":\"Opened\"}],"
                + "\"FloorData\":{\"FloorId\":\"LivingRoomFloor\"},\"WallData\":{\"WallId\":\"LivingRoomWall\"}}";
            Directory.CreateDirectory(HouseFolder);
            File.WriteAllText(Path.Combine(HouseFolder, "content.json"),
                "{\"HouseSkinID\":0,\"RoomDataList\":[" + room("BottomRightRoom", 2, 2) + "," + room("TopRightRoom", 3, 5) + "]}");
            StartDesigner();
            OpenDoors();
            ZoomInto(RoomPosition.BottomRightRoom);

            // Held at the top of the screen, the bottom right room's stereo goes up to the top right room.
            GridObject moved = InRoom<GridObject>(GridObjectType.StereoSystem);
            Drag(OnScreen(moved), new Vector2(960f, 1075f), 30);
            EngineHost.RunFrames(30);
            Assert.Equal(RoomPosition.TopRightRoom, Room.RoomPosition);
            Assert.Contains(moved, Room.GridObjects);

            // The other stereo plays, which mutes the house music, and the moved one is thrown away.
            StereoSystem playing = Room.GridObjects.Single(g => g.GridObjectType == GridObjectType.StereoSystem && g != moved).GetComponent<StereoSystem>();
            Tap(OnScreen(playing.GetComponent<GridObject>()));
            Drag(OnScreen(moved), new Vector2(1800f, 120f));
            EngineHost.RunFrames(30);
            Assert.True(moved == null);
            Assert.True(playing.IsStereoSystemOn);
            string music = PersistentSoundManager.Instance.CurrentMusic;
            Assert.Equal(0f, PersistentSoundManager.Instance.GetComponentsInChildren<AudioSource>().Single(a => a.isPlaying && a.clip.name.EndsWith(music)).volume);
            Assert.Empty(Errors);
        }

        [Fact]
        public void BackSavesTheHouseAndReturnsToTheHouseSelection()
        {
            StartDesigner();
            OpenDoors();
            ZoomInto(RoomPosition.BottomLeftRoom);
            FurnitureOnGrid table = InRoom<FurnitureOnGrid>(GridObjectType.Table);
            DragAndHold(OnScreen(table), PlaceOnScreen(table, 1, 4));
            Assert.True(Driver.Press("ZoomOutButton"));
            EngineHost.RunFrames(40);
            string house = DescribeHouse();

            // The doors close, then the house selection loads.
            Assert.True(Driver.Press("BackButton"));
            EngineHost.RunFrames(60);

            Assert.Equal("HouseSelectionScreen", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(0, SaverManager.Instance.GetLastCreatedID());
            HouseData saved = SavedHouse();
            RoomData bottomLeft = saved.RoomDataList.First(r => r.RoomPosition == RoomPosition.BottomLeftRoom);
            Assert.Contains(bottomLeft.GridObjectDataList, g => g.GridObjectType == GridObjectType.Table && g.Position == new Grid.Position(1, 4));
            Assert.Equal(4, saved.RoomDataList.Count);
            Texture2D picture = DataStorage.LoadTexture(Path.Combine(HouseFolder, "picture.png"));
            Assert.NotNull(picture);
            Assert.True(picture.width > 100 && picture.height > 100);
            Assert.Empty(Errors);

            // The saved content loads back the same house.
            Restart("DesignerModeScreen");
            Assert.Equal(house, DescribeHouse());
        }

        [Fact]
        public void APauseThenAQuitSaveOnePictureCutToTheThumbnailsRatio()
        {
            StartDesigner();
            // The pause's picture waits for the end of a frame; the quit's is taken at once.
            EngineHost.ApplicationPause(true);
            EngineHost.ApplicationQuit();
            EngineHost.RunFrames(2);

            // The 1920x1080 screen cut to 583:247 around its centre (1920x813), saved at a fifth.
            Texture2D picture = DataStorage.LoadTexture(Path.Combine(HouseFolder, "picture.png"));
            Assert.Equal(384, picture.width);
            Assert.Equal(162, picture.height);
            Assert.Empty(Errors);
        }

        [Fact]
        public void AFloorTextureOutsideTheInventoryIsSavedAsAnARTextureAndLoadsBack()
        {
            StartDesigner();
            OpenDoors();
            ZoomInto(RoomPosition.BottomLeftRoom);
            Texture2D scanned = new Texture2D(8, 8);
            scanned.SetPixel(1, 1, Color.red);
            scanned.Apply();
            Room.SetFloorTexture(scanned);
            EngineHost.ApplicationQuit();

            FloorData floor = SavedHouse().RoomDataList.First(r => r.RoomPosition == RoomPosition.BottomLeftRoom).FloorData;
            Assert.False(string.IsNullOrEmpty(floor.ARFloorId));
            Assert.True(File.Exists(Path.Combine(HouseFolder, "arTextures", floor.ARFloorId + ".jpg")));

            Restart("DesignerModeScreen");
            RoomController room = House.GetRoomByPosition(RoomPosition.BottomLeftRoom);
            Assert.Equal(8, room.GetFloorTexture().width);
            Assert.Equal(floor.ARFloorId, room.GetComponent<SavableFloor>().Data.ARFloorId);
        }

        [Fact]
        public void ABrokenSaveIsLoggedAndLeavesTheHouseEmpty()
        {
            Directory.CreateDirectory(HouseFolder);
            File.WriteAllText(Path.Combine(HouseFolder, "content.json"), "{ \"HouseSkinID\": 0, \"RoomDataList\": [ { \"RoomPosition\": ");
            StartDesigner();

            Assert.Contains(Errors, e => e.StartsWith("Failed loading saved house state", StringComparison.Ordinal));
            Assert.DoesNotContain("(", DescribeHouse());
            Assert.Equal(HouseState.ZoomOut, House.CurrentHouseState);
        }
    }
}
