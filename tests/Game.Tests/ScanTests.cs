using System;
using System.IO;
using UnityEngine;
using Vuforia;
using Xunit;
using Xunit.Abstractions;
using Example;

namespace Game.Tests
{
    public class ScanTests : GameTest
    {
        private readonly ITestOutputHelper _out;
        public ScanTests(ITestOutputHelper output) { _out = output; EngineHost.LogMessage += (l, t) => _out.WriteLine(l + " " + t); }

        private Vector2 Screen(Vector3 w) { Vector3 s = Camera.main.WorldToScreenPoint(w); return new Vector2(s.x, s.y); }

        private void State(string what)
        {
            DesignerModeSceneController c = SceneController.GetCurrentSceneController<DesignerModeSceneController>();
            _out.WriteLine("== " + what + " t=" + Time.time + " action " + (c.CurrentAction == null ? "null" : c.CurrentAction.name) + " cam " + VuforiaHost.CameraStarted + " tracking " + VuforiaHost.IsTracking + " room " + HouseController.Instance.CurrentRoom);
            foreach (UIElement e in UnityEngine.Object.FindObjectsOfType<UIElement>()) _out.WriteLine("  ui " + e.ElementID);
        }

        [Fact]
        public void Scratch()
        {
            StartScene("DesignerModeScreen");
            _out.WriteLine("doors " + Screen(new Vector3(8,2,-6.8f)) + " BL " + Screen(new Vector3(3,2.5f,-6.3f)));
            State("start");
            Driver.Tap(960, 289);
            EngineHost.RunFrames(60);
            Vector2 bl = Screen(new Vector3(3,2.5f,-6.3f));
            Driver.Tap(bl.x, bl.y);
            EngineHost.RunFrames(60);
            State("in room");
            Driver.Press("StartScanButton");
            EngineHost.RunFrames(90);
            State("scan");
            VuforiaHost.ShowTarget("Bed");
            for (int i = 0; i < 40; i++) { EngineHost.RunFrames(1); ExtractTexturePanel p = UnityEngine.Object.FindObjectOfType<ExtractTexturePanel>(); if (i % 5 == 0) _out.WriteLine("f" + i + " panel " + (p != null ? p.name : "none")); }
            ArTarget bed = GameObject.Find("Bed").GetComponent<ArTarget>();
            State("shown bed");
            _out.WriteLine("model active " + bed.Model.gameObject.activeSelf + " tex " + bed.GetRendererController().GetTextureWithFilter("_MainTex", "_AR") + " scale " + bed.Model.localScale);
            VuforiaHost.HideTarget("Bed");
            EngineHost.RunFrames(60);
            _out.WriteLine("model parent " + bed.Model.parent.name + " pos " + bed.Model.position);
            Driver.Press("ConfirmButton");
            EngineHost.RunFrames(90);
            State("confirm");
            Camera sc = GameObject.Find("SpellingCamera").GetComponent<Camera>();
            Transform chars = GameObject.Find("Characters").transform;
            foreach (Transform c in chars) { Vector3 sp = sc.WorldToScreenPoint(c.position); _out.WriteLine("char " + c.name + " " + c.tag + " " + c.position + " screen " + sp); }
            foreach (Transform c in chars)
            {
                Vector3 sp = sc.WorldToScreenPoint(c.position);
                Driver.Drag(sp.x, sp.y + 20, sp.x, sp.y, 5);
                _out.WriteLine("after drag " + c.name + " " + c.position + " " + c.gameObject.layer);
            }
            for (int i = 0; i < 8; i++) { EngineHost.RunFrames(30); State("after drags " + i); }
            foreach (string f in Directory.GetFiles(SavedHousesPath, "*", SearchOption.AllDirectories)) _out.WriteLine(f + " " + new FileInfo(f).Length);
            foreach (GridObject g in HouseController.Instance.CurrentRoom.GridObjects) _out.WriteLine("grid " + g.name);
        }
    }
}
