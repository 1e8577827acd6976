using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Example;

namespace Game.Tests
{
    public class Scratch3 : HouseSceneTest
    {
        private readonly ITestOutputHelper _out;
        public Scratch3(ITestOutputHelper output) { _out = output; }

        [Fact]
        public void S()
        {
            StartScene("DesignerModeScreen");
            OpenDoors();
            ZoomInto(RoomPosition.BottomLeftRoom);
            GridObject table = InRoom<FurnitureOnGrid>(GridObjectType.Table);
            Vector2 from = OnScreen(table), to = TileOnScreen(1, 4);
            _out.WriteLine("table " + table.transform.position + " from " + from + " to " + to + " cam " + Camera.main.transform.position);
            EngineHost.SetTouches(new Touch(0, from, TouchPhase.Began));
            EngineHost.RunFrames(1);
            for (int i = 1; i <= 20; i++)
            {
                Vector2 p = Vector2.Lerp(from, to, i / 20f);
                EngineHost.SetTouches(new Touch(0, p, TouchPhase.Moved));
                EngineHost.RunFrames(1);
                _out.WriteLine(i + " dragger " + table.ObjectDragger.transform.position + " pos " + table.Position + " dragged " + table.BeingDragged);
            }
        }
    }
}
