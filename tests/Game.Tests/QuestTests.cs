/*
 * Plays the quest mode scene through Driver commands. Each test reads the QuestionController's
 * current answer cards, the banner text and which audio clips are playing. The helpers advance the
 * game frame by frame until a condition holds or a time budget, counted at 30 frames per second,
 * runs out. The first card in the answer list is treated as the right answer throughout. Two tests
 * seed UnityEngine.Random, so they depend on the order in which the game draws random numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The quest mode (jobs 20 and 21): truck rounds of questions answered with cards, the house
    /// rounds between them, and the rules the rounds rest on.
    /// </summary>
    public class QuestTests : GameTest
    {
        private static QuestionController Questions
        {
            // Looked up on every access. When no controller exists the lookup gives null, and the
            // properties built on it throw.
            get { return UnityEngine.Object.FindObjectOfType<QuestionController>(); }
        }

        private static List<CardId> Answers
        {
            get { return Questions.m_currentQuestionAnswerCards; }
        }

        private static CardId AWrongCard
        {
            // Picks the first furniture card that is not an answer. First throws if every
            // furniture card answers the question.
            get { return QuestScene.Furniture.First(card => !Answers.Contains(card)); }
        }

        private static string Banner
        {
            get { return UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.name == "QuestText").text; }
        }

        /// <summary>A card's name as the quest words it: split at its capitals, lower case.</summary>
        private static string Words(CardId card)
        {
            // The lookbehind skips the first letter, so only inner capitals get a space:
            // GrandfatherClock becomes Grandfather Clock, then grandfather clock.
            return System.Text.RegularExpressions.Regex.Replace(card.ToString(), "(?<=.)([A-Z])", " $1").ToLowerInvariant();
        }

        private static GameObject Find(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;
        }

        private static bool RunUntil(Func<bool> condition, float seconds = 30f)
        {
            // The budget is seconds x 30 frames, so 30 s allows 900 frames and 5 s allows 150. The
            // condition is checked before each frame and once more at the end.
            for (int frame = 0; frame < seconds * 30f && !condition(); frame++)
            {
                EngineHost.RunFrames(1);
            }
            return condition();
        }

        /// <summary>Until the cards are looked at and the right one would be taken.</summary>
        private static void WaitForTheRightCardToBeTaken()
        {
            // The scan handler is looked up once before waiting. All three conditions must hold
            // together: answers exist, models can show, and the first answer would be accepted.
            ScanHandler scan = UnityEngine.Object.FindObjectOfType<ScanHandler>();
            Assert.True(RunUntil(() => Answers.Count > 0 && scan.bCanShowModel && Questions.CanReceiveAnswers(Answers[0])));
        }

        /// <summary>Until the animal has finished asking, so that any card counts.</summary>
        private static void WaitForAnyCardToBeTaken()
        {
            WaitForTheRightCardToBeTaken();
            // CardId.None is not an answer, so its acceptance means any card counts, including a
            // wrong one.
            Assert.True(RunUntil(() => Questions.CanReceiveAnswers(CardId.None)));
        }

        /// <summary>The card held before the camera until its drawing is taken, then taken away.</summary>
        private static void ShowCard(CardId card, float seconds = 1.5f)
        {
            Driver.Execute("show " + card);
            // The invariant culture keeps the decimal point, so 1.5 is sent as 1.5 and not 1,5 on
            // other locales.
            Driver.Execute("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Driver.Execute("hide " + card);
        }

        private static int PlayingSounds(string clipName)
        {
            // Sources with no clip are skipped, so only clips playing under the given name are
            // counted.
            return UnityEngine.Object.FindObjectsOfType<AudioSource>().Count(s => s.isPlaying && s.clip != null && s.clip.name == clipName);
        }

        [Fact]
        public void ThreeTruckLoadsOfRightCardsGoIntoTheHouseAndThenToModeSelection()
        {
            // A seed whose first question asks for a piece that has a house prefab.
            UnityEngine.Random.InitState(4);
            StartScene("QuestModeScreen");
            QuestHouseAction houseAction = UnityEngine.Object.FindObjectOfType<QuestHouseAction>();
            // The house scene is the parent of the HouseController and starts inactive.
            GameObject houseScene = HouseController.Instance.transform.parent.gameObject;
            Assert.False(houseScene.activeSelf);

            WaitForTheRightCardToBeTaken();
            CardId first = Answers[0];
            Assert.Contains(Words(first), Banner);
            int houseRounds = 0;
            // Each pass either waits out a running house round or answers one question, until the
            // scene is no longer the quest screen.
            while (ARLoader.CurrentScene == SceneType.QuestModeScreen)
            {
                if (houseAction.IsRunning)
                {
                    houseRounds++;
                    Assert.True(houseScene.activeSelf);
                    // Only the first house round checks its piece. The piece's type name must
                    // equal the first answer's card name; the two come from different enums, so
                    // they are compared as strings.
                    if (houseRounds == 1)
                    {
                        Assert.True(RunUntil(() => HouseController.Instance.ElementsInHouseParent.GetComponentInChildren<GridObject>() != null, 5f));
                        Assert.Equal(first.ToString(), HouseController.Instance.ElementsInHouseParent.GetComponentInChildren<GridObject>().GridObjectType.ToString());
                    }
                    Assert.True(RunUntil(() => !houseAction.IsRunning, 20f));
                    continue;
                }
                WaitForTheRightCardToBeTaken();
                ShowCard(Answers[0]);
                Assert.False(QuestModeSceneController.Instance.Truck.IsTruckEmpty());
                // After the truck's last question, the loop waits for either a house round or the
                // move to mode selection before asking again.
                if (Questions.IsTaskFinished())
                {
                    Assert.True(RunUntil(() => houseAction.IsRunning || ARLoader.CurrentScene != SceneType.QuestModeScreen, 15f));
                }
            }
            Assert.Equal(3, houseRounds);
            Assert.Equal(SceneType.ModeSelectionScreen, ARLoader.CurrentScene);
            Assert.Equal("ModeSelectionScreen", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void BackButtonStopsTheCameraAndGoesToModeSelection()
        {
            StartScene("QuestModeScreen");
            WaitForTheRightCardToBeTaken();
            Assert.True(Vuforia.VuforiaHost.CameraStarted);

            // Press returns true when the button was found and pressed. One frame is enough for
            // the scene change and for the camera to stop.
            Assert.True(Driver.Press("BackButton"));
            EngineHost.RunFrames(1);

            Assert.Equal(SceneType.ModeSelectionScreen, ARLoader.CurrentScene);
            Assert.Equal("ModeSelectionScreen", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.False(Vuforia.VuforiaHost.CameraStarted);
        }

        [Fact]
        public void LevelZeroAsksWithAPictureAndThreeQuickRightAnswersRaiseTheLevel()
        {
            // A seed whose fourth question asks for a two-word card.
            UnityEngine.Random.InitState(1);
            StartScene("QuestModeScreen");
            // With seed 1, the first three questions are at level 0: "Find a " wording, with the
            // answer's picture shown.
            for (int question = 0; question < 3; question++)
            {
                WaitForTheRightCardToBeTaken();
                Assert.StartsWith("Find a ", Banner);
                Assert.True(Find("FurniturePictures").transform.Find(Answers[0].ToString()).gameObject.activeSelf);
                ShowCard(Answers[0]);
            }

            // After three right answers the level has risen. The wording becomes "Search for a",
            // the card name is spelled out in the bubble, and the picture is hidden.
            WaitForTheRightCardToBeTaken();
            Assert.Equal(CardId.GrandfatherClock, Answers[0]);
            Assert.Equal("Search for a <color=#EE8E00ff>grandfather clock</color>", Banner);
            Assert.Equal("grandfather clock", Find("BubbleText").GetComponent<Text>().text);
            Assert.False(Find("FurniturePictures").transform.Find(Answers[0].ToString()).gameObject.activeSelf);
        }

        [Fact]
        public void ThreeWrongCardsLightenSkipAndLowerTheLevelAndFiveSkipTheQuestion()
        {
            StartScene("QuestModeScreen");
            for (int question = 0; question < 3; question++)
            {
                WaitForTheRightCardToBeTaken();
                ShowCard(Answers[0]);
            }
            WaitForAnyCardToBeTaken();
            Assert.StartsWith("Search for a ", Banner);
            CardId asked = Answers[0];
            Transform skip = Find("SkipButton").transform;

            // Two wrong cards leave the skip button at scale 1. The third wrong card, held for 1
            // s, grows it past 1.05.
            ShowCard(AWrongCard);
            ShowCard(AWrongCard);
            Assert.Equal(1f, skip.localScale.x);
            ShowCard(AWrongCard, 1f);
            Assert.True(skip.localScale.x > 1.05f);

            // After the fifth wrong card the question is still the same, but no card is accepted.
            // Within 6 s (180 frames) a new question comes in the level-0 "Find a " wording.
            ShowCard(AWrongCard);
            ShowCard(AWrongCard);
            Assert.Equal(asked, Answers[0]);
            Assert.False(Questions.CanReceiveAnswers(CardId.None));
            Assert.True(RunUntil(() => Answers[0] != asked, 6f));
            Assert.StartsWith("Find a ", Banner);
        }

        [Fact]
        public void NoQuestionPlaysOverTheMoveInVoice()
        {
            // The voice tester's PLAY is ignored while the animal is talking.
            StartScene("QuestModeScreen", true);
            // Exactly one of the two move-in clips plays within 5 s.
            Assert.True(RunUntil(() => PlayingSounds("QM_MoveIn_01") + PlayingSounds("QM_MoveIn_02") == 1, 5f));
            // Selects the animal and level in the voice tester, then presses PLAY. While the
            // move-in voice plays, nothing starts.
            Driver.Execute("gui QuestAnimal");
            Driver.Execute("gui Level 1 2");
            Driver.Execute("gui PLAY");
            Assert.Equal(0, PlayingSounds("QM_SearchForA"));

            // After one more second the same PLAY starts exactly one search clip.
            Driver.Execute("wait 1");
            Driver.Execute("gui PLAY");
            Assert.Equal(1, PlayingSounds("QM_SearchForA"));
        }

        [Fact]
        public void SkipButtonAndTapsOnTheAnimalWorkOnlyOnceTheQuestionWasAsked()
        {
            StartScene("QuestModeScreen");
            // A skip pressed before any question is asked leaves the answer list empty.
            Driver.Press("SkipButton");
            Assert.Empty(Answers);

            Assert.True(RunUntil(() => Answers.Count > 0));
            CardId asked = Answers[0];
            // Once asked, but before the animal has finished, a wrong card is refused and a skip
            // keeps the same question.
            Assert.False(Questions.CanReceiveAnswers(AWrongCard));
            Driver.Press("SkipButton");
            Assert.Equal(asked, Answers[0]);

            WaitForAnyCardToBeTaken();
            Driver.Execute("wait 0.5");
            Assert.Equal(0, PlayingSounds("QM_FindA"));
            // The animal's position is projected through the AR camera's child camera, not the
            // main camera.
            Vector2 animal = Find("ARCamera").GetComponentInChildren<Camera>().WorldToScreenPoint(Find("Tao").transform.position);
            Driver.Tap(animal.x, animal.y);
            Assert.Equal(1, PlayingSounds("QM_FindA"));

            // Once any card counts, a skip replaces the question, and the banner names the new
            // answer.
            Driver.Press("SkipButton");
            Assert.NotEqual(asked, Answers[0]);
            Assert.Contains(Words(Answers[0]), Banner);
        }
    }
}
