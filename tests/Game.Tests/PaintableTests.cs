/*
 * Tests PaintableModeScreen's inventory: opening it, picking a card so that its model is shown
 * painted on a rotator, turning it with a swipe and confirming back to the house action, then
 * backing out of the inventory and the house to house selection, which saves the house. EnterARoom
 * starts the scene, opens the doors and zooms into the top right room. Visible and CurrentAction
 * read the scene's state between driver presses.
 */
using System.IO;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// PaintableModeScreen, the unpaid version's house: the house action and the inventory of cards,
    /// whose models are shown painted on a rotator. The cards lie side by side in the middle of the
    /// screen: Bed, Television, Richy.
    /// </summary>
    public class PaintableTests : HouseSceneTest
    {
        /// <summary>
        /// Screen point tapped to pick the Television card, the middle one of the three.
        /// </summary>
        private static readonly Vector2 TelevisionCard = new Vector2(960f, 540f);

        private static bool Visible(string elementId)
        {
            // GameObject.Find returns only active objects, so an element that is missing or
            // inactive counts as not visible.
            GameObject element = GameObject.Find(elementId);
            return element != null && element.activeInHierarchy;
        }

        private static TAction CurrentAction
        {
            // Reads the action currently run by the house scene's controller, which the tests
            // compare by type.
            get { return SceneController.GetCurrentSceneController<HouseSceneController>().CurrentAction; }
        }

        private void EnterARoom()
        {
            StartScene("PaintableModeScreen");
            OpenDoors();
            ZoomInto(RoomPosition.TopRightRoom);
        }

        [Fact]
        public void APickedCardIsShownPaintedOnTheRotatorUntilConfirmed()
        {
            EnterARoom();
            Assert.True(Driver.Press("InventoryButton"));
            Assert.IsType<InventoryAction>(CurrentAction);
            Assert.True(Visible("InventoryPanel"));
            Assert.False(Visible("InventoryButton"));

            Tap(TelevisionCard);
            InventoryElement card = GameObject.Find("CardTelevision").GetComponent<InventoryElement>();
            // The rotator is found as a sibling of ModelOwner, under the same parent.
            Transform holder = Object.FindObjectOfType<ModelOwner>().transform.parent.Find("ShowModelRotator/Television");
            Assert.NotNull(holder);
            // The model's material must use the card's own Paint texture as _MainTex.
            Assert.Same(card.Paint, holder.Find("Model").GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex"));
            Assert.True(Visible("ConfirmButton"));
            Assert.True(GameObject.Find("ShowCamera").GetComponent<Camera>().enabled);

            // A swipe turns the model.
            Driver.Drag(800f, 300f, 1100f, 300f, 10);
            // Rotation is checked on the holder's parent, which is the rotator that the swipe
            // turns.
            Assert.NotEqual(Quaternion.identity, holder.parent.rotation);

            Assert.True(Driver.Press("ConfirmButton"));
            Assert.IsType<HouseAction>(CurrentAction);
            // After confirming, the holder's parent is ModelOwner, so the model has left the
            // rotator.
            Assert.Equal("ModelOwner", holder.parent.name);
            Assert.False(Visible("InventoryPanel"));
            Assert.False(GameObject.Find("ShowCamera").GetComponent<Camera>().enabled);
            // The house needs a few frames to settle back to Idle before the inventory button
            // shows again.
            EngineHost.RunFrames(5);
            Assert.Equal(HouseState.Idle, House.CurrentHouseState);
            Assert.True(Visible("InventoryButton"));
            Assert.Empty(Errors);
        }

        [Fact]
        public void BackLeavesTheInventoryThenTheHouseWhichIsSaved()
        {
            EnterARoom();
            Assert.True(Driver.Press("InventoryButton"));
            Assert.True(Driver.Press("BackButton"));
            Assert.IsType<HouseAction>(CurrentAction);
            Assert.False(Visible("InventoryPanel"));
            // The first Back only closes the inventory and leaves the scene unchanged.
            Assert.Equal("PaintableModeScreen", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            Assert.True(Driver.Press("ZoomOutButton"));
            // Frames are run after zooming out, and again after Back, so that the transition to
            // house selection can finish.
            EngineHost.RunFrames(40);
            Assert.True(Driver.Press("BackButton"));
            EngineHost.RunFrames(60);
            Assert.Equal("HouseSelectionScreen", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.True(File.Exists(Path.Combine(HouseFolder, "content.json")));
            Assert.True(File.Exists(Path.Combine(HouseFolder, "picture.png")));
            // Leaving the house sets the game version to ObjectVersion.
            Assert.Equal(GameVersion.ObjectVersion, Blackboard.Instance.currentGameVersion);
            Assert.Empty(Errors);
        }
    }
}
