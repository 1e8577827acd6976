using System;
using System.IO;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Example;

namespace Game.Tests
{
    public class PaintableTests : GameTest
    {
        private readonly ITestOutputHelper _out;
        public PaintableTests(ITestOutputHelper output) { _out = output; EngineHost.LogMessage += (l, t) => _out.WriteLine(l + " " + t); }

        private Vector2 Screen(Vector3 w) { Vector3 s = Camera.main.WorldToScreenPoint(w); return new Vector2(s.x, s.y); }

        [Fact]
        public void Scratch()
        {
            StartScene("PaintableModeScreen");
            _out.WriteLine("cam " + Camera.main.transform.position + " doors " + Screen(new Vector3(8,2,-6.8f)) + " BL " + Screen(new Vector3(3,2.5f,-6.3f)));
            Driver.Tap(960, 290);
            EngineHost.RunFrames(60);
            _out.WriteLine("doors " + HouseController.Instance.DoorsController.CurrentState);
            Vector2 bl = Screen(new Vector3(3,2.5f,-6.3f));
            Driver.Tap(bl.x, bl.y);
            EngineHost.RunFrames(60);
            _out.WriteLine("room " + HouseController.Instance.CurrentRoom + " state " + HouseController.Instance.CurrentHouseState + " cam " + Camera.main.transform.position);
            foreach (GridObject g in HouseController.Instance.CurrentRoom.GridObjects)
                _out.WriteLine(g.name + " " + g.Position + " " + g.transform.position + " screen " + Screen(g.transform.position + new Vector3(g.Size*0.5f, 0.5f, -0.5f)));
            foreach (SmallObject s in HouseController.Instance.CurrentRoom.SmallObjects)
                _out.WriteLine(s.name + " " + s.transform.position + " screen " + Screen(s.transform.position));
            SmallObject juice = HouseController.Instance.CurrentRoom.SmallObjects[0];
            Vector2 from = Screen(juice.transform.position);
            Vector2 to = Screen(new Vector3(4.5f, 0f, -1.5f));
            Driver.Drag(from.x, from.y, to.x, to.y, 10);
            EngineHost.RunFrames(30);
            _out.WriteLine("juice now " + juice.transform.position + " parent " + juice.transform.parent.name);
            GridObject table = HouseController.Instance.CurrentRoom.GridObjects[0];
            from = Screen(table.transform.position + new Vector3(1f, 0.5f, -0.5f));
            Driver.Drag(from.x, from.y, 1900, 540, 20);
            EngineHost.RunFrames(60);
            _out.WriteLine("after edge drag room " + HouseController.Instance.CurrentRoom + " table room " + table.CurrentRoomPosition + " pos " + table.Position + " state " + HouseController.Instance.CurrentHouseState);
            Driver.Press("ZoomOutButton");
            EngineHost.RunFrames(40);
            _out.WriteLine("zoom " + HouseController.Instance.HouseZoomer.zoomState + " state " + HouseController.Instance.CurrentHouseState);
            Driver.Press("BackButton");
            EngineHost.RunFrames(80);
            _out.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " " + ARLoader.CurrentScene);
            foreach (string f in Directory.GetFiles(SavedHousesPath, "*", SearchOption.AllDirectories)) _out.WriteLine(f + " " + new FileInfo(f).Length);
            foreach (UIElement e in UnityEngine.Object.FindObjectsOfType<UIElement>()) _out.WriteLine("ui " + e.ElementID);
        }
    }
}
