/*
 * Checks, in the designer scene, that tapping the kitchen window's pane opens it and that tapping
 * a curtain closes the curtains and fades the room light from white to gray over several frames.
 * After quitting, both the saved window data and a restarted scene must keep the opened window,
 * the closed curtains and the gray light.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The window with curtains of each room (the kitchen's a KitchenWindow); the default houses
    /// start with the windows closed and the curtains open.
    /// </summary>
    public class WindowTests : HouseSceneTest
    {
        [Fact]
        public void TappedWindowOpensCurtainsCloseAndDimTheRoomAndTheStateIsSaved()
        {
            StartScene("DesignerModeScreen");
            OpenDoors();
            ZoomInto(RoomPosition.BottomLeftRoom);
            KitchenWindow window = (KitchenWindow)Room.Windows.Single();
            Assert.Equal(WindowState.Closed, window.WindowState);
            Assert.Equal(Color.white, Room.GetRoomLight());

            // The window state is read only after 40 frames have run.
            Tap(OnScreen(window.transform.Find("Pane").position));
            EngineHost.RunFrames(40);
            Assert.Equal(WindowState.Opened, window.WindowState);

            // Closing the only curtains of the room fades its light from white to gray.
            Tap(OnScreen(window.transform.Find("Curtains/LeftCurtain").position));
            // The curtain state changes at once, but the light is still fading in later frames.
            Assert.Equal(CurtainState.Closed, window.CurtainState);
            EngineHost.RunFrames(10);
            Color fading = Room.GetRoomLight();
            // After 10 frames, red lies strictly between white and gray, so the change is gradual
            // rather than a jump.
            Assert.True(fading.r < Color.white.r && fading.r > Color.gray.r);
            EngineHost.RunFrames(30);
            Assert.Equal(Color.gray, Room.GetRoomLight());
            EngineHost.ApplicationQuit();

            WindowData saved = SavedHouse().RoomDataList.First(r => r.RoomPosition == RoomPosition.BottomLeftRoom).WindowDataList.Single();
            // The saved window ID equals the room position's enum value.
            Assert.Equal((int)RoomPosition.BottomLeftRoom, saved.ID);
            Assert.Equal(WindowState.Opened, saved.WindowState);
            Assert.Equal(CurtainState.Closed, saved.CurtainState);

            Restart("DesignerModeScreen");
            RoomController kitchen = House.GetRoomByPosition(RoomPosition.BottomLeftRoom);
            KitchenWindow loaded = (KitchenWindow)kitchen.Windows.Single();
            Assert.Equal(WindowState.Opened, loaded.WindowState);
            Assert.Equal(CurtainState.Closed, loaded.CurtainState);
            Assert.Equal(Color.gray, kitchen.GetRoomLight());
            // The top-left room stays white, so the dimming affects only the kitchen.
            Assert.Equal(Color.white, House.GetRoomByPosition(RoomPosition.TopLeftRoom).GetRoomLight());
            Assert.Empty(Errors);
        }
    }
}
