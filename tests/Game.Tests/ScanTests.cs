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
            if (Directory.Exists(SavedHousesPath)) foreach (string f in Directory.GetFiles(SavedHousesPath, "*", SearchOption.AllDirectories)) _out.WriteLine(f + " " + new FileInfo(f).Length);
            foreach (GridObject g in HouseController.Instance.CurrentRoom.GridObjects) _out.WriteLine("grid " + g.name + " " + g.Position + " " + g.transform.position + " screen " + Screen(g.transform.position + new Vector3(g.Size * 0.5f, 0.5f, -0.5f)) + " tex " + g.GetARTexture());
            _out.WriteLine("state " + HouseController.Instance.CurrentHouseState + " target screen " + Screen(new Vector3(1f, 0f, -3.5f)));
            GridObject nb = HouseController.Instance.CurrentRoom.GridObjects[2];
            Vector2 from = Screen(nb.transform.position + new Vector3(nb.Size * 0.5f, 0.5f, -0.5f));
            Vector2 to = Screen(new Vector3(1f, 0f, -3.5f));
            Driver.Drag(from.x, from.y, to.x, to.y, 10);
            EngineHost.RunFrames(60);
            _out.WriteLine("after place " + nb.Position + " state " + HouseController.Instance.CurrentHouseState);
            State("placed");
        }

        private void EnterRoomAndScan()
        {
            StartScene("DesignerModeScreen");
            Driver.Tap(960, 289);
            EngineHost.RunFrames(60);
            Driver.Tap(560, 340);
            EngineHost.RunFrames(60);
            Driver.Press("StartScanButton");
            EngineHost.RunFrames(90);
        }

        [Fact]
        public void Scratch2()
        {
            EnterRoomAndScan();
            VuforiaHost.ShowTarget("KitchenFloor");
            EngineHost.RunFrames(30);
            State("floor shown");
            Driver.Press("FlipCameraButton");
            _out.WriteLine("dir " + CameraDevice.Instance.GetCameraDirection());
            EngineHost.RunFrames(90);
            _out.WriteLine("dir " + CameraDevice.Instance.GetCameraDirection() + " pref " + PlayerPrefs.GetInt("AR_CAMERA_FRONT_ON"));
            State("flipped");
            Driver.Press("BackButton");
            EngineHost.RunFrames(60);
            State("back");
            Driver.Press("StartScanButton");
            EngineHost.RunFrames(90);
            State("scan again");
            VuforiaHost.HideTarget("KitchenFloor");
            VuforiaHost.ShowTarget("Tao");
            EngineHost.RunFrames(60);
            State("tao");
            Driver.Press("ConfirmButton");
            EngineHost.RunFrames(90);
            State("confirm tao");
            Driver.Press("ConfirmButton");
            for (int i = 0; i < 5; i++) { EngineHost.RunFrames(30); State("after confirm " + i); }
            foreach (GridObject g in HouseController.Instance.CurrentRoom.GridObjects) _out.WriteLine("grid " + g.name + " " + g.Position + " tex " + g.GetARTexture());
        }

        [Fact]
        public void Scratch3()
        {
            EnterRoomAndScan();
            Renderer floor = HouseController.Instance.CurrentRoom.transform.Find("Floor").GetComponentInChildren<Renderer>();
            _out.WriteLine("floor tex " + floor.material.GetTexture("_MainTex"));
            VuforiaHost.ShowTarget("LivingRoomFloor");
            EngineHost.RunFrames(30);
            Driver.Press("ConfirmButton");
            EngineHost.RunFrames(90);
            State("confirm floor");
            foreach (Transform c in GameObject.Find("Characters").transform) _out.WriteLine("char " + c.name + " " + c.tag + " " + c.position);
            Driver.Press("ConfirmButton");
            for (int i = 0; i < 4; i++) { EngineHost.RunFrames(30); State("after confirm " + i); }
            _out.WriteLine("floor tex " + floor.material.GetTexture("_MainTex"));
            VuforiaHost.TriggerInitError(VuforiaUnity.InitError.INIT_NO_CAMERA_ACCESS);
            EngineHost.RunFrames(30);
            CameraAccessUI ui = UnityEngine.Object.FindObjectOfType<CameraAccessUI>();
            _out.WriteLine("access ui " + ui + " panel " + ui.transform.Find("Panel").gameObject.activeSelf + " scale " + ui.transform.Find("Panel").localScale);
        }
    }
}