using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using Vuforia;

namespace Example
{
    /// <summary>
    /// The engine's part of a run: sets the screen and the save folder, registers the builders, loads a
    /// scene, and turns input lines into touches, UI presses, cards shown to the camera and frames.
    /// </summary>
    public static class Driver
    {
        public const int ScreenWidth = 1920;
        public const int ScreenHeight = 1080;

        /// <summary>
        /// With testers, the Blackboard that the scenes find has testersEnabled set, as a scene's
        /// inspector value would set it: the tester panels are on.
        /// </summary>
        public static void Start(string sceneName, string dataPath, bool testers = false)
        {
            EngineHost.Reset();
            EngineHost.SetScreenSize(ScreenWidth, ScreenHeight);
            EngineHost.SetPersistentDataPath(dataPath);
            if (testers)
            {
                SceneKit.Set(Blackboard.Instance, "testersEnabled", true);
            }
            // The device of a run has a back and a front camera, so the camera can be flipped.
            WebCamTexture.SetDevices(new WebCamDevice("Back Camera", false), new WebCamDevice("Front Camera", true));
            Builders.RegisterAll();
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
            EngineHost.RunFrames(2);
        }

        /// <summary>A finger down at a screen point on one frame and up on the next.</summary>
        public static void Tap(float x, float y, int fingerId = 0)
        {
            Vector2 point = new Vector2(x, y);
            EngineHost.SetTouches(new Touch(fingerId, point, TouchPhase.Began));
            EngineHost.RunFrames(1);
            EngineHost.SetTouches(new Touch(fingerId, point, TouchPhase.Ended));
            EngineHost.RunFrames(2);
        }

        /// <summary>A finger down at one point, moved to another over the given frames, then up.</summary>
        public static void Drag(float x1, float y1, float x2, float y2, int frames, int fingerId = 0)
        {
            Vector2 previous = new Vector2(x1, y1);
            EngineHost.SetTouches(new Touch(fingerId, previous, TouchPhase.Began));
            EngineHost.RunFrames(1);
            for (int i = 1; i <= frames; i++)
            {
                Vector2 point = Vector2.Lerp(new Vector2(x1, y1), new Vector2(x2, y2), (float)i / frames);
                EngineHost.SetTouches(new Touch(fingerId, point, point - previous, TouchPhase.Moved));
                EngineHost.RunFrames(1);
                previous = point;
            }
            EngineHost.SetTouches(new Touch(fingerId, previous, TouchPhase.Ended));
            EngineHost.RunFrames(2);
        }

        /// <summary>Clicks the active UI element with this id, as a finger would; false when there is none.</summary>
        public static bool Press(string elementId)
        {
            foreach (UIElement element in UnityEngine.Object.FindObjectsOfType<UIElement>())
            {
                if (element.ElementID == elementId)
                {
                    EngineHost.RunFrame(() => ExecuteEvents.Execute(element.gameObject,
                        new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler));
                    return true;
                }
            }
            Debug.LogWarning("No active UI element " + elementId);
            return false;
        }

        /// <summary>Runs one input line; false on quit.</summary>
        public static bool Execute(string line)
        {
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return true;
            }
            switch (words[0])
            {
                case "tap":
                    Tap(F(words[1]), F(words[2]));
                    break;
                case "drag":
                    Drag(F(words[1]), F(words[2]), F(words[3]), F(words[4]), words.Length > 5 ? int.Parse(words[5]) : 10);
                    break;
                case "press":
                    Press(words[1]);
                    break;
                case "gui":
                    string label = line.Trim().Substring(3).Trim();
                    if (!GUI.PressButton(label))
                    {
                        Debug.LogWarning("No GUI button " + label);
                    }
                    EngineHost.RunFrames(1);
                    break;
                case "show":
                    VuforiaHost.ShowTarget(words[1]);
                    EngineHost.RunFrames(1);
                    break;
                case "hide":
                    VuforiaHost.HideTarget(words[1]);
                    EngineHost.RunFrames(1);
                    break;
                case "back":
                    EngineHost.SetKeys(KeyCode.Escape);
                    EngineHost.RunFrames(2);
                    break;
                case "camera-denied":
                    VuforiaHost.TriggerInitError(VuforiaUnity.InitError.INIT_NO_CAMERA_ACCESS);
                    EngineHost.RunFrames(1);
                    break;
                case "frames":
                    EngineHost.RunFrames(int.Parse(words[1]));
                    break;
                case "wait":
                    EngineHost.RunFrames(Mathf.CeilToInt(F(words[1]) / EngineHost.FrameStep));
                    break;
                case "pause":
                    EngineHost.ApplicationPause(true);
                    break;
                case "quit":
                    EngineHost.ApplicationQuit();
                    return false;
                default:
                    Console.WriteLine("Unknown input: " + line);
                    break;
            }
            return true;
        }

        private static float F(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }
    }
}
