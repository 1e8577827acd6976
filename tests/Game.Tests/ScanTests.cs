/*
 * Drives the DesignerModeScreen from the house into a card scan, faking card tracking with
 * VuforiaHost.ShowTarget and HideTarget. Each test follows the scene controller's CurrentAction
 * from ScanAction to ConfirmAction and back to HouseAction. Most tests call StartScanInRoom first,
 * then ShowCard, then ConfirmCard, and only then drag letters with DragLetterTo. The constructor
 * clears the SpellingDifficultyManager singleton by reflection so that counts do not carry between
 * tests. Private fields are read by reflection, and RunUntil here counts frames rather than
 * seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Vuforia;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The designer's scan, texture extraction, spelling and confirmed cards (jobs 13 to 16 and 18),
    /// through the DesignerModeScreen as the example builds it: the player zooms into the bottom left
    /// room, presses StartScanButton and shows cards to the camera.
    /// </summary>
    public class ScanTests : GameTest
    {
        /// <summary>
        /// The static field is set to null through reflection, since no public member resets it.
        /// </summary>
        public ScanTests()
        {
            // The spelling difficulty is kept per card for the whole run of the game.
            typeof(SpellingDifficultyManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        [Fact]
        public void ScanShowsTheCardsModelFlipsTheCameraAndGoesBackToTheHouse()
        {
            StartScanInRoom();
            // Right after the scan starts, the action is a ScanAction, the camera runs, and the
            // back camera is selected.
            Assert.IsType<ScanAction>(Controller.CurrentAction);
            Assert.True(VuforiaHost.CameraStarted);
            Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.GetCameraDirection());

            ArTarget floor = ShowCard("KitchenFloor");
            Assert.True(GameObject.Find("StandardParticles").GetComponent<ParticleSystem>().isPlaying);
            Assert.True(floor.Model.gameObject.activeInHierarchy);

            // The card leaves the camera: its model stays on the rotator.
            VuforiaHost.HideTarget("KitchenFloor");
            EngineHost.RunFrames(2);
            Assert.Equal("ModelRotator", floor.Model.parent.name);

            // The flip is saved as 1 under AR_CAMERA_FRONT_ON in PlayerPrefs.
            Driver.Press("FlipCameraButton");
            Assert.True(RunUntil(() => CameraDevice.Instance.GetCameraDirection() == CameraDevice.CameraDirection.CAMERA_FRONT));
            Assert.Equal(1, PlayerPrefs.GetInt("AR_CAMERA_FRONT_ON"));

            EngineHost.RunFrames(60);
            Driver.Press("BackButton");
            // Back returns to the HouseAction and stops the camera. StartScanButton reappears so a
            // new scan can start.
            Assert.True(RunUntil(() => Controller.CurrentAction == Controller.HouseAction));
            Assert.False(VuforiaHost.CameraStarted);
            Assert.True(RunUntil(() => IsVisible("StartScanButton")));
        }

        [Fact]
        public void BackKeyAfterACameraFlipGoesBackToTheHouseOnce()
        {
            StartScanInRoom();
            Driver.Press("FlipCameraButton");
            Assert.True(RunUntil(() => CameraDevice.Instance.GetCameraDirection() == CameraDevice.CameraDirection.CAMERA_FRONT));
            EngineHost.RunFrames(60);
            // The back key, after a flip, must leave exactly the HouseAction instance as current.
            Driver.Execute("back");
            Assert.True(RunUntil(() => IsVisible("StartScanButton")));
            Assert.Same(Controller.HouseAction, Controller.CurrentAction);
        }

        [Fact]
        public void TwoCardsShownTogetherAreLostOnce()
        {
            StartScanInRoom();
            int lost = 0;
            // The counter is subscribed before either card shows. KitchenFloor stays shown while
            // LivingRoomFloor is shown and hidden, and one lost event is raised in all.
            UnityEngine.Object.FindObjectOfType<ScanHandler>().OnARTargetLostEvent += target => lost++;
            ShowCard("KitchenFloor");
            VuforiaHost.ShowTarget("LivingRoomFloor");
            EngineHost.RunFrames(2);
            VuforiaHost.HideTarget("LivingRoomFloor");
            EngineHost.RunFrames(2);
            Assert.Equal(1, lost);
        }

        [Fact]
        public void ColourableCardsTextureIsExtractedAndAppliedToItsModel()
        {
            StartScanInRoom();
            VuforiaHost.ShowTarget("Bed");
            EngineHost.RunFrames(2);
            GameObject panel = GameObject.Find("VerticalBackCamera");
            Assert.NotNull(panel);
            // While the bed's texture is taken, the progress bar's width grows past zero within 30
            // frames.
            RectTransform bar = (RectTransform)panel.transform.Find("ProgressBar/Bar");
            Assert.True(RunUntil(() => bar.sizeDelta.x > 0f, 30));

            ArTarget bed = GameObject.Find("Bed").GetComponent<ArTarget>();
            Assert.True(RunUntil(() => IsVisible("ConfirmButton")));
            // Only the texture chosen by the _MainTex and _AR filters is checked. It is the
            // cropped vertical capture.
            Texture2D texture = bed.GetRendererController().GetTextureWithFilter("_MainTex", "_AR");
            Assert.NotNull(texture);
            Assert.Equal("verticalCroppedTexture", texture.name);
            // The panel reference is kept, so its deactivation is seen even though GameObject.Find
            // would no longer return it.
            Assert.True(RunUntil(() => !panel.activeSelf, 30));
        }

        [Fact]
        public void CardLostWhileItsTextureIsExtractedShowsNothing()
        {
            StartScanInRoom();
            VuforiaHost.ShowTarget("Bed");
            EngineHost.RunFrames(5);
            // The card is lost 5 frames into extraction. After 60 frames no texture, confirm
            // button or panel is left, and the handler is back in Tracking.
            VuforiaHost.HideTarget("Bed");
            EngineHost.RunFrames(60);

            ArTarget bed = GameObject.Find("Bed").GetComponent<ArTarget>();
            Assert.Null(bed.GetRendererController().GetTextureWithFilter("_MainTex", "_AR"));
            Assert.False(IsVisible("ConfirmButton"));
            Assert.Null(GameObject.Find("VerticalBackCamera"));
            Assert.Equal(ScanState.Tracking, UnityEngine.Object.FindObjectOfType<ScanHandler>().CurrentState);

            // Shown again, the card is captured once.
            Assert.Equal(1, TimesCaptured("Bed"));
        }

        [Fact]
        public void BackWhileATextureIsExtractedLeavesTheNextScanCapturingOnce()
        {
            StartScanInRoom();
            VuforiaHost.ShowTarget("Bed");
            EngineHost.RunFrames(5);
            // Back pressed mid-extraction. The card is hidden only after the house shows, and the
            // next scan waits the same 55 frames as StartScanInRoom.
            Driver.Press("BackButton");
            Assert.True(RunUntil(() => IsVisible("StartScanButton")));
            VuforiaHost.HideTarget("Bed");
            EngineHost.RunFrames(60);
            Driver.Press("StartScanButton");
            Assert.True(RunUntil(() => VuforiaHost.IsTracking && IsVisible("FlipCameraButton")));
            EngineHost.RunFrames(55);
            Assert.Equal(1, TimesCaptured("Bed"));
        }

        [Fact]
        public void CardsWordIsSpelledByDraggingEachLetterToItsSlot()
        {
            StartScanInRoom();
            ShowCard("Bed");
            ConfirmCard("Bed");
            Assert.IsType<ConfirmAction>(Controller.CurrentAction);

            List<Transform> letters = Letters();
            // The letters are named by their characters, so in hierarchy order they spell "bed".
            // At this first play all of them are draggable.
            Assert.Equal("bed", string.Concat(letters.Select(l => l.name)));
            Assert.All(letters, l => Assert.Equal("Draggable", l.tag));
            Assert.False(IsVisible("StartScanButton"));

            for (int i = 0; i < letters.Count; i++)
            {
                // Letter i goes to slot i. The slot's collider switches off once it takes its
                // letter.
                DragLetterTo(letters[i], Slots()[i]);
                Assert.False(Slots()[i].GetComponent<BoxCollider2D>().enabled);
            }

            // The word is said, then the card joins the house.
            Assert.True(RunUntil(() => Controller.CurrentAction == Controller.HouseAction, 300));
            Assert.Equal(1, SpellingDifficultyManager.Instance.UsedCardsCounter[CardId.Bed]);
        }

        [Fact]
        public void AnimalsHeadLooksAtTheCameraAgainWhenTwoHeldLettersAreLetGo()
        {
            StartScanInRoom();
            AnimalTarget tao = (AnimalTarget)ShowCard("Tao");
            ConfirmCard("Tao");
            Camera camera = GameObject.Find("SpellingCamera").GetComponent<Camera>();
            // Both touch points sit 20 px above the letters' projected centres, where DragLetterTo
            // also takes a letter.
            Vector2 first = (Vector2)camera.WorldToScreenPoint(Letters()[0].position) + 20f * Vector2.up;
            Vector2 second = (Vector2)camera.WorldToScreenPoint(Letters()[1].position) + 20f * Vector2.up;

            // The first letter is taken, then the second, the first let go, then the second.
            EngineHost.SetTouches(new Touch(0, first, TouchPhase.Began));
            EngineHost.RunFrames(1);
            EngineHost.SetTouches(new Touch(0, first, TouchPhase.Stationary), new Touch(1, second, TouchPhase.Began));
            EngineHost.RunFrames(1);
            EngineHost.SetTouches(new Touch(0, first, TouchPhase.Ended), new Touch(1, second, TouchPhase.Stationary));
            EngineHost.RunFrames(1);
            EngineHost.SetTouches(new Touch(1, second, TouchPhase.Ended));
            EngineHost.RunFrames(2);

            HeadController head = tao.SpellingAnimalController.HeadController;
            // After both letters are let go, the head's private target is its own camera's
            // transform.
            Assert.Same(Field<Camera>(head, "_camera").transform, Field<Transform>(head, "_target"));
        }

        [Fact]
        public void LetterDroppedOnAnotherLettersSlotIsRejected()
        {
            StartScanInRoom();
            ShowCard("Bed");
            ConfirmCard("Bed");
            List<Transform> letters = Letters();
            Vector3 bPosition = letters[0].localPosition;

            // The "b" dropped on slot 1 is refused. Both slots keep their colliders, and the
            // letter's body stays non-kinematic, so it moves freely.
            DragLetterTo(letters[0], Slots()[1]);
            Assert.True(Slots()[0].GetComponent<BoxCollider2D>().enabled);
            Assert.True(Slots()[1].GetComponent<BoxCollider2D>().enabled);
            Assert.False(letters[0].GetComponent<Rigidbody2D>().isKinematic);

            // ConfirmButton puts every letter back in its slot.
            EngineHost.RunFrames(30);
            Driver.Press("ConfirmButton");
            EngineHost.RunFrames(2);
            // The letter returns to its start local position within 0.001 and becomes kinematic
            // again.
            Assert.True(Vector3.Distance(bPosition, letters[0].localPosition) < 0.001f);
            Assert.True(letters[0].GetComponent<Rigidbody2D>().isKinematic);
        }

        [Fact]
        public void LetterFlungAwayDriftsOnNoFasterThanTheReleaseLimit()
        {
            StartScanInRoom();
            ShowCard("Bed");
            ConfirmCard("Bed");
            Transform letter = Letters()[0];
            Vector3 from = GameObject.Find("SpellingCamera").GetComponent<Camera>().WorldToScreenPoint(letter.position);

            // A one-frame flick up and right, away from the slots: the letter drifts on after the
            // finger is lifted, at most 1 unit (the release limit) a frame.
            Driver.Drag(from.x, from.y, from.x + 700f, from.y + 500f, 1);
            Vector3 released = letter.position;
            EngineHost.RunFrames(1);
            Assert.InRange(Vector3.Distance(released, letter.position), 0.01f, 1f);
        }

        [Fact]
        public void ConfirmedFurniturePopsIntoTheRoomWithItsArTextureSaved()
        {
            StartScanInRoom();
            RoomController room = HouseController.Instance.CurrentRoom;
            int objectsBefore = room.GridObjects.Count;
            ShowCard("Bed");
            ConfirmCard("Bed");

            // The first press snaps the letters; the word is said and the action ends by itself,
            // leaving the difficulty as it was.
            Driver.Press("ConfirmButton");
            Assert.True(RunUntil(() => Controller.CurrentAction == Controller.HouseAction, 300));
            Assert.Null(SpellingDifficultyManager.Instance.UsedCardsCounter);

            // Exactly one grid object is added: the bed, last in the list, ready to drag, with its
            // AR texture.
            Assert.Equal(objectsBefore + 1, room.GridObjects.Count);
            GridObject bed = room.GridObjects.Last();
            Assert.Equal(GridObjectType.Bed, bed.GridObjectType);
            Assert.Equal(HouseState.WaitingToDrag, HouseController.Instance.CurrentHouseState);
            Assert.NotNull(bed.GetARTexture());

            // Exactly one file is saved, and its name without extension is the bed's ARTextureId.
            string[] files = Directory.GetFiles(Path.Combine(SavedHousesPath, "House_0", "arTextures"));
            Assert.Single(files);
            Assert.Equal(Path.GetFileNameWithoutExtension(files[0]), bed.GetComponent<SavableGridObject>().Data.ARTextureId);
        }

        [Fact]
        public void ConfirmedFloorCardRetexturesTheRoom()
        {
            StartScanInRoom();
            ShowCard("LivingRoomFloor");
            ConfirmCard("LivingRoomFloor");
            Driver.Press("ConfirmButton");
            Assert.True(RunUntil(() => Controller.CurrentAction == Controller.HouseAction, 300));

            Renderer floor = HouseController.Instance.CurrentRoom.transform.Find("Floor").GetComponentInChildren<Renderer>();
            Assert.Equal("LivingRoomFloor", floor.material.GetTexture("_MainTex").name);

            // The house file is read only after the quit, which writes content.json. The
            // bottom-left room's floor id must match the card.
            EngineHost.ApplicationQuit();
            JObject house = JObject.Parse(File.ReadAllText(Path.Combine(SavedHousesPath, "House_0", "content.json")));
            JToken bottomLeft = house["RoomDataList"].First(r => (string)r["RoomPosition"] == "BottomLeftRoom");
            Assert.Equal("LivingRoomFloor", (string)bottomLeft["FloorData"]["FloorId"]);
        }

        [Fact]
        public void BackFromSpellingLeavesTheHouseAsItWasAndScansAgain()
        {
            StartScanInRoom();
            int objectsBefore = HouseController.Instance.CurrentRoom.GridObjects.Count;
            ShowCard("Bed");
            ConfirmCard("Bed");

            // Back from spelling returns to a tracking ScanAction. No grid object is added and no
            // arTextures folder is created.
            Driver.Press("BackButton");
            Assert.True(RunUntil(() => Controller.CurrentAction is ScanAction));
            Assert.True(RunUntil(() => VuforiaHost.IsTracking));
            Assert.Equal(objectsBefore, HouseController.Instance.CurrentRoom.GridObjects.Count);
            Assert.False(Directory.Exists(Path.Combine(SavedHousesPath, "House_0", "arTextures")));
        }

        [Fact]
        public void SpellingDifficultyRisesPerCardAfterTwoPlays()
        {
            StartScanInRoom();
            // Per-card counts and levels: after play 1 the level is 0, after play 2 it is 0, and
            // after play 3 it is 1. A null or missing level counts as 0.
            for (int round = 1; round <= 3; round++)
            {
                ShowCard("KitchenFloor");
                ConfirmCard("KitchenFloor");
                // Level 0: five letters to drag, on slots that show their letter.
                List<Transform> draggable = Letters().Where(l => l.CompareTag("Draggable")).ToList();
                Assert.Equal(5, draggable.Count);
                foreach (Transform letter in draggable)
                {
                    // Each letter goes to the slot at its own index among all letters, not its
                    // index among the draggable ones.
                    DragLetterTo(letter, Slots()[Letters().IndexOf(letter)]);
                }
                Assert.True(RunUntil(() => IsVisible("StartScanButton"), 300));
                Assert.Equal(round, SpellingDifficultyManager.Instance.UsedCardsCounter[CardId.KitchenFloor]);
                Dictionary<CardId, int> levels = SpellingDifficultyManager.Instance.DifficultyPerCard;
                Assert.Equal(round < 3 ? 0 : 1, levels == null || !levels.ContainsKey(CardId.KitchenFloor) ? 0 : levels[CardId.KitchenFloor]);
                // The next scan starts the same way StartScanInRoom does, waiting 55 frames after
                // tracking.
                Driver.Press("StartScanButton");
                Assert.True(RunUntil(() => VuforiaHost.IsTracking));
                EngineHost.RunFrames(55);
            }

            // Level 1: two letters to drag, their slots underlined.
            ShowCard("KitchenFloor");
            ConfirmCard("KitchenFloor");
            List<Transform> letters = Letters();
            // At level 1, two letters are draggable, and every slot that has a
            // BackgroundCharacterController shows a gray underline.
            Assert.Equal(2, letters.Count(l => l.CompareTag("Draggable")));
            foreach (Transform slot in Slots().Where(s => s.GetComponent<BackgroundCharacterController>() != null))
            {
                Assert.Equal(BackgroundCharacterController.UnderlineState.Gray, Field<BackgroundCharacterController.UnderlineState>(
                    slot.GetComponent<BackgroundCharacterController>(), "underlineState"));
            }

            // Another card keeps its own level.
            SpellingDifficultyManager.Instance.StartWithCard(CardId.BathRoomFloor);
            int draggableCount;
            bool underlined;
            SpellingDifficultyManager.Instance.ReadSpellingDifficultyParams(out draggableCount, out underlined);
            Assert.Equal(5, draggableCount);
            Assert.False(underlined);
        }

        [Fact]
        public void RefusedCameraAccessShowsThePanelAndGoesBackToThePreviousScene()
        {
            StartScene("HouseSelectionScreen");
            // The previous scene is recorded when the load is tried, before the camera fails to
            // start.
            ARLoader.TryToLoadScene(SceneType.DesignerModeScreen);
            EngineHost.RunFrames(2);
            Assert.Equal(SceneType.HouseSelectionScreen, ARLoader.PreviousScene);

            VuforiaHost.TriggerInitError(VuforiaUnity.InitError.INIT_NO_CAMERA_ACCESS);
            EngineHost.RunFrames(15);
            CameraAccessUI accessUI = UnityEngine.Object.FindObjectOfType<CameraAccessUI>();
            Assert.NotNull(accessUI);
            Transform panel = accessUI.transform.Find("Panel");
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal(Vector3.one, panel.localScale);

            // The OK button at the panel's bottom.
            Driver.Tap(Driver.ScreenWidth / 2f, Driver.ScreenHeight / 2f - 200f);
            EngineHost.RunFrames(2);
            Assert.Equal("HouseSelectionScreen", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        #region Helpers

        private static DesignerModeSceneController Controller
        {
            get { return SceneController.GetCurrentSceneController<DesignerModeSceneController>(); }
        }

        /// <summary>Opens the doors, zooms into the bottom left room and starts the scan.</summary>
        private void StartScanInRoom()
        {
            // Opens the doors, then waits 60 frames before the zoom tap, so the room can be
            // tapped.
            StartScene("DesignerModeScreen");
            TapObject("Doors");
            EngineHost.RunFrames(60);
            TapObject("BottomLeftRoomZoomIn");
            Assert.True(RunUntil(() => IsVisible("StartScanButton")));
            Driver.Press("StartScanButton");
            Assert.True(RunUntil(() => VuforiaHost.IsTracking && IsVisible("FlipCameraButton")));
            // The screen uncovers the camera view 1.2 s later, in half a second.
            EngineHost.RunFrames(55);
        }

        private static void TapObject(string name)
        {
            // Projects through the main camera. GameObject.Find sees only active objects.
            Vector3 point = Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position);
            Driver.Tap(point.x, point.y);
        }

        /// <summary>Shows the card until its model is captured (the confirm button appears).</summary>
        private static ArTarget ShowCard(string card)
        {
            // The card stays shown, so callers hide it themselves, ConfirmCard included.
            VuforiaHost.ShowTarget(card);
            Assert.True(RunUntil(() => IsVisible("ConfirmButton")));
            return GameObject.Find(card).GetComponent<ArTarget>();
        }

        /// <summary>Shows the card and counts the captures that the scan handler raises for it.</summary>
        private static int TimesCaptured(string card)
        {
            int captured = 0;
            // Subscribed before the card shows, so the counted captures are only those during this
            // show and the 30 frames after it.
            UnityEngine.Object.FindObjectOfType<ScanHandler>().OnARTargetCapturedEvent += target => captured++;
            ShowCard(card);
            EngineHost.RunFrames(30);
            return captured;
        }

        /// <summary>Takes the card away, confirms it and waits for the word to break.</summary>
        private static void ConfirmCard(string card)
        {
            // The card is taken away before confirming. The wait lasts up to 150 frames, until
            // ConfirmAction runs and its private state reads WordIsBroken.
            VuforiaHost.HideTarget(card);
            EngineHost.RunFrames(2);
            Driver.Press("ConfirmButton");
            Assert.True(RunUntil(() => Controller.CurrentAction is ConfirmAction && Field<BreakWordActionState>(
                UnityEngine.Object.FindObjectOfType<BreakWordAction>(), "_breakWordActionState") == BreakWordActionState.WordIsBroken, 150));
        }

        private static List<Transform> Letters()
        {
            // Child order is the word's letter order, and Slots follows the same order, so letter
            // i pairs with slot i.
            return GameObject.Find("Characters").transform.Cast<Transform>().ToList();
        }

        private static List<Transform> Slots()
        {
            return GameObject.Find("CharactersBackground").transform.Cast<Transform>().ToList();
        }

        /// <summary>A finger takes the letter (a little above its centre) and lets it go over the slot.</summary>
        private static void DragLetterTo(Transform letter, Transform slot)
        {
            Camera camera = GameObject.Find("SpellingCamera").GetComponent<Camera>();
            Vector3 from = camera.WorldToScreenPoint(letter.position);
            Vector3 to = camera.WorldToScreenPoint(slot.position);
            // The drag starts 20 px above the letter's centre and reaches the slot's centre in 5
            // steps.
            Driver.Drag(from.x, from.y + 20f, to.x, to.y, 5);
        }

        private static bool IsVisible(string elementId)
        {
            // True when any active UIElement has this id. Inactive elements are not found, so they
            // count as hidden.
            return UnityEngine.Object.FindObjectsOfType<UIElement>().Any(e => e.ElementID == elementId);
        }

        private static bool RunUntil(Func<bool> condition, int maxFrames = 90)
        {
            // Checks before each frame, up to maxFrames frames (90 by default), then once more at
            // the end. A condition already true costs no frame.
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                EngineHost.RunFrames(1);
            }
            return condition();
        }

        private static T Field<T>(object target, string name)
        {
            // Only private instance fields declared on the object's own runtime type are found. An
            // unknown name makes GetField return null, and the call throws.
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        #endregion
    }
}
