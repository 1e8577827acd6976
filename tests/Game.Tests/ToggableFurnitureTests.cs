using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Furniture toggled by a tap (job 10), in a saved house laid out with them: bottom left (kitchen)
    /// Table (2, 0), Fridge (5, 3), Sink (0, 0), Drawer (3, 3), a Cup and a Juice; top left NightStand (0, 0),
    /// GrandfatherClock (5, 0), Fan (5, 5), Heater (2, 0); bottom right Bathtub (4, 0), MeiMeiJr (0, 3);
    /// top right Lamp (0, 0), Television (1, 3) with Ziggy (1, 2) behind it, two StereoSystems (4, 0),
    /// (5, 0) and Richy (3, 5).
    /// </summary>
    public class ToggableFurnitureTests : HouseSceneTest
    {
        private static string Objects(string list)
        {
            // Each entry is "Type X Y", and entries are separated by commas with spaces trimmed.
            // An entry with fewer than three parts throws. Values go into the JSON unescaped.
            return string.Join(",", list.Split(',').Select(o => o.Trim().Split(' ')).Select(o =>
                "{\"GridObjectType\":\"" + o[0] + "\",\"Position\":{\"X\":" + o[1] + ",\"Y\":" + o[2] + "}}"));
        }

        private static string RoomJson(string position, int window, string floor, string objects, string smallObjects = null)
        {
            // Null gives an empty small-object list. Every small object sits at y 0.1 with parent
            // and holder ids of -1.
            string small = smallObjects == null ? "" : string.Join(",", smallObjects.Split(',').Select(o => o.Trim().Split(' ')).Select(o =>
                "{\"SmallObjectType\":\"" + o[0] + "\",\"LocalPosition\":{\"x\":" + o[1] + ",\"y\":0.1,\"z\":" + o[2] + "},\"_transformParentId\":-1,\"_holderId\":-1}"));
            // The floor and wall ids are the floor name plus a suffix, e.g. "Kitchen" gives
            // "KitchenFloor" and "KitchenWall". Each room has one closed window with open
            // curtains.
            return "{\"RoomPosition\":\"" + position + "\",\"GridObjectDataList\":[" + Objects(objects) + "],\"SmallObjectDataList\":[" + small
                + "],\"WindowDataList\":[{\"ID\":" + window + ",\"WindowState\":\"Closed\",\"CurtainState\":\"Opened\"}],\"FloorData\":{\"FloorId\":\""
                + floor + "Floor\"},\"WallData\":{\"WallId\":\"" + floor + "Wall\"}}";
        }

        /// <summary>Lays out house 0 and starts the designer on it, as a full-version player.</summary>
        private void StartInLaidOutHouse()
        {
            // The folder has to exist before content.json is written into it.
            Directory.CreateDirectory(HouseFolder);
            File.WriteAllText(Path.Combine(HouseFolder, "content.json"), "{\"HouseSkinID\":0,\"RoomDataList\":["
                + RoomJson("BottomLeftRoom", 0, "Kitchen", "Table 2 0, Fridge 5 3, Sink 0 0, Drawer 3 3", "Cup 1.5 -2.5, Juice 3.5 -4.5") + ","
                + RoomJson("TopLeftRoom", 1, "BedRoom", "NightStand 0 0, GrandfatherClock 5 0, Fan 5 5, Heater 2 0") + ","
                + RoomJson("BottomRightRoom", 2, "BathRoom", "Bathtub 4 0, MeiMeiJr 0 3") + ","
                + RoomJson("TopRightRoom", 3, "LivingRoom", "Lamp 0 0, Television 1 3, Ziggy 1 2, StereoSystem 4 0, StereoSystem 5 0, Richy 3 5") + "]}");
            // lastID 0 is the id of the house written above.
            File.WriteAllText(Path.Combine(SavedHousesPath, "lastID.json"), "{\"lastID\":0}");
            StartScene("DesignerModeScreen");
            Blackboard.Instance.currentGameVersion = GameVersion.FullVersion;
            OpenDoors();
        }

        private static void TapOn(GridObject gridObject)
        {
            Tap(OnScreen(gridObject));
        }

        private static T Toggle<T>(GridObjectType type) where T : Component
        {
            // This is the furniture of that type in the current room. The component is null if
            // that furniture lacks it.
            return InRoom<FurnitureOnGrid>(type).GetComponent<T>();
        }

        private static bool Playing(AnimalOnGrid animal, string state)
        {
            // The Animator sits on the skin mesh, not on the animal's root.
            return animal.transform.Find("Dragger/Model/Skin/Mesh").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
        }

        [Fact]
        public void DoorsLightsFanHeaterClockAndDrawersToggleOnATapAndTheirStateIsSaved()
        {
            StartInLaidOutHouse();
            ZoomInto(RoomPosition.BottomLeftRoom);

            // The fridge door opens and its shelf takes objects only while it is open.
            ToggableOpenClose fridge = Toggle<ToggableOpenClose>(GridObjectType.Fridge);
            Shelve fridgeShelf = fridge.GetComponentInChildren<Shelve>();
            Assert.False(fridgeShelf.Activated);
            TapOn(fridge.GetComponent<GridObject>());
            Assert.True(fridge.Opened);
            Assert.True(fridgeShelf.Activated);
            // The door's Open clip is enabled, not only the flag set.
            Assert.True(fridge.transform.Find("Dragger/Model/Skin/Door").GetComponent<Animation>()["Open"].enabled);

            // The drawer steps closed, top open, bottom open, closed, top open; only the open drawer's shelf is in use.
            ToggableDrawer drawer = Toggle<ToggableDrawer>(GridObjectType.Drawer);
            Shelve[] drawers = drawer.GetComponentsInChildren<Shelve>();
            List<string> steps = new List<string>();
            // Four taps run through all three states and wrap once.
            for (int i = 0; i < 4; i++)
            {
                TapOn(drawer.GetComponent<GridObject>());
                // Each step records the state and which of the two shelves is active.
                steps.Add(drawer.CurrentState + " " + drawers[0].Activated + " " + drawers[1].Activated);
            }
            Assert.Equal(new[] { "FirstOpen True False", "SecondOpen False True", "Closed False False", "FirstOpen True False" }, steps);

            Assert.True(Example.Driver.Press("TopArrow"));
            // 40 frames give the camera time to reach the room above.
            EngineHost.RunFrames(40);
            Assert.Equal(RoomPosition.TopLeftRoom, Room.RoomPosition);
            ToggableNightStand nightStand = Toggle<ToggableNightStand>(GridObjectType.NightStand);
            TapOn(nightStand.GetComponent<GridObject>());
            Assert.True(nightStand.Opened);
            Assert.Equal(new Color(1.0f, 0.906f, 0.719f, 1.0f), nightStand.transform.Find("Dragger/Model/Skin/SpotLight").GetComponent<Renderer>().material.GetColor("_TintableColor"));

            // The fan speeds up and swings; the clock goes on an hour, and takes no tap while its hands turn.
            ToggableFan fan = Toggle<ToggableFan>(GridObjectType.Fan);
            Transform blades = fan.transform.Find("Dragger/Model/Skin/Head/Blades");
            TapOn(fan.GetComponent<GridObject>());
            Quaternion before = blades.localRotation;
            // 30 frames let the blades turn before they are compared.
            EngineHost.RunFrames(30);
            Assert.True(fan.Opened);
            Assert.NotEqual(before.eulerAngles, blades.localRotation.eulerAngles);

            ToggableGrandfatherClock clock = Toggle<ToggableGrandfatherClock>(GridObjectType.GrandfatherClock);
            TapOn(clock.GetComponent<GridObject>());
            // This tap comes while the hands turn and is ignored, so the hour is 1 after two taps.
            TapOn(clock.GetComponent<GridObject>());
            Assert.Equal(1, clock.CurrentHour);
            EngineHost.RunFrames(60);
            // 30° is one hour on a twelve-hour face (360 / 12), compared to one decimal.
            Assert.Equal(30f, clock.transform.Find("Dragger/Model/Skin/Face/HourHand").localEulerAngles.z, 1);
            // With the hands at rest after 60 frames, the tap counts.
            TapOn(clock.GetComponent<GridObject>());
            Assert.Equal(2, clock.CurrentHour);

            // The heater glows red over a second, and cannot be switched off before.
            ToggableHeater heater = Toggle<ToggableHeater>(GridObjectType.Heater);
            Renderer radiator = heater.transform.Find("Dragger/Model/Skin/Radiator").GetComponent<Renderer>();
            TapOn(heater.GetComponent<GridObject>());
            // The immediate second tap is ignored, so the heater stays on.
            TapOn(heater.GetComponent<GridObject>());
            Assert.True(heater.Opened);
            EngineHost.RunFrames(40);
            // After 40 frames the green channel reaches 0.35, to three decimals.
            Assert.Equal(0.35f, radiator.material.GetColor("_ObjectColor").g, 3);
            Assert.Empty(Errors);

            // Quitting writes the house to disk.
            EngineHost.ApplicationQuit();
            // The drawer and clock are not flagged Opened, yet the drawer's FirstOpen state comes
            // back below. The expected list is in enum order, matching OrderBy.
            Assert.Equal(new[] { GridObjectType.Fan, GridObjectType.Fridge, GridObjectType.Heater, GridObjectType.NightStand },
                SavedHouse().RoomDataList.SelectMany(r => r.GridObjectDataList).Where(g => g.Opened).Select(g => g.GridObjectType).OrderBy(t => t));

            Restart("DesignerModeScreen");
            GridObject loaded = InHouse(GridObjectType.Fridge);
            Assert.True(loaded.GetComponent<ToggableOpenClose>().Opened);
            // The shelf's activation follows the loaded door state.
            Assert.True(loaded.GetComponentInChildren<Shelve>().Activated);
            drawer = InHouse(GridObjectType.Drawer).GetComponent<ToggableDrawer>();
            Assert.Equal(ToggableDrawer.DrawerState.FirstOpen, drawer.CurrentState);
            Assert.True(drawer.GetComponentsInChildren<Shelve>()[0].Activated);
            Assert.Empty(Errors);
        }

        [Fact]
        public void AnAnimalBehindTheTelevisionWatchesItWhileItsScreenFacesIt()
        {
            StartInLaidOutHouse();
            ZoomInto(RoomPosition.TopRightRoom);
            ToggableTelevision tv = Toggle<ToggableTelevision>(GridObjectType.Television);
            AnimalOnGrid ziggy = InRoom<AnimalOnGrid>(GridObjectType.Ziggy);
            AnimalOnGrid richy = InRoom<AnimalOnGrid>(GridObjectType.Richy);

            // On, facing the player: nobody watches.
            TapOn(tv.GetComponent<GridObject>());
            Assert.True(tv.IsOn);
            Assert.False(Playing(ziggy, "WatchTV"));

            // On, turned to the back: Ziggy, in the rows behind it, watches; Richy, elsewhere, does not.
            TapOn(tv.GetComponent<GridObject>());
            Assert.Equal(ToggableTelevision.TelevisionState.BackOne, tv.CurrentState);
            Assert.True(Playing(ziggy, "WatchTV"));
            Assert.False(Playing(richy, "WatchTV"));
            Assert.True(tv.SoundPlaying);

            // Dragged one tile on, with Ziggy still behind it: he watches again once it is dropped.
            GridObject set = tv.GetComponent<GridObject>();
            // The drag moves the television from tile (1, 3) to (2, 3).
            DragAndHold(OnScreen(set), PlaceOnScreen(set, 2, 3));
            Assert.Equal(new Grid.Position(2, 3), set.Position);
            Assert.True(tv.IsWatchable);
            Assert.True(Playing(ziggy, "WatchTV"));

            // Off: Ziggy goes back to idle.
            TapOn(tv.GetComponent<GridObject>());
            Assert.False(tv.IsOn);
            Assert.True(Playing(ziggy, "Idle"));
            Assert.False(tv.SoundPlaying);

            // On again, facing the player: the state is saved and comes back with the house.
            TapOn(tv.GetComponent<GridObject>());
            // From off, two taps end at FrontTwo, which must survive the restart.
            TapOn(tv.GetComponent<GridObject>());
            EngineHost.ApplicationQuit();
            Restart("DesignerModeScreen");
            tv = InHouse(GridObjectType.Television).GetComponent<ToggableTelevision>();
            Assert.Equal(ToggableTelevision.TelevisionState.FrontTwo, tv.CurrentState);
            Assert.True(tv.IsOn);
            Assert.Empty(Errors);
        }

        [Fact]
        public void OneStereoPlaysPerRoomAndTheRoomsAnimalsDanceToIt()
        {
            StartInLaidOutHouse();
            ZoomInto(RoomPosition.TopRightRoom);
            // Sorting by X puts the stereo at (4, 0) first and the one at (5, 0) second.
            StereoSystem[] stereos = Room.GridObjects.Select(g => g.GetComponent<StereoSystem>()).Where(s => s != null).OrderBy(s => s.GetComponent<GridObject>().Position.X).ToArray();
            AnimalOnGrid[] animals = Room.GridObjects.OfType<AnimalOnGrid>().ToArray();
            // MeiMeiJr stands in the bathroom, outside the room with the music.
            AnimalOnGrid meiMei = RoomHolding(GridObjectType.MeiMeiJr).GridObjects.OfType<AnimalOnGrid>().Single();

            TapOn(stereos[0].GetComponent<GridObject>());
            Assert.True(stereos[0].IsStereoSystemOn);
            Assert.All(animals, a => Assert.True(Playing(a, "Dance")));
            Assert.False(Playing(meiMei, "Dance"));

            // The second stereo switches the first one off; the animals go on dancing.
            TapOn(stereos[1].GetComponent<GridObject>());
            Assert.False(stereos[0].IsStereoSystemOn);
            Assert.False(stereos[0].Opened);
            Assert.True(stereos[1].IsStereoSystemOn);
            Assert.True(Room.MusicController.RoomHasMusic());
            Assert.All(animals, a => Assert.True(Playing(a, "Dance")));
            EngineHost.ApplicationQuit();
            // Saved after the switch, only the second stereo is Opened.
            Assert.Equal(new[] { false, true }, SavedHouse().RoomDataList.SelectMany(r => r.GridObjectDataList)
                .Where(g => g.GridObjectType == GridObjectType.StereoSystem).OrderBy(g => g.Position.X).Select(g => g.Opened));

            // Without music they stop.
            TapOn(stereos[1].GetComponent<GridObject>());
            Assert.False(Room.MusicController.RoomHasMusic());
            Assert.All(animals, a => Assert.True(Playing(a, "Idle")));
            Assert.Empty(Errors);
        }

        [Fact]
        public void TheBathFillsPausesDrainsAndKeepsItsLevel()
        {
            StartInLaidOutHouse();
            ZoomInto(RoomPosition.BottomRightRoom);
            ToggableBath bath = Toggle<ToggableBath>(GridObjectType.Bathtub);
            GridObject tub = bath.GetComponent<GridObject>();

            TapOn(tub);
            // Ten frames are enough for the water and its particles to start.
            EngineHost.RunFrames(10);
            Assert.True(bath.Water.gameObject.activeSelf);
            Assert.True(bath.WaterSource.GetComponentInChildren<ParticleSystem>().isPlaying);
            TapOn(tub);
            // The level is read at the pause and must not move during the next 30 frames.
            float paused = bath.BathLevel;
            EngineHost.RunFrames(30);
            Assert.InRange(paused, 0.4f, 0.9f);
            Assert.Equal(paused, bath.BathLevel);
            // x and z are 1.1 times the level, e.g. level 0.5 gives (0.55, 0.5, 0.55).
            Assert.Equal(new Vector3(paused * 1.1f, paused, paused * 1.1f), bath.Water.localScale);

            // The level is saved, not the running tap, and comes back with the house.
            EngineHost.ApplicationQuit();
            Assert.Equal(paused, SavedHouse().RoomDataList.SelectMany(r => r.GridObjectDataList).Single(g => g.GridObjectType == GridObjectType.Bathtub).BathLevel);
            Restart("DesignerModeScreen");
            OpenDoors();
            ZoomInto(RoomPosition.BottomRightRoom);
            bath = Toggle<ToggableBath>(GridObjectType.Bathtub);
            // After loading, the level is compared to three decimals.
            Assert.Equal(paused, bath.BathLevel, 3);
            Assert.False(bath.IsEmpty);

            // Filled up, a tap drains it, also after the full bath was saved and loaded back.
            TapOn(bath.GetComponent<GridObject>());
            EngineHost.RunFrames(60);
            Assert.Equal(1f, bath.BathLevel);
            EngineHost.ApplicationQuit();
            Restart("DesignerModeScreen");
            OpenDoors();
            ZoomInto(RoomPosition.BottomRightRoom);
            bath = Toggle<ToggableBath>(GridObjectType.Bathtub);
            Assert.Equal(1f, bath.BathLevel);
            // A tap on a full bath drains it. Empty reads 0.32, not 0, and the water is hidden.
            TapOn(bath.GetComponent<GridObject>());
            EngineHost.RunFrames(60);
            Assert.True(bath.IsEmpty);
            Assert.Equal(0.32f, bath.BathLevel);
            Assert.False(bath.Water.gameObject.activeSelf);
            Assert.Empty(Errors);
        }

        [Fact]
        public void TheWaterTapFillsTheCupUnderIt()
        {
            StartInLaidOutHouse();
            ZoomInto(RoomPosition.BottomLeftRoom);
            ToggableWaterTap tap = Toggle<ToggableWaterTap>(GridObjectType.Sink);
            DrinkableSmallObject cup = (DrinkableSmallObject)Room.SmallObjects.Single(s => s.SmallObjectType == SmallObjectType.Cup);
            Transform anchor = tap.GetComponentInChildren<ShelveAnchor>().transform;

            // Dropping the cup on the anchor parents it there.
            DragAndHold(OnScreen(cup.transform.position), OnScreen(anchor.position));
            Assert.Same(anchor, cup.transform.parent);
            Assert.Equal(LiquidContainer.ContainerState.Empty, cup.LiquidContainer._ContainerState);

            TapOn(tap.GetComponent<GridObject>());
            Assert.True(tap.Opened);
            Assert.Equal(LiquidContainer.ContainerState.Fill, cup.LiquidContainer._ContainerState);
            Assert.Equal(LiquidType.Water, cup.LiquidContainer.CurrentLiquid);
            TapOn(tap.GetComponent<GridObject>());
            Assert.False(tap.Opened);

            // A juice under the tap is left as it is when the tap is turned on (the cup is taken by
            // its top, above the shelf's drop zone).
            DragAndHold(OnScreen(cup.transform.position + new Vector3(0f, 0.2f, 0f)), TileOnScreen(1, 4));
            SmallObject juice = Room.SmallObjects.Single(s => s.SmallObjectType == SmallObjectType.Juice);
            DragAndHold(OnScreen(juice.transform.position), OnScreen(anchor.position));
            Assert.Same(anchor, juice.transform.parent);
            TapOn(tap.GetComponent<GridObject>());
            Assert.True(tap.Opened);
            Assert.Empty(Errors);
        }
    }
}
