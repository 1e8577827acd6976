/*
 * Runs the house selection screen on houses written to a fresh save folder, driving it through
 * Example.Driver with taps, drags, button presses and timed waits. The helpers write house folders
 * and lastID.json in the form the game reads. They also find SelectionHouseController objects by
 * game id or grid index, and work out the world position of each slot from the tier's first-house
 * dummy. The tests cover the tier layout and swipes between tiers, the add button and the id it
 * hands out, and opening and entering a house. They also cover deleting houses with the trash, the
 * back button's target scene, and the cap of 17 houses across three tiers.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// House selection (jobs 1 to 5) on houses laid out in the save folder, and the rules they rest on.
    /// </summary>
    public class HouseSelectionTests : GameTest
    {
        /// <summary>Writes a saved house as the game keeps it: content.json with the skin, picture.png.</summary>
        internal static void WriteHouse(string housesPath, int id, int skin, bool picture = true)
        {
            // The folder name carries the house id. content.json holds only the skin and an empty
            // room list, which is all the selection screen reads here.
            string folder = Path.Combine(housesPath, "House_" + id);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "content.json"), "{\"HouseSkinID\": " + skin + ", \"RoomDataList\": []}");
            if (picture)
            {
                // A 4 x 3 PNG, so a loaded picture can be recognised by its width of 4.
                File.WriteAllBytes(Path.Combine(folder, "picture.png"), new Texture2D(4, 3).EncodeToPNG());
            }
        }

        internal static void WriteLastId(string housesPath, int id)
        {
            Directory.CreateDirectory(housesPath);
            // lastID.json holds the last id created; the add button hands out the next one, so 5
            // gives 6 and 16 gives 17.
            File.WriteAllText(Path.Combine(housesPath, "lastID.json"), "{\"lastID\": " + id + "}");
        }

        private void StartWithHouses(params int[] ids)
        {
            foreach (int id in ids)
            {
                // The skin is the id modulo 8, so house 10 gets skin 2. The scene starts only
                // after every house is written, so all of them are listed.
                WriteHouse(SavedHousesPath, id, id % 8);
            }
            StartScene("HouseSelectionScreen");
        }

        private static void Wait(float seconds)
        {
            // The invariant culture writes 3.5 with a dot whatever the machine's culture is, so
            // the driver command always parses.
            Driver.Execute("wait " + seconds.ToString(CultureInfo.InvariantCulture));
        }

        private static void TapAt(Vector3 world)
        {
            // World points are turned into screen pixels with the main camera, because the driver
            // taps in screen space.
            Vector3 point = Camera.main.WorldToScreenPoint(world);
            Driver.Tap(point.x, point.y);
        }

        private static void TapDoors(SelectionHouseController house)
        {
            TapAt(house.transform.Find("Doors").position);
        }

        private static void TapTrash(SelectionHouseController house)
        {
            TapAt(house.transform.Find("Trash").position);
        }

        private static SelectionHouseController House(int gameId)
        {
            // Single fails the test if no house, or more than one, has this game id.
            return Object.FindObjectsOfType<SelectionHouseController>().Single(h => h.GameId == gameId);
        }

        private static SelectionHouseController[] HousesInGridOrder()
        {
            return Object.FindObjectsOfType<SelectionHouseController>().OrderBy(h => h.HouseIdx).ToArray();
        }

        /// <summary>Where slot `slot` of tier `tier` lies: 3 to a row, 0.43 apart, rows 0.4 apart, the second row 1 nearer.</summary>
        private static Vector3 Slot(int tier, int slot)
        {
            Vector3 first = HouseSelectionSceneController.Instance.GetTier(tier).FirstHouseDummy.position;
            // For example, slot 4 of a tier is row 1, column 1, which is the first-house dummy +
            // (0.43, -0.4, -1).
            int row = slot / 3;
            return new Vector3(first.x + (slot % 3) * 0.43f, first.y - row * 0.4f, first.z - row);
        }

        private static void AssertAt(Vector3 expected, Vector3 actual)
        {
            // The message carries both positions, so a failure shows how far off the house is.
            Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + " but was " + actual);
        }

        private static bool Active(string name)
        {
            // GameObject.Find returns only active objects, so false means the object is inactive
            // or absent.
            return GameObject.Find(name) != null;
        }

        private static bool TrashLidOpen(SelectionHouseController house)
        {
            // The lid counts as open while the mesh of the open lid is drawn.
            return house.transform.Find("Trash/TrashOpen").GetComponent<MeshRenderer>().enabled;
        }

        [Fact]
        public void SavedHousesAreListedInTiersAndASwipeMovesToTheNextTier()
        {
            // The ids are out of order, and house 4 has no picture. The skins are (id * 3) % 8,
            // for example 12 gives 36 % 8 = 4 and 5 gives 15 % 8 = 7.
            int[] ids = { 12, 1, 2, 4, 5, 8, 9 };
            foreach (int id in ids)
            {
                WriteHouse(SavedHousesPath, id, (id * 3) % 8, id != 4);
            }
            StartScene("HouseSelectionScreen");

            SelectionHouseController[] houses = HousesInGridOrder();
            // The grid orders houses by id whatever order the folders were written in, and each
            // house keeps the skin from its content.json.
            Assert.Equal(new[] { 1, 2, 4, 5, 8, 9, 12 }, houses.Select(h => h.GameId));
            Assert.Equal(new[] { 3, 6, 4, 7, 0, 3, 4 }, houses.Select(h => h.SkinId));
            Assert.All(houses, h => Assert.NotNull(h.GetComponentInChildren<HouseDoorsController>()));
            Texture picture = houses[0].transform.Find("LastGame").GetComponent<MeshRenderer>().material.mainTexture;
            Assert.Equal(4, picture.width);
            Assert.Null(houses[2].transform.Find("LastGame").GetComponent<MeshRenderer>().material.mainTexture);
            // Slot 0 of tier 0 holds the add button, so the seventh house (id 12) moves on to slot
            // 1 of tier 1.
            AssertAt(Slot(1, 1), houses[6].transform.position);

            Camera camera = Camera.main;
            float tier0 = HouseSelectionSceneController.Instance.GetTier(0).CameraDummy.position.x;
            float tier1 = HouseSelectionSceneController.Instance.GetTier(1).CameraDummy.position.x;
            Assert.Equal(tier0, camera.transform.position.x, 3);
            Assert.True(Active("tierOn_00") && !Active("tierOn_01") && Active("tierOff_01"));

            // A swipe from right to left moves to the next tier. After a second the camera has
            // reached tier 1's camera dummy and the tier markers have swapped.
            Driver.Drag(1500, 60, 1100, 60, 10);
            Wait(1);
            Assert.Equal(tier1, camera.transform.position.x, 3);
            Assert.True(!Active("tierOn_00") && Active("tierOn_01"));

            // No third tier: a swipe on goes back to tier 1.
            Driver.Drag(1500, 60, 1100, 60, 10);
            Wait(1);
            Assert.Equal(tier1, camera.transform.position.x, 3);

            // A swipe from left to right goes back one tier.
            Driver.Drag(500, 60, 900, 60, 10);
            Wait(1);
            Assert.Equal(tier0, camera.transform.position.x, 3);
            Assert.True(Active("tierOn_00") && !Active("tierOn_01"));
        }

        [Fact]
        public void TheAddButtonGivesTheIdAfterTheLastCreatedAndLoadsThePaintableMode()
        {
            WriteLastId(SavedHousesPath, 5);
            // The new id follows lastID (5 + 1 = 6), not the largest existing house (3).
            StartWithHouses(0, 3);

            TapAt(GameObject.Find("AddHouseButton").transform.position);
            // The scene does not change at the tap itself, only after a wait.
            Assert.Equal(SceneType.HouseSelectionScreen, ARLoader.CurrentScene);
            Wait(1);

            Assert.Equal(SceneType.PaintableModeScreen, ARLoader.CurrentScene);
            Assert.Equal(6, Blackboard.Instance.currentHouseID);
            // A new house gets a skin from 0 to 7, and its spelling difficulty is set to be reset.
            Assert.InRange(Blackboard.Instance.currentHouseSkinID, 0, 7);
            Assert.True(Blackboard.Instance.needToResetSpellingDifficulty);
        }

        [Fact]
        public void AHouseOpensOnATapAndATapOnItsOpenDoorsEntersIt()
        {
            WriteHouse(SavedHousesPath, 2, 1);
            WriteHouse(SavedHousesPath, 7, 4);
            StartScene("HouseSelectionScreen");
            Blackboard.Instance.currentGameVersion = GameVersion.FullVersion;
            SelectionHouseController house = House(7);

            // The doors close by themselves after 3 s: the next tap opens them again.
            TapDoors(house);
            Wait(3.5f);
            TapDoors(house);
            Assert.Equal(SceneType.HouseSelectionScreen, ARLoader.CurrentScene);

            Wait(2);
            // Tapping 2 s later, while the doors are still open, enters the house. This sets its
            // id and skin and leaves the spelling difficulty as it was.
            TapDoors(house);
            Assert.Equal(SceneType.DesignerModeScreen, ARLoader.CurrentScene);
            Assert.Equal(7, Blackboard.Instance.currentHouseID);
            Assert.Equal(4, Blackboard.Instance.currentHouseSkinID);
            Assert.False(Blackboard.Instance.needToResetSpellingDifficulty);
        }

        [Fact]
        public void DeletingAHouseRemovesItsFolderShiftsTheLaterHousesAndDropsTheEmptiedTier()
        {
            // Six houses plus the add button fill tier 0's six slots, with one house left over for
            // tier 1, so tier 1's marker shows.
            StartWithHouses(10, 11, 12, 13, 14, 15);
            Assert.True(Active("tierOff_01"));

            // Trash mode hides the add button. A first tap on a trash opens its lid, and a tap on
            // another house's trash moves the open lid there.
            Driver.Press("TrashButton");
            Assert.False(Active("AddHouseButton"));
            TapTrash(House(11));
            Assert.True(TrashLidOpen(House(11)));
            TapTrash(House(12));
            Assert.False(TrashLidOpen(House(11)));
            Assert.True(TrashLidOpen(House(12)));

            // A tap on the open lid deletes the house and plays particles; the wait lets the
            // deletion finish.
            TapTrash(House(12));
            Assert.NotNull(Object.FindObjectOfType<ParticleSystem>());
            Wait(1.5f);

            Assert.False(Directory.Exists(Path.Combine(SavedHousesPath, "House_12")));
            Assert.Equal(5, Directory.GetDirectories(SavedHousesPath).Length);
            // The deleted house is scaled to zero. The later houses move back one slot, so 13 goes
            // from slot 4 to slot 3 and 15 to slot 5 with HouseIdx 4. Tier 1 empties, the add
            // button returns and trash mode ends.
            Assert.Equal(0f, House(12).transform.localScale.x, 3);
            AssertAt(Slot(0, 3), House(13).transform.position);
            AssertAt(Slot(0, 5), House(15).transform.position);
            Assert.Equal(4, House(15).HouseIdx);
            Assert.False(Active("tierOff_01"));
            Assert.True(Active("AddHouseButton"));
            Assert.False(House(13).transform.Find("Trash").gameObject.activeSelf);
        }

        /// <summary>
        /// Back leads to Start unless the game is the full version and designer mode has been
        /// played, in which case it leads to mode selection.
        /// </summary>
        [Theory]
        [InlineData(false, true, SceneType.Start)]
        [InlineData(true, false, SceneType.Start)]
        [InlineData(true, true, SceneType.ModeSelectionScreen)]
        public void BackButtonLoadsTheSceneOfItsRule(bool fullVersion, bool designerPlayed, SceneType expected)
        {
            StartWithHouses(0);
            if (fullVersion)
            {
                Blackboard.Instance.currentGameVersion = GameVersion.FullVersion;
            }
            if (designerPlayed)
            {
                Blackboard.Instance.SetDesignerScenePlayed();
            }

            Driver.Press("BackButton");
            // One frame after the press, the active scene's name matches the SceneType name.
            EngineHost.RunFrames(1);
            Assert.Equal(expected, ARLoader.CurrentScene);
            Assert.Equal(expected.ToString(), UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void SeventeenHousesFillTheThreeTiersAndDisableAddingUntilOneIsDeleted()
        {
            WriteLastId(SavedHousesPath, 16);
            // 17 houses plus the add button make 18 slots, which is three tiers of six.
            StartWithHouses(Enumerable.Range(0, 17).ToArray());

            // House i takes slot i + 1 counted over the tiers: slot 0 of the first tier is the add button.
            SelectionHouseController[] houses = HousesInGridOrder();
            for (int i = 0; i < houses.Length; i++)
            {
                // House 16, for example, takes slot 17, which is tier 2, slot 5.
                AssertAt(Slot((i + 1) / 6, (i + 1) % 6), houses[i].transform.position);
            }

            Assert.False(Active("AddHouseButton"));
            // With the add button hidden, tapping its slot does nothing. Entering and leaving
            // trash mode does not bring it back.
            TapAt(Slot(0, 0));
            Driver.Press("TrashButton");
            Driver.Press("TrashButton");
            Assert.False(Active("AddHouseButton"));
            TapAt(Slot(0, 0));
            Wait(1);
            Assert.Equal(SceneType.HouseSelectionScreen, ARLoader.CurrentScene);

            Driver.Press("TrashButton");
            // The first tap opens house 0's lid and the second deletes it, freeing a slot. The add
            // button then returns and hands out id 17 (last id 16 + 1).
            TapTrash(houses[0]);
            TapTrash(houses[0]);
            Wait(1.5f);
            Assert.True(Active("AddHouseButton"));
            TapAt(Slot(0, 0));
            Wait(1);
            Assert.Equal(SceneType.PaintableModeScreen, ARLoader.CurrentScene);
            Assert.Equal(17, Blackboard.Instance.currentHouseID);
        }

        [Fact]
        public void TheTrashButtonIsShownOnlyWhileAHouseWillRemain()
        {
            StartWithHouses(3, 4);
            Assert.True(Active("TrashButton"));

            Driver.Press("TrashButton");
            // Deleting one of two houses keeps the trash button, since a house will remain.
            TapTrash(House(3));
            TapTrash(House(3));
            Assert.True(Active("TrashButton"));
            Wait(1.5f);

            Driver.Press("TrashButton");
            TapTrash(House(4));
            TapTrash(House(4));
            // Deleting the last house hides the trash button at once, before the wait ends, and
            // leaves the save folder with no house folders.
            Assert.False(Active("TrashButton"));
            Wait(1.5f);
            Assert.Empty(Directory.GetDirectories(SavedHousesPath));

            // Started again on the emptied save folder.
            ARLoader.CurrentScene = SceneType.None;
            StartScene("HouseSelectionScreen");
            Assert.False(Active("TrashButton"));
            Assert.True(Active("AddHouseButton"));
        }
    }
}
