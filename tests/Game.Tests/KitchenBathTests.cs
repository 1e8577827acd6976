/*
 * Drives DesignerModeScreen through kitchen, laundry, bathroom and bedroom furniture, with every
 * test starting from a modified copy of default house 5 that StartHouse writes into the house
 * folder before the scene starts. The Add overloads place grid objects and small objects in that
 * house data, and Small, Part, PutOn, EffectAt and SmokeOn find objects and read their state in
 * the loaded scene. Tests tap and drag on screen coordinates, wait on conditions with Within, and
 * several quit the application and then read the saved house back to check what persisted. Each
 * test ends by asserting that Errors is empty.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Kitchen, laundry and bathroom furniture in DesignerModeScreen. House 0 is default house 5
    /// laid out with them: the kitchen (bottom left, its fridge taken out) gets a Dishwasher (0, 0),
    /// a CoffeeMachine (1, 0), a Stove (4, 0) and an Oven (5, 0), a dirty Plate, a Cup, a FryingPan
    /// and Bread on its floor; the bathroom (bottom right, MeiMeiJr at (0, 3)) a Shower (0, 0), a Toilet (2, 0), a
    /// WashingMachine (3, 0), a TowelRack (5, 3) and a Towel; the bedroom (top left, ZiggyJr at
    /// (0, 5)) a RockingChair (5, 4).
    /// </summary>
    public class KitchenBathTests : HouseSceneTest
    {
        /// <summary>
        /// Builds the house data, writes it to content.json in HouseFolder, and only then starts
        /// the scene, so the scene opens on this layout rather than on whatever was stored before.
        /// </summary>
        private void StartHouse()
        {
            HouseData house = (HouseData)DataStorage.LoadObjectFromString(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "defaultHouses", "house_5.json")), typeof(HouseData));
            RoomData kitchen = house.RoomDataList.First(r => r.RoomPosition == RoomPosition.BottomLeftRoom);
            // Every fridge entry is removed from the kitchen before the appliances are added, and
            // RemoveAll simply does nothing if the file has none.
            kitchen.GridObjectDataList.RemoveAll(g => g.GridObjectType == GridObjectType.Fridge);
            Add(kitchen, GridObjectType.Dishwasher, 0, 0);
            Add(kitchen, GridObjectType.CoffeeMachine, 1, 0);
            Add(kitchen, GridObjectType.Stove, 4, 0);
            Add(kitchen, GridObjectType.Oven, 5, 0);
            // The plate is built as PlateData rather than through Add, because it needs a colour
            // and IsDirty set to true; the dishwasher test relies on it starting dirty.
            kitchen.SmallObjectDataList.Add(new PlateData { SmallObjectType = SmallObjectType.Plate, LocalPosition = new Vector3(0.5f, 0.1f, -3.5f), CurrentColor = PlateColor.Red, IsDirty = true });
            Add(kitchen, SmallObjectType.Cup, new Vector3(2.5f, 0.1f, -4.5f));
            Add(kitchen, SmallObjectType.FryingPan, new Vector3(4.5f, 0.1f, -2.5f));
            Add(kitchen, SmallObjectType.Bread, new Vector3(3.5f, 0.1f, -4.5f));
            RoomData bathroom = house.RoomDataList.First(r => r.RoomPosition == RoomPosition.BottomRightRoom);
            Add(bathroom, GridObjectType.Shower, 0, 0);
            Add(bathroom, GridObjectType.Toilet, 2, 0);
            Add(bathroom, GridObjectType.WashingMachine, 3, 0);
            Add(bathroom, GridObjectType.TowelRack, 5, 3);
            Add(bathroom, SmallObjectType.Towel, new Vector3(13.5f, 0.1f, -3.5f));
            Add(house.RoomDataList.First(r => r.RoomPosition == RoomPosition.TopLeftRoom), GridObjectType.RockingChair, 5, 4);
            DataStorage.StoreObjectToFile(house, Path.Combine(HouseFolder, "content.json"));

            // The full game version is set after the scene starts, and the doors are opened before
            // any test zooms into a room.
            StartScene("DesignerModeScreen");
            Blackboard.Instance.currentGameVersion = GameVersion.FullVersion;
            OpenDoors();
        }

        /// <summary>
        /// Appends a grid object that has only its type and tile set, so every other field keeps
        /// its default value.
        /// </summary>
        private static void Add(RoomData room, GridObjectType type, int x, int y)
        {
            room.GridObjectDataList.Add(new GridObjectData { GridObjectType = type, Position = new Grid.Position(x, y) });
        }

        private static void Add(RoomData room, SmallObjectType type, Vector3 position)
        {
            // Small objects are placed by a local position in the room, not by a tile.
            room.SmallObjectDataList.Add(new SmallObjectData { SmallObjectType = type, LocalPosition = position });
        }

        /// <summary>
        /// Returns component T of the first small object of that type in Room. First throws if
        /// there is no such object, and GetComponent returns null if the object lacks T.
        /// </summary>
        private static T Small<T>(SmallObjectType type) where T : Component
        {
            return Room.SmallObjects.First(s => s.SmallObjectType == type).GetComponent<T>();
        }

        /// <summary>
        /// Looks up a child under the grid object's Dragger/Model/Skin; Transform.Find returns null
        /// when the path does not exist.
        /// </summary>
        private static Transform Part(GridObjectType type, string path)
        {
            return InRoom<GridObject>(type).transform.Find("Dragger/Model/Skin/" + path);
        }

        /// <summary>A small object dragged from where it lies onto a furniture's shelf.</summary>
        private static void PutOn(Component smallObject, GridObjectType furniture, string shelvePath)
        {
            // For example, with shelvePath "Machine/Shelve" the drag ends over
            // Dragger/Model/Skin/Machine/Shelve/DropZone; both ends of the drag are projected to
            // screen coordinates.
            DragAndHold(OnScreen(smallObject.transform.position), OnScreen(Part(furniture, shelvePath + "/DropZone").position));
        }

        /// <summary>Whether an effect plays at the point (a stopped one goes back to the effects' pool).</summary>
        private static bool EffectAt(Transform point)
        {
            // Searches every particle system under the point, so an effect counts as present only
            // while one of them is playing.
            return point.GetComponentsInChildren<ParticleSystem>().Any(p => p.isPlaying);
        }

        private static bool SmokeOn(Component smallObject)
        {
            // Smoke is detected only by an SOSmoke component on the object, not by its particles.
            return smallObject.GetComponent<SOSmoke>() != null;
        }

        [Fact]
        public void TheCoffeeMachineFillsACupAndTheDishwasherCleansItWithTheDirtyPlate()
        {
            StartHouse();
            ZoomInto(RoomPosition.BottomLeftRoom);
            DrinkableSmallObject cup = Small<DrinkableSmallObject>(SmallObjectType.Cup);
            Plate plate = Small<Plate>(SmallObjectType.Plate);
            Assert.True(plate.IsDirty);

            PutOn(cup, GridObjectType.CoffeeMachine, "Machine/Shelve");
            // After the drag, the cup's parent is the shelf's Anchor0, which shows it snapped to a
            // slot and did not merely land near the machine.
            Assert.Equal(Part(GridObjectType.CoffeeMachine, "Machine/Shelve/Anchor0"), cup.transform.parent);
            // Within is given a limit of 60 to wait for the fill to finish before the liquid type
            // and the machine's sound are checked.
            Assert.True(Within(60, () => cup.LiquidContainer._ContainerState == LiquidContainer.ContainerState.Fill));
            Assert.Equal(LiquidType.Coffee, cup.LiquidContainer.CurrentLiquid);
            Assert.True(InRoom<GridObject>(GridObjectType.CoffeeMachine).GetComponent<HouseObjectSoundPlayer>().IsPlaying("SO_F@CoffeeMachine"));
            // Thirty more frames run before the smoke on the filled cup is checked.
            EngineHost.RunFrames(30);
            Assert.True(SmokeOn(cup));

            ToggableFurniture dishwasher = InRoom<GridObject>(GridObjectType.Dishwasher).GetComponent<ToggableFurniture>();
            // The first tap opens the dishwasher, which has to happen first: the shelf test shows
            // that a closed dishwasher takes nothing.
            Tap(OnScreen(dishwasher.GetComponent<GridObject>()));
            Assert.True(dishwasher.Opened);
            PutOn(plate, GridObjectType.Dishwasher, "Washer/Shelve");
            PutOn(cup, GridObjectType.Dishwasher, "Washer/Shelve");
            // Both dishes must be held before the door closes, because the wash acts on whatever
            // is inside.
            Assert.Equal(2, InRoom<GridObject>(GridObjectType.Dishwasher).GetHoldSmallObjects().Count);

            // Closed on dishes, it washes for three seconds, locked, and opens again on clean ones.
            Tap(OnScreen(dishwasher.GetComponent<GridObject>()));
            Assert.False(dishwasher.Opened);
            Assert.True(dishwasher.GetComponent<HouseObjectSoundPlayer>().IsPlaying("SO_F@DishwasherRunning"));
            // A tap while the wash runs leaves the door shut, and the plate is still dirty at this
            // point.
            Tap(OnScreen(dishwasher.GetComponent<GridObject>()));
            Assert.False(dishwasher.Opened);
            Assert.True(plate.IsDirty);

            // The door reopens on its own within the limit of 100. By then the plate is clean, the
            // cup's coffee is gone and the plate smokes.
            Assert.True(Within(100, () => dishwasher.Opened));
            Assert.False(plate.IsDirty);
            Assert.Equal(LiquidContainer.ContainerState.Empty, cup.LiquidContainer._ContainerState);
            Assert.True(SmokeOn(plate));
            // Quitting saves the house, and SavedHouse reads that file back.
            EngineHost.ApplicationQuit();

            GridObjectData saved = SavedHouse().RoomDataList.First(r => r.RoomPosition == RoomPosition.BottomLeftRoom)
                .GridObjectDataList.First(g => g.GridObjectType == GridObjectType.Dishwasher);
            Assert.True(saved.Opened);
            // Sorting the saved types makes the check ignore the order in which the holder stored
            // the dishes.
            Assert.Equal(new[] { SmallObjectType.Cup, SmallObjectType.Plate }, saved.SmallObjectDataList.Select(s => s.SmallObjectType).OrderBy(t => t));
            // Both dishes are recorded on the Shelve1 holder id, which is stored as an int.
            Assert.All(saved.SmallObjectDataList, s => Assert.Equal((int)SmallObjectHolder.HolderIdEnum.Shelve1, s.HolderId));
            Assert.False(saved.SmallObjectDataList.OfType<PlateData>().Single().IsDirty);
            Assert.Empty(Errors);
        }

        [Fact]
        public void FoodCooksInTheClosedOvenAndAPanOnTheStoveLightsItsBurner()
        {
            StartHouse();
            ZoomInto(RoomPosition.BottomLeftRoom);
            ToggableFurniture oven = InRoom<GridObject>(GridObjectType.Oven).GetComponent<ToggableFurniture>();
            HouseObjectSoundPlayer ovenSound = oven.GetComponent<HouseObjectSoundPlayer>();
            ParticleSystem ovenFire = Part(GridObjectType.Oven, "Oven/OvenFire").GetComponent<ParticleSystem>();
            SmallObject bread = Small<SmallObject>(SmallObjectType.Bread);

            // The tap opens the oven so that the bread can go onto its shelf.
            Tap(OnScreen(oven.GetComponent<GridObject>()));
            PutOn(bread, GridObjectType.Oven, "Oven/Shelve");
            Assert.Same(bread, InRoom<GridObject>(GridObjectType.Oven).GetHoldSmallObjects().Single());
            // The second tap closes the oven with the bread inside, which starts the cooking.
            Tap(OnScreen(oven.GetComponent<GridObject>()));
            Assert.False(oven.Opened);

            // The door's Close clip ends, then the food cooks for three seconds with the door locked.
            Assert.True(Within(40, () => ovenFire.isPlaying));
            // A tap while the food cooks does not open the door.
            Tap(OnScreen(oven.GetComponent<GridObject>()));
            Assert.False(oven.Opened);
            Assert.True(Within(100, () => oven.Opened));
            // When the door reopens, the ready sound plays, the fire has stopped and the bread
            // smokes.
            Assert.True(ovenSound.IsPlaying("SO_F@OvenReady"));
            Assert.False(ovenFire.isPlaying);
            Assert.True(SmokeOn(bread));

            // A pan on the right-hand burner (anchor 2) lights burner 1 and sizzles; taken off, the fire goes out.
            SmallObject pan = Small<SmallObject>(SmallObjectType.FryingPan);
            Transform burner = Part(GridObjectType.Stove, "Burners/Fire1");
            HouseObjectSoundPlayer stoveSound = InRoom<GridObject>(GridObjectType.Stove).GetComponent<HouseObjectSoundPlayer>();
            // The drop point is the DropZone moved 0.3 along x, and the assertions below show that
            // the pan lands on Anchor1 and lights Fire1.
            DragAndHold(OnScreen(pan.transform.position), OnScreen(Part(GridObjectType.Stove, "Burners/Shelve/DropZone").position + new Vector3(0.3f, 0f, 0f)));
            Assert.Equal(Part(GridObjectType.Stove, "Burners/Shelve/Anchor1"), pan.transform.parent);
            Assert.True(EffectAt(burner));
            // Fire0 has no children at all, so no effect was started on the other burner.
            Assert.Equal(0, Part(GridObjectType.Stove, "Burners/Fire0").childCount);
            Assert.True(SmokeOn(pan));
            Assert.True(Within(30, () => stoveSound.IsPlaying("SO_F@StoveSizzle")));

            // Dropping the pan on tile (3, 3) of the floor takes it off the stove, which must
            // empty the holder and put the burner's fire out.
            DragAndHold(OnScreen(pan.transform.position), TileOnScreen(3, 3));
            Assert.Empty(InRoom<GridObject>(GridObjectType.Stove).GetHoldSmallObjects());
            Assert.False(EffectAt(burner));
            Assert.Empty(Errors);
        }

        [Fact]
        public void TheWashingMachineWashesATowelThatThenHangsOnTheRack()
        {
            StartHouse();
            ZoomInto(RoomPosition.BottomRightRoom);
            ToggableFurniture machine = InRoom<GridObject>(GridObjectType.WashingMachine).GetComponent<ToggableFurniture>();
            SmallObject towel = Small<SmallObject>(SmallObjectType.Towel);
            // The drum's Wave renderer is used as the sign that a wash is running.
            Renderer wave = Part(GridObjectType.WashingMachine, "Drum/Wave").GetComponent<Renderer>();

            Tap(OnScreen(machine.GetComponent<GridObject>()));
            Assert.True(machine.Opened);
            PutOn(towel, GridObjectType.WashingMachine, "Drum/Shelve");
            Assert.Same(towel, InRoom<GridObject>(GridObjectType.WashingMachine).GetHoldSmallObjects().Single());
            // Closing the door with the towel inside starts the wash after a delay.
            Tap(OnScreen(machine.GetComponent<GridObject>()));
            Assert.False(machine.Opened);

            // Half a second later the wash starts; the machine stays shut until it ends.
            Assert.True(Within(20, () => machine.GetComponent<HouseObjectSoundPlayer>().IsPlaying("SO_F@WashingMachine")));
            // Two frames after the wash sound starts, the wave should already be shown.
            EngineHost.RunFrames(2);
            Assert.True(wave.enabled);
            // A tap during the wash leaves the door shut.
            Tap(OnScreen(machine.GetComponent<GridObject>()));
            Assert.False(machine.Opened);
            // When the door reopens by itself, the wave is hidden and an effect is playing at
            // ParticleAnchor.
            Assert.True(Within(80, () => machine.Opened));
            Assert.False(wave.enabled);
            Assert.True(EffectAt(Part(GridObjectType.WashingMachine, "ParticleAnchor")));

            // The clean towel is moved straight from the machine onto the rack's shelf.
            PutOn(towel, GridObjectType.TowelRack, "Shelve");
            Assert.Same(towel, InRoom<GridObject>(GridObjectType.TowelRack).GetHoldSmallObjects().Single());
            // On the rack the towel shows its Hanging child and hides its Folded one.
            Assert.True(towel.transform.Find("Hanging").gameObject.activeSelf);
            Assert.False(towel.transform.Find("Folded").gameObject.activeSelf);
            EngineHost.ApplicationQuit();

            RoomData saved = SavedHouse().RoomDataList.First(r => r.RoomPosition == RoomPosition.BottomRightRoom);
            Assert.Equal(SmallObjectType.Towel, saved.GridObjectDataList.First(g => g.GridObjectType == GridObjectType.TowelRack).SmallObjectDataList.Single().SmallObjectType);
            // The machine was saved with its door open, as it stood after the wash.
            Assert.True(saved.GridObjectDataList.First(g => g.GridObjectType == GridObjectType.WashingMachine).Opened);
            Assert.Empty(Errors);
        }

        [Fact]
        public void AnAnimalInTheShowerIsUndressedUnderRunningWaterAndOnTheOpenToiletItFlushes()
        {
            StartHouse();
            ZoomInto(RoomPosition.BottomRightRoom);
            AnimalOnGrid meiMei = InRoom<AnimalOnGrid>(GridObjectType.MeiMeiJr);
            GridObject shower = InRoom<GridObject>(GridObjectType.Shower);
            GridObject toilet = InRoom<GridObject>(GridObjectType.Toilet);
            Transform showerHead = Part(GridObjectType.Shower, "ShowerHead");
            // The book is expected to lie in the bathroom, since Small looks it up in Room.
            SmallObject book = Small<SmallObject>(SmallObjectType.Book);
            // The book is put into MeiMei's right hand first, so that the test can check that
            // stepping into the shower makes her drop it.
            DragAndHold(OnScreen(book.transform.position), OnScreen(meiMei.transform.Find("Dragger/Model/Skin/RightHand").position));
            Assert.True(book.Holded);

            // Tile (0, 0) is where the shower stands, so this drop seats her in it.
            DragAndHold(OnScreen(meiMei), PlaceOnScreen(meiMei, 0, 0));
            Assert.Same(shower.GetComponent<InteractiveFurniture>(), meiMei.FurnitureInUse);
            Assert.Same(Part(GridObjectType.Shower, "Seat"), meiMei.ObjectDragger.transform.parent);
            Assert.True(meiMei.GetAnimal().isHavingShower);
            Assert.True(EffectAt(showerHead));
            Assert.True(shower.GetComponent<HouseObjectSoundPlayer>().IsPlaying("SO_F@ShowerOn"));
            Assert.False(book.Holded);
            Assert.Empty(meiMei.GetHoldSmallObjects());

            // With the dropped book put aside, she is taken out of the shower onto the toilet, whose lid
            // was opened: the water stops, and five seconds on the toilet flushes.
            DragAndHold(OnScreen(book.transform.position), TileOnScreen(1, 4));
            // Opening the toilet lid is needed for the flush; the last test shows that with the
            // lid closed no flush plays.
            Tap(OnScreen(toilet));
            Assert.True(toilet.GetComponent<ToggableFurniture>().Opened);
            // Seated at the front of the shower, her grid point is over row 1: the finger takes her two
            // tiles right and one back, on the floor under the touched point.
            Vector2 seated = OnScreen(meiMei.ObjectDragger.DraggedCollider.GetComponent<Collider>().bounds.center);
            Ray ray = Camera.main.ScreenPointToRay(seated);
            // Moves along the camera ray to where y is 0. For example, with an origin y of 10 and
            // a direction y of -0.5 the factor is -20, so the point is origin + 20 × direction,
            // whose y is 10 − 10 = 0.
            Vector3 floor = ray.origin - ray.direction * (ray.origin.y / ray.direction.y);
            // The floor point is moved 2 along x and 1 along z before being projected back to the
            // screen as the drop target.
            DragAndHold(seated, OnScreen(floor + new Vector3(2f, 0f, 1f)));
            Assert.Same(toilet.GetComponent<InteractiveFurniture>(), meiMei.FurnitureInUse);
            Assert.False(EffectAt(showerHead));
            Assert.False(shower.GetComponent<HouseObjectSoundPlayer>().IsPlaying("SO_F@ShowerOn"));
            // The flush has to come within the limit of 170 while she sits on the open toilet.
            Assert.True(Within(170, () => toilet.GetComponent<HouseObjectSoundPlayer>().IsPlaying("SO_F@Toiletflush")));
            EngineHost.ApplicationQuit();

            GridObjectData saved = SavedHouse().RoomDataList.First(r => r.RoomPosition == RoomPosition.BottomRightRoom)
                .GridObjectDataList.First(g => g.GridObjectType == GridObjectType.MeiMeiJr);
            // The saved furniture position (2, 0) is the toilet's tile, so she was saved seated on
            // it.
            Assert.Equal(new Grid.Position(2, 0), saved.InteractiveFurnitureData.FurniturePosition);
            Assert.Empty(Errors);
        }

        [Fact]
        public void AnAnimalRocksInTheRockingChairWhenTappedAndIsLoadedBackInIt()
        {
            StartHouse();
            ZoomInto(RoomPosition.TopLeftRoom);
            AnimalOnGrid ziggy = InRoom<AnimalOnGrid>(GridObjectType.ZiggyJr);
            ToggableRockingChair chair = InRoom<GridObject>(GridObjectType.RockingChair).GetComponent<ToggableRockingChair>();
            // The rocking Animation is taken from the part found with an empty path, and its
            // ChairRocks state is checked below.
            Animation rocking = Part(GridObjectType.RockingChair, "").GetComponent<Animation>();

            // Tile (5, 4) is the rocking chair's tile, so this drop seats Ziggy in it.
            DragAndHold(OnScreen(ziggy), PlaceOnScreen(ziggy, 5, 4));
            Assert.Same(chair.GetComponent<InteractiveFurniture>(), ziggy.FurnitureInUse);
            Assert.False(chair.Opened);

            // A tap on the seated animal is passed on to the chair.
            Tap(OnScreen(ziggy.GetAnimal().AnimalAnchorPoint.position + new Vector3(0f, 0.5f, 0f)));
            Assert.True(chair.Opened);
            Assert.True(rocking["ChairRocks"].enabled);
            Assert.True(chair.GetComponent<HouseObjectSoundPlayer>().IsPlaying("SO_F@Crib"));
            // Quitting saves the rocking state. Errors are checked before the restart so that each
            // run is judged on its own.
            EngineHost.ApplicationQuit();
            Assert.Empty(Errors);

            // After the restart, the objects are taken from the reloaded room, because the
            // references held above belong to the previous scene.
            Restart("DesignerModeScreen");
            RoomController bedroom = House.GetRoomByPosition(RoomPosition.TopLeftRoom);
            AnimalOnGrid loaded = (AnimalOnGrid)bedroom.GridObjects.First(g => g.GridObjectType == GridObjectType.ZiggyJr);
            GridObject loadedChair = bedroom.GridObjects.First(g => g.GridObjectType == GridObjectType.RockingChair);
            Assert.Same(loadedChair.GetComponent<InteractiveFurniture>(), loaded.FurnitureInUse);
            Assert.Same(loadedChair.transform.Find("Dragger/Model/Skin/Seat"), loaded.ObjectDragger.transform.parent);
            Assert.True(loadedChair.GetComponent<ToggableRockingChair>().Opened);
            // The reload must restore the seat parenting, the Opened flag and the running
            // ChairRocks animation.
            Assert.True(loadedChair.transform.Find("Dragger/Model/Skin").GetComponent<Animation>()["ChairRocks"].enabled);
        }

        [Fact]
        public void AShelfTakesOnlyItsKindsAndOnlyWhileItsDoorIsOpen()
        {
            StartHouse();
            ZoomInto(RoomPosition.BottomLeftRoom);
            Plate plate = Small<Plate>(SmallObjectType.Plate);
            SmallObject bread = Small<SmallObject>(SmallObjectType.Bread);

            // The coffee machine fills drinkables only; the closed dishwasher takes nothing.
            PutOn(plate, GridObjectType.CoffeeMachine, "Machine/Shelve");
            PutOn(bread, GridObjectType.Dishwasher, "Washer/Shelve");
            Assert.Empty(InRoom<GridObject>(GridObjectType.CoffeeMachine).GetHoldSmallObjects());
            Assert.Empty(InRoom<GridObject>(GridObjectType.Dishwasher).GetHoldSmallObjects());
            // The rejected plate is neither held nor removed from Room's small objects.
            Assert.False(plate.GetComponent<SmallObject>().Holded);
            Assert.Contains(plate.GetComponent<SmallObject>(), Room.SmallObjects);
            Assert.Empty(Errors);
        }

        [Fact]
        public void AnAnimalOnTheToiletWithTheLidClosedDoesNotFlush()
        {
            StartHouse();
            ZoomInto(RoomPosition.BottomRightRoom);
            AnimalOnGrid meiMei = InRoom<AnimalOnGrid>(GridObjectType.MeiMeiJr);
            GridObject toilet = InRoom<GridObject>(GridObjectType.Toilet);

            DragAndHold(OnScreen(meiMei), PlaceOnScreen(meiMei, 2, 0));
            Assert.Same(toilet.GetComponent<InteractiveFurniture>(), meiMei.FurnitureInUse);
            Assert.Same(Part(GridObjectType.Toilet, "Seat"), meiMei.ObjectDragger.transform.parent);
            // Within must run out its whole limit of 170 without a flush, because the lid was
            // never tapped open.
            Assert.False(Within(170, () => toilet.GetComponent<HouseObjectSoundPlayer>().IsPlaying("SO_F@Toiletflush")));
            Assert.Empty(Errors);
        }
    }
}
