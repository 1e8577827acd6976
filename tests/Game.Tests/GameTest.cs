using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test gets a fresh engine, a fresh save folder and the game's static state as at start.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;

        protected GameTest()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            ResetGame();
        }

        /// <summary>A fresh engine and the game's static state as at start, as a new run of the program has.</summary>
        protected void ResetGame()
        {
            EngineHost.Reset();
            EngineHost.SetPersistentDataPath(DataPath);
            // FilesParserV1 keeps the path it read first, as persistentDataPath never changes in a game run.
            SetStatic(typeof(FilesParserV1), "filesLocation", DataPath + "/savedGames");
            SetStatic(typeof(FilesParserV1), "versionFileLocation", DataPath + "/savedGames/version.json");
            ARLoader.CurrentScene = SceneType.None;
            SetStatic(typeof(ARLoader), "<PreviousScene>k__BackingField", SceneType.None);
            SetStatic(typeof(ARLoader), "_waitingForSceneLoaded", false);
            SetStatic(typeof(SaverManager), "_instance", null);
            VersionManager.CleanInstance();
            Vuforia.VuforiaHost.Reset();
            ZenvoRix.DPRaycaster.EnableRaycast();
        }

        /// <summary>Starts the program on a scene, as the example does (with --testers when asked).</summary>
        protected void StartScene(string sceneName, bool testers = false)
        {
            Example.Driver.Start(sceneName, DataPath, testers);
        }

        protected string SavedHousesPath
        {
            get { return Path.Combine(DataPath, "savedGames", "Houses"); }
        }

        private static void SetStatic(Type type, string field, object value)
        {
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
        }

        public void Dispose()
        {
            EngineHost.Reset();
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
