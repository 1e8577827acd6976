/*
 * Checks how SaverManager lists saved houses, reads the last created id, deletes a house folder
 * and handles the save-format version file. Test data is written under SavedHousesPath and
 * DataPath with the HouseSelectionTests helpers. The constructor subscribes OnLog to collect
 * warnings, and Dispose unsubscribes before the base cleanup. xUnit builds a new instance for each
 * test, so each test gets its own warning list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The save data that house selection reads through SaverManager (issue 7) and the save-format
    /// version file (job 28).
    /// </summary>
    public class SaverManagerTests : GameTest, IDisposable
    {
        /// <summary>
        /// Holds only Warning-level messages, which tests search by their prefix.
        /// </summary>
        private readonly List<string> _warnings = new List<string>();

        public SaverManagerTests()
        {
            EngineHost.LogMessage += OnLog;
        }

        private void OnLog(string level, string text)
        {
            if (level == "Warning")
            {
                _warnings.Add(text);
            }
        }

        private string VersionFile
        {
            get { return Path.Combine(DataPath, "savedGames", "version.json"); }
        }

        [Fact]
        public void HousesAreListedFromTheirFoldersInIdOrderWithSkinAndPicture()
        {
            Assert.Empty(SaverManager.Instance.GetHouseDataInfoList());

            HouseSelectionTests.WriteHouse(SavedHousesPath, 10, 2);
            // House 2 is written with false as its last argument and is listed with no picture.
            HouseSelectionTests.WriteHouse(SavedHousesPath, 2, 7, false);
            HouseSelectionTests.WriteHouse(SavedHousesPath, 3, 5);
            // The content of house 3 is replaced by one with no skin field, and the house is then
            // listed with skin -1. This shows the skin is read from content.json.
            File.WriteAllText(Path.Combine(SavedHousesPath, "House_3", "content.json"), "{\"RoomDataList\": []}");

            List<SaverManager.HouseDataInfo> houses = SaverManager.Instance.GetHouseDataInfoList();
            // Ids sort as numbers: 2, 3, 10. Sorting by folder name would put House_10 before
            // House_2.
            Assert.Equal(new[] { 2, 3, 10 }, houses.Select(h => h.id));
            Assert.Equal(new[] { 7, -1, 2 }, houses.Select(h => h.skinID));
            Assert.Null(houses[0].picture);
            // House 10's picture is read back at its saved 4 x 3 size.
            Assert.Equal(4, houses[2].picture.width);
            Assert.Equal(3, houses[2].picture.height);
        }

        [Fact]
        public void TheLastCreatedIdIsReadFromItsFileAndIsMinusOneWithoutIt()
        {
            Assert.Equal(-1, SaverManager.Instance.GetLastCreatedID());
            HouseSelectionTests.WriteLastId(SavedHousesPath, 7);
            Assert.Equal(7, SaverManager.Instance.GetLastCreatedID());
        }

        [Fact]
        public void DeletingAHouseRemovesItsWholeFolderOnly()
        {
            HouseSelectionTests.WriteHouse(SavedHousesPath, 1, 0);
            HouseSelectionTests.WriteHouse(SavedHousesPath, 4, 3);
            // A nested folder with a file proves the delete removes the whole tree, not only the
            // top-level files.
            Directory.CreateDirectory(Path.Combine(SavedHousesPath, "House_4", "arTextures"));
            File.WriteAllBytes(Path.Combine(SavedHousesPath, "House_4", "arTextures", "t.jpg"), new byte[] { 1 });

            SaverManager.Instance.DeleteHouse(4);
            Assert.False(Directory.Exists(Path.Combine(SavedHousesPath, "House_4")));
            Assert.Equal(new[] { 1 }, SaverManager.Instance.GetHouseDataInfoList().Select(h => h.id));

            // A house that is not there only gives a warning.
            SaverManager.Instance.DeleteHouse(4);
            Assert.Contains(_warnings, w => w.StartsWith("Failed to delete directory"));
        }

        [Fact]
        public void TheVersionFileIsReadOnFirstUseAndWrittenOnceBySaving()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(VersionFile));
            File.WriteAllText(VersionFile, "not json");
            // This first access to Instance reads the version file. Unparseable content gives a
            // warning rather than an exception.
            SaverManager manager = SaverManager.Instance;
            Assert.Contains(_warnings, w => w.StartsWith("Failed loading version file data"));

            // An existing file is kept as it is.
            manager.SaveHouse(3, null);
            Assert.Equal("not json", File.ReadAllText(VersionFile));

            // With the file gone, SaveHouse writes version 1, which FilesParserV1 then recognises
            // as its own.
            File.Delete(VersionFile);
            manager.SaveHouse(3, null);
            Assert.Equal(1, VersionManager.Instance.GetCurrentVersion());
            Assert.True(new FilesParserV1().DoesFilesUseThisParser());
        }

        /// <summary>
        /// Because the class lists IDisposable itself, xUnit's Dispose call maps to this method,
        /// which hides the base one. The handler is removed first, then base.Dispose runs.
        /// </summary>
        public new void Dispose()
        {
            EngineHost.LogMessage -= OnLog;
            base.Dispose();
        }
    }
}
