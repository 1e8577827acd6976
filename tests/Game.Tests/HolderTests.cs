/*
 * Checks how small objects are held by shelves, the wardrobe hanger, plates and animals when moved
 * with drag gestures in the designer mode, and that what they hold survives a save and a reload.
 * Each test first writes a house to disk, starts the game on it, and zooms into the bedroom. It
 * then drags objects between screen points and checks the anchor each one is parented to and its
 * Holded flag. Quitting the application makes the game write the save, which the tests read back
 * through SavedHouse. Restarting the scene then shows what the game loads.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Small objects held by furniture, by other small objects and by animals, in a saved house laid
    /// out from default house 5 with a bookshelf (0, 0) and a wardrobe (5, 0), a clothe of texture 1
    /// on its hanger, in the bedroom (top left, ZiggyJr at (0, 5)).
    /// </summary>
    public class HolderTests : HouseSceneTest
    {
        /// <summary>
        /// The house is written before the scene starts, so the game loads it from disk like any
        /// saved house. The objects passed in are added loose to the bedroom's small-object list.
        /// The doors are opened and the view zoomed last, so the drags in every test land inside
        /// the bedroom.
        /// </summary>
        private void StartLaidOutHouse(params SmallObjectData[] bedroomObjects)
        {
            // Default house 5 is read from the Resources folder copied next to the test binaries,
            // then changed in memory before it is stored.
            HouseData house = (HouseData)DataStorage.LoadObjectFromString(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "defaultHouses", "house_5.json")), typeof(HouseData));
            RoomData bedroom = house.RoomDataList.First(r => r.RoomPosition == RoomPosition.TopLeftRoom);
            bedroom.GridObjectDataList.Add(new GridObjectData { GridObjectType = GridObjectType.Bookshelf, Position = new Grid.Position(0, 0) });
            GridObjectData wardrobe = new GridObjectData { GridObjectType = GridObjectType.Wardrobe, Position = new Grid.Position(5, 0) };
            // HolderId is the wardrobe's holder id, so on load the clothe is hung on the
            // wardrobe's hanger instead of lying loose.
            wardrobe.SmallObjectDataList.Add(new ClotheData { SmallObjectType = SmallObjectType.Clothe, HolderId = (int)SmallObjectHolder.HolderIdEnum.Wardrobe, TextureID = 1 });
            bedroom.GridObjectDataList.Add(wardrobe);
            bedroom.SmallObjectDataList.AddRange(bedroomObjects);
            // The house folder may not exist yet in the fresh save folder, so it is created before
            // content.json is stored in it.
            Directory.CreateDirectory(HouseFolder);
            DataStorage.StoreObjectToFile(house, Path.Combine(HouseFolder, "content.json"));
            StartScene("DesignerModeScreen");
            OpenDoors();
            ZoomInto(RoomPosition.TopLeftRoom);
        }

        /// <summary>A loose small object on the bedroom floor, with the save data of its kind.</summary>
        private static SmallObjectData OnFloor<T>(SmallObjectType type, float x, float y) where T : SmallObjectData, new()
        {
            // x runs along the room and y is turned into negative z, with 0.1 lifting the object
            // just off the floor. For example, x = 3.5 and y = 3.5 give the room corner + (3.5,
            // 0.1, -3.5).
            return new T { SmallObjectType = type, LocalPosition = HouseScene.RoomCorner(RoomPosition.TopLeftRoom) + new Vector3(x, 0.1f, -y) };
        }

        private static SmallObject Loose(SmallObjectType type)
        {
            // The null check skips room entries that compare equal to null, as a destroyed Unity
            // object does. Single fails the test if there is no loose object of the type, or more
            // than one.
            return Room.SmallObjects.Single(s => s != null && s.SmallObjectType == type && !s.Holded);
        }

        private static T HeldBy<T>(GridObjectType furniture) where T : SmallObjectHolder
        {
            // The wardrobe carries both a Wardrobe holder and a Shelve holder among its children,
            // so the type argument chooses which of them is returned.
            return InRoom<FurnitureOnGrid>(furniture).GetComponentInChildren<T>();
        }

        private GridObjectData Saved(GridObjectType type)
        {
            // This only makes sense after EngineHost.ApplicationQuit, which writes the save that
            // SavedHouse reads.
            return SavedHouse().RoomDataList.First(r => r.RoomPosition == RoomPosition.TopLeftRoom).GridObjectDataList.First(g => g.GridObjectType == type);
        }

        [Fact]
        public void ABookTakenFromTheShelfComesBackAndADroppedOneTakesTheFreeSlot()
        {
            StartLaidOutHouse();
            // The first slot got its book a second after the house loaded.
            Shelve shelf = HeldBy<Shelve>(GridObjectType.Bookshelf);
            SmallObject book = shelf.GetSmallObjects().Single();
            Assert.Equal("Anchor0", book.transform.parent.name);
            Assert.Contains(book, Room.SmallObjects);

            // Dropping the book on tile (3, 4) takes it off the shelf, so it is no longer held.
            DragAndHold(OnScreen(book.transform.position), TileOnScreen(3, 4));
            Assert.False(book.Holded);
            Assert.InRange(book.transform.position.y, 5.05f, 5.2f);
            // A second after the book left, the slot got a new one.
            Assert.NotSame(book, shelf.GetSmallObjects().Single());

            // Anchor0 was refilled after the book left, so the book dropped on Anchor1 takes the
            // second slot.
            DragAndHold(OnScreen(book.transform.position), OnScreen(shelf.transform.Find("Anchor1").position));
            Assert.Equal("Anchor1", book.transform.parent.name);
            Assert.True(book.Holded);
            EngineHost.ApplicationQuit();

            // Each string is type, holder id and anchor index. Both books are held by holder 30,
            // one on anchor 0 and one on anchor 1. The strings are sorted, so the order the game
            // saves them in does not matter.
            Assert.Equal(new[] { "Book 30 0", "Book 30 1" }, Saved(GridObjectType.Bookshelf).SmallObjectDataList
                .Select(s => s.SmallObjectType + " " + s.HolderId + " " + s.TransformParentId).OrderBy(s => s));
            // Held books are saved under the bookshelf, not in the room's list of loose objects.
            Assert.Empty(SavedHouse().RoomDataList.First(r => r.RoomPosition == RoomPosition.TopLeftRoom).SmallObjectDataList);

            Restart("DesignerModeScreen");
            EngineHost.RunFrames(60);
            Shelve loaded = House.GetRoomByPosition(RoomPosition.TopLeftRoom).GridObjects
                .First(g => g.GridObjectType == GridObjectType.Bookshelf).GetComponentInChildren<Shelve>();
            // After the reload both anchors hold a book again, as they did when the game quit.
            Assert.Equal(new[] { "Anchor0", "Anchor1" }, loaded.GetSmallObjects().Select(s => s.transform.parent.name).OrderBy(s => s));
            Assert.Empty(Errors);
        }

        [Fact]
        public void WardrobeClothesDressTheAnimalAndTheClotheItWoreFallsAndHangsAgain()
        {
            StartLaidOutHouse();
            Wardrobe wardrobe = HeldBy<Wardrobe>(GridObjectType.Wardrobe);
            Clothe hanging = (Clothe)wardrobe.GetSmallObjects().Single();
            Assert.Equal(1, hanging.ClotheTextureId);
            // While it hangs, the clothe shows only its in-wardrobe model.
            Assert.True(hanging.modelInWardrobe.enabled && !hanging.modelOutWardrobe.enabled);
            // The clothes shelf got a clothe of texture 2 a second after the house loaded.
            Clothe folded = (Clothe)HeldBy<Shelve>(GridObjectType.Wardrobe).GetSmallObjects().Single();
            Assert.Equal(2, folded.ClotheTextureId);

            AnimalOnGrid ziggy = InRoom<AnimalOnGrid>(GridObjectType.ZiggyJr);
            Animal animal = ziggy.GetAnimal();
            // The drop point is the centre of the animal's model, where a clothe must land to
            // dress it.
            Vector3 body = ziggy.transform.Find("Dragger/Model/Skin/Center").position;
            DragAndHold(OnScreen(hanging.transform.position), OnScreen(body));
            // Dressing uses up the clothe: the object is destroyed, so it compares equal to null.
            // The animal now wears texture 1 and the hanger is free.
            Assert.True(hanging == null);
            Assert.Equal(1, animal.CurrentClotheTextureID);
            Assert.True(wardrobe.IsFree());

            // Dressed again, the animal drops the clothe it wore.
            DragAndHold(OnScreen(folded.transform.position), OnScreen(body));
            Assert.Equal(2, animal.CurrentClotheTextureID);
            // The clothe the animal wore before comes back as a new loose clothe in the room,
            // still with texture 1.
            Clothe fallen = Room.SmallObjects.OfType<Clothe>().Single(c => c != null && !c.Holded);
            Assert.Equal(1, fallen.ClotheTextureId);

            // Dropped on the free wardrobe, the loose clothe is destroyed and a clothe of the same
            // texture hangs in its place.
            DragAndHold(OnScreen(fallen.transform.position), OnScreen(wardrobe.transform.position));
            Assert.True(fallen == null);
            Assert.Equal(1, ((Clothe)wardrobe.GetSmallObjects().Single()).ClotheTextureId);
            EngineHost.ApplicationQuit();

            Assert.Equal(2, Saved(GridObjectType.ZiggyJr).ClotheTextureId);
            // Strings are holder id, anchor index and texture. "1 -1 1" is the hanger with no
            // anchor and texture 1. "30 0 2" is holder 30, anchor 0, texture 2.
            Assert.Equal(new[] { "1 -1 1", "30 0 2" }, Saved(GridObjectType.Wardrobe).SmallObjectDataList
                .Select(s => s.HolderId + " " + s.TransformParentId + " " + ((ClotheData)s).TextureID).OrderBy(s => s));
            Restart("DesignerModeScreen");
            // The clothe the animal wears is saved with the animal and comes back after a restart.
            Assert.Equal(2, House.GetRoomByPosition(RoomPosition.TopLeftRoom).GridObjects
                .First(g => g.GridObjectType == GridObjectType.ZiggyJr).GetComponent<Animal>().CurrentClotheTextureID);
            Assert.Empty(Errors);
        }

        [Fact]
        public void FoodDroppedOnAPlateTravelsAndIsSavedWithIt()
        {
            // A plate at (3.5, 3.5) and an apple at (1.5, 3.5) in bedroom coordinates, both loose.
            StartLaidOutHouse(OnFloor<PlateData>(SmallObjectType.Plate, 3.5f, 3.5f), OnFloor<SmallObjectData>(SmallObjectType.Apple, 1.5f, 3.5f));
            SmallObject plate = Loose(SmallObjectType.Plate);
            SmallObject apple = Loose(SmallObjectType.Apple);

            // Dropped on the plate, the apple becomes the plate's held object on its Anchor0.
            DragAndHold(OnScreen(apple.transform.position), OnScreen(plate.transform.position));
            Assert.Same(apple, plate.GetHoldSmallObjects().Single());
            Assert.Equal("Anchor0", apple.transform.parent.name);
            Assert.True(apple.Holded);

            DragAndHold(OnScreen(plate.transform.position), TileOnScreen(4, 2));
            // The plate settles within 0.6 of the centre of tile (4, 2), which is the room corner
            // + (4.5, 0, -2.5). So tile (x, y) is centred at corner + (x + 0.5, 0, -(y + 0.5)).
            Assert.True(Vector3.Distance(plate.transform.position, HouseScene.RoomCorner(RoomPosition.TopLeftRoom) + new Vector3(4.5f, 0f, -2.5f)) < 0.6f);
            // The apple travels with the plate and stays exactly 0.3 above it.
            Assert.Equal(plate.transform.position + new Vector3(0f, 0.3f, 0f), apple.transform.position);
            EngineHost.ApplicationQuit();

            // Only the plate is saved in the room's list; the apple is nested in the plate's own
            // list with holder 3 and anchor 0.
            SmallObjectData saved = SavedHouse().RoomDataList.First(r => r.RoomPosition == RoomPosition.TopLeftRoom).SmallObjectDataList.Single();
            Assert.Equal(SmallObjectType.Plate, saved.SmallObjectType);
            SmallObjectData onPlate = saved.SmallObjectDataList.Single();
            Assert.Equal(SmallObjectType.Apple + " 3 0", onPlate.SmallObjectType + " " + onPlate.HolderId + " " + onPlate.TransformParentId);

            Restart("DesignerModeScreen");
            RoomController bedroom = House.GetRoomByPosition(RoomPosition.TopLeftRoom);
            SmallObject loaded = bedroom.SmallObjects.Single(s => s.SmallObjectType == SmallObjectType.Plate);
            SmallObject loadedApple = loaded.GetHoldSmallObjects().Single();
            Assert.Equal("Anchor0", loadedApple.transform.parent.name);
            // The reloaded apple sits on its anchor and is still listed among the room's small
            // objects.
            Assert.Contains(loadedApple, bedroom.SmallObjects);
            Assert.Empty(Errors);
        }

        [Fact]
        public void AFullShelfAndAnOccupiedHangerLeaveWhatIsDroppedOnThemLoose()
        {
            // A loose book at (2.5, 4.5) and a loose clothe at (3.5, 4.5), next to a shelf whose
            // Anchor0 fills after load and a hanger already in use.
            StartLaidOutHouse(OnFloor<SmallObjectData>(SmallObjectType.Book, 2.5f, 4.5f), OnFloor<ClotheData>(SmallObjectType.Clothe, 3.5f, 4.5f));
            Shelve shelf = HeldBy<Shelve>(GridObjectType.Bookshelf);
            SmallObject book = Loose(SmallObjectType.Book);
            Clothe clothe = (Clothe)Loose(SmallObjectType.Clothe);
            // With Anchor0 filled after load and Anchor1 now taken by the book, the shelf is full
            // at two.
            DragAndHold(OnScreen(book.transform.position), OnScreen(shelf.transform.Find("Anchor1").position));
            Assert.Equal(2, shelf.GetSmallObjects().Count);

            // A clothe does not go on the full shelf; it stays loose and the count stays at two.
            DragAndHold(OnScreen(clothe.transform.position), OnScreen(shelf.transform.Find("Anchor1").position));
            Assert.False(clothe.Holded);
            Assert.Equal(2, shelf.GetSmallObjects().Count);
            Wardrobe wardrobe = HeldBy<Wardrobe>(GridObjectType.Wardrobe);
            SmallObject hanging = wardrobe.GetSmallObjects().Single();
            // The hanger is taken, so the clothe is not used up: it stays loose in the room and
            // the same clothe keeps hanging.
            DragAndHold(OnScreen(clothe.transform.position), OnScreen(wardrobe.transform.position));
            Assert.False(clothe == null);
            Assert.False(clothe.Holded);
            Assert.Same(hanging, wardrobe.GetSmallObjects().Single());
            Assert.Contains(clothe, Room.SmallObjects);

            // Once the hanging clothe is taken out, the empty hanger takes the other one; the clothe
            // taken out stays in the room.
            DragAndHold(OnScreen(clothe.transform.position), TileOnScreen(2, 4));
            DragAndHold(OnScreen(hanging.transform.position), TileOnScreen(4, 3));
            Assert.True(wardrobe.IsFree());
            DragAndHold(OnScreen(clothe.transform.position), OnScreen(wardrobe.transform.position));
            Assert.True(clothe == null);
            Assert.NotSame(hanging, wardrobe.GetSmallObjects().Single());
            Assert.False(hanging == null);
            Assert.Contains(hanging, Room.SmallObjects);
            Assert.Empty(Errors);
        }
    }
}
