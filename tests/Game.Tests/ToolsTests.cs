/*
 * Tests the tester panels, the object-creation tools, ServerCaller, the platform Helper and
 * HowToVideoPlayer. Private members are reached through reflection: Call invokes a parameterless
 * method, SceneKit.Set writes fields, and GetNestedType fetches private entry types so that arrays
 * of them can be built. Prefabs are registered with EngineHost as factory functions and read back
 * through Resources.Load. A local Server built on HttpListener holds or answers requests by their
 * count, and RunUntilResult runs frames until a Listener gets the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using DRATEREX.Base.GameSettings;
using DRATEREX.Base.GameSettings.Core;
using DRATEREX.Deploy.Platforms;
using Example;
using UnityEngine;
using UnityEngine.Video;
using Xunit;
using ZenvoRix;

namespace Game.Tests
{
    /// <summary>
    /// Tools and public calls: tester panels (job 25), editor tools (26), ServerCaller (27), the
    /// platform Helper (29) and the how-to video player (30).
    /// </summary>
    public class ToolsTests : GameTest
    {
        /// <summary>Runs a method as its inspector button (or the caller) would.</summary>
        private static void Call(object target, string method)
        {
            // GetMethod is called without parameter types, so it finds a single instance method of
            // that name, public or private. A missing method makes Invoke run on null and throw,
            // and an overloaded name throws AmbiguousMatchException.
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
        }

        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            // Each child is created at a zero local offset under its parent.
            return SceneKit.Object(name, parent.transform, Vector3.zero, components);
        }

        /// <summary>
        /// The mesh has only two vertices and no triangles. Assigning vertices makes Unity
        /// recalculate the bounds, so they span exactly from min to max.
        /// </summary>
        private static Mesh Box(Vector3 min, Vector3 max)
        {
            Mesh mesh = new Mesh();
            mesh.vertices = new Vector3[] { min, max };
            return mesh;
        }

        // ---- job 25: tester panels ----

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TesterPanelsShowAndActOnlyWhenTestersAreEnabled(bool enabled)
        {
            // The example's --testers: the panels that the scenes hold act only with it.
            Directory.CreateDirectory(SavedHousesPath);
            // A saved last id of 4 means a house created with testers enabled gets id 5.
            File.WriteAllText(Path.Combine(SavedHousesPath, "lastID.json"), "{\"lastID\":4}");
            // The second argument turns the tester flag on or off for this scene.
            StartScene("HouseSelectionScreen", enabled);
            Assert.Equal(enabled, GUI.PressButton("New House"));
            // Three frames give the scene change time to take effect before it is checked.
            EngineHost.RunFrames(3);
            // The unpaid version goes on to paintable mode, with the id after the last one made.
            Assert.Equal(enabled ? SceneType.PaintableModeScreen : SceneType.HouseSelectionScreen, ARLoader.CurrentScene);
            // Without testers no house is created, and currentHouseID stays 0.
            Assert.Equal(enabled ? 5 : 0, Blackboard.Instance.currentHouseID);
            if (!enabled)
            {
                // Without testers the scene never changed, so the paintable scene is started
                // directly to check that its panel is inactive too.
                ResetGame();
                StartScene("PaintableModeScreen");
            }

            Assert.Equal(enabled, GUI.PressButton("Go To Room"));
            Assert.Equal(enabled, GUI.PressButton("Top right"));
            Assert.Equal(enabled, GUI.PressButton("Furniture"));
            Assert.Equal(enabled, GUI.PressButton("Sofa"));
            RoomController room = HouseController.Instance.CurrentRoom;
            // The sofa button counts as working only if the current room is the top-right one and
            // holds a Sofa grid object.
            Assert.Equal(enabled, room != null && room.RoomPosition == RoomPosition.TopRightRoom
                && room.GridObjects.Any(g => g.GridObjectType == GridObjectType.Sofa));

            ResetGame();
            StartScene("QuestModeScreen", enabled);
            // The quest's own scan runs from the start.
            ScanHandler scanHandler = UnityEngine.Object.FindObjectOfType<ScanHandler>();
            Assert.Equal(enabled, GUI.PressButton("Stop Scan"));
            // Only the tester panel can stop the scan, so without it the state stays Tracking.
            Assert.Equal(enabled ? ScanState.Deactivated : ScanState.Tracking, scanHandler.CurrentState);
            Assert.Equal(enabled, GUI.PressButton("Start Scan"));
            // The state is Tracking either way: with testers it was restarted, and without them it
            // was never stopped.
            Assert.Equal(ScanState.Tracking, scanHandler.CurrentState);
        }

        // ---- job 26: editor tools ----

        [Fact]
        public void GridObjectCreatorBuildsFurnitureFromAModel()
        {
            EngineHost.RegisterPrefab("Tools/GridObject", () =>
            {
                GameObject root = new GameObject("GridObject");
                Child(root, "Model", typeof(GridObjectModelReference));
                Child(root, "Raycaster", typeof(GridRaycaster));
                // The asserts below look up the Dragger's children by the paths Dragger/dragBox
                // and Dragger/Collider.
                GameObject dragger = Child(root, "Dragger", typeof(GridObjectDragger), typeof(DPDrag));
                Child(dragger, "dragBox", typeof(MeshFilter), typeof(MeshRenderer));
                Child(dragger, "Collider");
                Child(root, "Marker", typeof(PositionMarker));
                Child(root, "CurrentPosition", typeof(CurrentPosition));
                return root;
            });
            EngineHost.RegisterPrefab("Tools/Sofa", () =>
            {
                // Its pivot at its left end, not under its middle.
                GameObject sofa = new GameObject("Sofa", typeof(MeshFilter), typeof(MeshRenderer));
                // The box spans x from 0 to 2, y from 0 to 1 and z from -0.5 to 0.5, so the pivot
                // sits at x = 0.
                sofa.GetComponent<MeshFilter>().sharedMesh = Box(new Vector3(0f, 0f, -0.5f), new Vector3(2f, 1f, 0.5f));
                return sofa;
            });
            EngineHost.RegisterPrefab("Tools/Shadow", () => new GameObject("Shadow"));

            GridObjectCreator creator = new GameObject("Creator").AddComponent<GridObjectCreator>();
            creator.gridObjectPrefab = (GameObject)Resources.Load("Tools/GridObject");
            creator.tileVisualizer = new GameObject("Tile").AddComponent<TileVisualizer>();
            Type entryType = typeof(GridObjectCreator).GetNestedType("ModelAndSize", BindingFlags.NonPublic);
            Array entries = Array.CreateInstance(entryType, 1);
            object entry = Activator.CreateInstance(entryType, true);
            SceneKit.Set(entry, "name", "Sofa");
            SceneKit.Set(entry, "model", (GameObject)Resources.Load("Tools/Sofa"));
            SceneKit.Set(entry, "shadow", (GameObject)Resources.Load("Tools/Shadow"));
            // The size is 2, which the created object reports back as Size.
            SceneKit.Set(entry, "size", 2);
            entries.SetValue(entry, 0);
            // modelList needs an array of the private nested type, so it is built with
            // Array.CreateInstance and written through reflection.
            SceneKit.Set(creator, "modelList", entries);

            Call(creator, "CreateFurniture");

            FurnitureOnGrid sofaObject = UnityEngine.Object.FindObjectsOfType<FurnitureOnGrid>().Single();
            Assert.Equal("Sofa", sofaObject.name);
            Assert.Equal(2, sofaObject.Size);
            Assert.NotNull(sofaObject.GetComponent<SavableFurniture>());
            GridFurnitureModel model = sofaObject.GetComponentInChildren<GridFurnitureModel>();
            Assert.Equal(new Vector3(-1f, 0f, 0f), model.transform.localPosition);
            ModelSkin skin = model.GetComponentInChildren<ModelSkin>();
            // Turned to face the other way, it stands over the middle of its two tiles, its back on the first tile's far edge.
            Bounds bounds = skin.GetComponent<Renderer>().bounds;
            // Unity's Vector3 == compares approximately, which allows for float error in the
            // computed bounds. The extents (1, 0.5, 0.5) are half the mesh's 2 × 1 × 1 size.
            Assert.True(model.transform.position + new Vector3(1f, 0.5f, -0.5f) == bounds.center, "centre " + bounds.center);
            Assert.True(new Vector3(1f, 0.5f, 0.5f) == bounds.extents, "extents " + bounds.extents);
            Assert.True(skin.GetComponent<Rigidbody>().isKinematic);
            Assert.NotNull(skin.GetComponent<GhostShader>());

            Transform drag = sofaObject.transform.Find("Dragger/dragBox");
            Assert.True(drag.GetComponent<BoxCollider>().isTrigger);
            // The dragBox loses its renderer and keeps only its trigger BoxCollider.
            Assert.Null(drag.GetComponent<Renderer>());
            Assert.Equal(LayerMask.NameToLayer("PureInteractable"), drag.gameObject.layer);
            Transform collision = sofaObject.transform.Find("Dragger/Collider");
            Assert.NotNull(collision.GetComponent<GridObjectCollisionCollider>());
            Assert.Equal(LayerMask.NameToLayer("Collision"), collision.gameObject.layer);
            // The shadow instance becomes the first child of the CurrentPosition object.
            Assert.Equal("Shadow(Clone)", sofaObject.GetComponentInChildren<CurrentPosition>().transform.GetChild(0).name);
        }

        [Fact]
        public void SmallObjectCreatorFitsColliderAndRaycasterToTheModel()
        {
            EngineHost.RegisterPrefab("Tools/SmallObject", () =>
            {
                GameObject root = new GameObject("SmallObject", typeof(SmallObject));
                // The ModelSkin is raised 0.2, which the model and raycaster positions below build
                // on.
                Child(root, "ModelSkin", typeof(ModelSkin)).transform.localPosition = new Vector3(0f, 0.2f, 0f);
                Child(root, "Raycaster", typeof(SORaycaster));
                return root;
            });
            EngineHost.RegisterPrefab("Tools/Apple", () =>
            {
                GameObject apple = new GameObject("Apple", typeof(MeshFilter));
                // A 0.5 cube that rests on y = 0, centred in x and z.
                apple.GetComponent<MeshFilter>().sharedMesh = Box(new Vector3(-0.25f, 0f, -0.25f), new Vector3(0.25f, 0.5f, 0.25f));
                return apple;
            });

            SmallObjectCreator creator = new GameObject("Creator").AddComponent<SmallObjectCreator>();
            SceneKit.Set(creator, "smallObjectPrefab", ((GameObject)Resources.Load("Tools/SmallObject")).GetComponent<SmallObject>());
            Type entryType = typeof(SmallObjectCreator).GetNestedType("ModelAndSize", BindingFlags.NonPublic);
            Array entries = Array.CreateInstance(entryType, 1);
            object entry = Activator.CreateInstance(entryType, true);
            SceneKit.Set(entry, "model", (GameObject)Resources.Load("Tools/Apple"));
            SceneKit.Set(entry, "type", SmallObjectType.Apple);
            entries.SetValue(entry, 0);
            SceneKit.Set(creator, "modelList", entries);

            Call(creator, "CreateSmallObject");

            SmallObject apple = UnityEngine.Object.FindObjectsOfType<SmallObject>().Single();
            Assert.Equal("Apple", apple.name);
            Assert.Equal(SmallObjectType.Apple, apple.SmallObjectType);
            Transform model = apple.GetComponentInChildren<ModelSkin>().transform.GetChild(0);
            Assert.Equal(new Vector3(0f, 0.2f, 0f), model.position);
            BoxCollider box = model.GetComponent<BoxCollider>();
            // The collider size equals the mesh bounds, 0.5 on each axis.
            Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), box.size);
            Assert.NotNull(model.GetComponent<SOCollisionCollider>());
            // At the bottom of the model's box, which ModelSkin raises 0.2: its centre (0, 0.45, 0) less half its height.
            Vector3 raycaster = apple.GetComponentInChildren<SORaycaster>().transform.localPosition;
            // == is used rather than Assert.Equal because 0.45 - 0.25 need not come out as exactly
            // 0.2 in float arithmetic.
            Assert.True(new Vector3(0f, 0.2f, 0f) == raycaster, "raycaster at " + raycaster);
        }

        [Fact]
        public void SOPositionAdjusterRecordsAPoseByIdAndPutsItBack()
        {
            SOPositionAdjuster adjuster = new GameObject("Cup").AddComponent<SOPositionAdjuster>();
            adjuster.newId = "shelf";
            adjuster.transform.localPosition = new Vector3(1f, 2f, 3f);
            adjuster.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
            adjuster.transform.localScale = new Vector3(2f, 2f, 2f);
            // Records the current local position, rotation and scale under the id "shelf".
            Call(adjuster, "AddModifyAdjustment");

            adjuster.transform.localPosition = Vector3.zero;
            adjuster.transform.localRotation = Quaternion.identity;
            adjuster.transform.localScale = Vector3.one;
            // An unknown id returns false and leaves the pose untouched.
            Assert.False(adjuster.SetSOPosition("table"));
            Assert.Equal(Vector3.zero, adjuster.transform.localPosition);
            Assert.True(adjuster.SetSOPosition("shelf"));
            Assert.Equal(new Vector3(1f, 2f, 3f), adjuster.transform.localPosition);
            // The angle is compared to 3 decimal places because Euler angles read back from a
            // quaternion can be slightly off, such as 89.99999.
            Assert.Equal(90f, adjuster.transform.localEulerAngles.y, 3);
            Assert.Equal(new Vector3(2f, 2f, 2f), adjuster.transform.localScale);

            Call(adjuster, "Remove");
            // After Remove the list is empty, so the single recorded entry is gone.
            Assert.Empty(adjuster.adjustments);
        }

        // ---- job 27: ServerCaller ----

        private sealed class Listener : IServerListener
        {
            public string Result;
            /// <summary>
            /// State is nullable so that null can mean "no callback yet"; RunUntilResult loops on
            /// that.
            /// </summary>
            public ServerCaller.CallState? State;

            public void DoReceiveServerCallerResult(string result, ServerCaller.CallState state)
            {
                Result = result;
                State = state;
            }
        }

        /// <summary>
        /// A local HTTP server that holds every request before the answerFrom-th (so the caller
        /// sees no progress), answers the later ones with status and reply, and records bodies.
        /// </summary>
        private sealed class Server : IDisposable
        {
            private readonly HttpListener _http = new HttpListener();
            /// <summary>
            /// Contexts held here are never answered or closed, so the client's request stays open
            /// with no response.
            /// </summary>
            private readonly List<HttpListenerContext> _held = new List<HttpListenerContext>();
            public readonly List<string> Bodies = new List<string>();
            public readonly List<string> ContentTypes = new List<string>();
            public readonly string Url;

            public Server(int answerFrom, int status, string reply)
            {
                // Binding to port 0 lets the system pick a free port. The probe is stopped again
                // so that HttpListener can take that port.
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                // HttpListener requires the prefix to end with "/".
                Url = "http://127.0.0.1:" + port + "/score/";
                _http.Prefixes.Add(Url);
                _http.Start();
                // The thread is a background thread, so it does not keep the test process alive.
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            // GetContext blocks until a request arrives. Once Dispose closes the
                            // listener it throws, and the catch ends the loop.
                            HttpListenerContext context = _http.GetContext();
                            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                            // Bodies also serves as the lock shared with the Requests getter on
                            // the test thread.
                            lock (Bodies)
                            {
                                Bodies.Add(body);
                                ContentTypes.Add(context.Request.ContentType);
                                // For example, with answerFrom 2 the first request is held (a
                                // count of 1 is below 2) and the second is answered.
                                if (Bodies.Count < answerFrom)
                                {
                                    _held.Add(context);
                                    continue;
                                }
                            }
                            context.Response.StatusCode = status;
                            byte[] bytes = Encoding.UTF8.GetBytes(reply);
                            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                            context.Response.Close();
                        }
                    }
                    catch (Exception)
                    {
                        // Closed.
                    }
                }) { IsBackground = true }.Start();
            }

            public int Requests
            {
                get { lock (Bodies) { return Bodies.Count; } }
            }

            public void Dispose()
            {
                // Closing the listener unblocks GetContext on the server thread, which then leaves
                // its loop.
                _http.Close();
            }
        }

        /// <summary>Runs frames until the listener has its result, at most 15 s of wall clock; a frame takes 10 ms or more, so a stuck call (5 s of game time) is 1.5 s of real time.</summary>
        private static void RunUntilResult(Listener listener)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // The loop stops as soon as the callback sets State, or when the 15 s wall-clock limit
            // runs out.
            while (listener.State == null && watch.Elapsed < TimeSpan.FromSeconds(15))
            {
                EngineHost.RunFrames(1);
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void ServerCallerPostsJsonAndReportsTheReplyToItsOneListener()
        {
            using (Server server = new Server(1, 200, "{\"saved\":true}"))
            {
                Listener listener = new Listener();
                Listener second = new Listener();
                ServerCaller.GetCaller().CallServer(server.Url, "{\"house\":3}", listener);
                // The second call is made while the first is still in flight. The asserts show it
                // is neither sent nor answered.
                ServerCaller.GetCaller().CallServer(server.Url, "{\"house\":4}", second);
                RunUntilResult(listener);

                Assert.Equal(ServerCaller.CallState.Successed, listener.State);
                Assert.Equal("{\"saved\":true}", listener.Result);
                Assert.Equal("{\"house\":3}", server.Bodies[0]);
                // The request body is sent with the content type "text/json".
                Assert.Equal("text/json", server.ContentTypes[0]);
                Assert.DoesNotContain("{\"house\":4}", server.Bodies);
                Assert.Null(second.State);
            }
        }

        [Theory]
        [InlineData(2, 200, ServerCaller.CallState.Successed)]
        [InlineData(3, 200, ServerCaller.CallState.Failed)]
        [InlineData(1, 500, ServerCaller.CallState.Failed)]
        public void ServerCallerRetriesOnceWhenStuckAndFailsOnErrors(int answerFrom, int status, ServerCaller.CallState expected)
        {
            using (Server server = new Server(answerFrom, status, "{\"saved\":true}"))
            {
                Listener listener = new Listener();
                ServerCaller.GetCaller().CallServer(server.Url, "{\"house\":3}", listener);
                RunUntilResult(listener);

                Assert.Equal(expected, listener.State);
                // Tracing each case: with answerFrom 1 the first request is answered; with 2 the
                // first is held and the single retry succeeds; with 3 both are held and the call
                // fails after two requests. A 500 reply fails without a retry, leaving one
                // request.
                Assert.Equal(answerFrom == 1 ? 1 : 2, server.Requests);
            }
        }

        // ---- job 29: platform Helper ----

        [Fact]
        public void HelperResolvesAPlatformClassByNameInTheBaseNamespaceThenOthers()
        {
            // A platform is resolved from its class name alone.
            Assert.IsType<Windows10>(Helper.GetPlatform("Windows10"));
            IPlatform huawei = Helper.GetPlatform("Huawei");
            Assert.IsType<DRATEREX.Deploy.Platforms.Others.Huawei>(huawei);
            Assert.Equal("Huawei", Helper.GetPlatformName(huawei));
            // An unknown name throws ArgumentException or one of its subclasses.
            Assert.ThrowsAny<ArgumentException>(() => Helper.GetPlatform("Amiga"));
        }

        // ---- job 30: how-to video ----

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void HowToVideoPlaysWithSoundOnlyWhenMusicIsOnFadesOutAtTheEndAndPlaysAgain(bool music)
        {
            // The music setting is fixed before the player is built. The finally block restores it
            // to on so that later tests start with music.
            DPGameSettings.Instance.SetModuleState(DPGameSettingsModuleType.MUSIC, music);
            try
            {
                GameObject screen = new GameObject("HowToVideo", typeof(AudioSource));
                VideoPlayer video = screen.AddComponent<VideoPlayer>();
                // The player's sound comes from an AudioSource on the same object as the
                // VideoPlayer.
                AudioSource sound = screen.GetComponent<AudioSource>();
                sound.clip = Resources.Load<AudioClip>("HowTo");
                HowToVideoPlayer player = new HowToVideoPlayer(video);
                int started = 0;
                int finished = 0;
                player.OnVideoStarted += () => started++;
                player.OnVideoFinished += () => finished++;

                player.Play();
                EngineHost.RunFrames(1);
                // After one frame the start event has fired exactly once, and the sound plays only
                // when music is on.
                Assert.Equal(1, started);
                Assert.True(player.IsPlaying() && video.isPlaying);
                Assert.Equal(music, sound.isPlaying);

                // The placeholder video lasts 1 s; the fade then takes about 1 s more.
                EngineHost.RunFrames(45);
                // 45 frames in, the fade has begun but not finished: alpha lies strictly between
                // 0.05 and 1.
                Assert.True(video.targetCameraAlpha < 1f && video.targetCameraAlpha > 0.05f);
                Assert.Equal(0, finished);
                // After 75 frames in total the fade is over and the finished event has fired once.
                EngineHost.RunFrames(30);
                Assert.Equal(1, finished);
                Assert.False(player.IsPlaying());
                // At the end the video is disabled and stopped, and the sound is stopped with its
                // volume faded below 0.1.
                Assert.False(video.enabled || video.isPlaying || sound.isPlaying);
                Assert.True(sound.volume < 0.1f);

                // Played again, it shows and sounds as the first time.
                player.Play();
                EngineHost.RunFrames(1);
                // Playing again restores full alpha and full volume rather than keeping the faded
                // values.
                Assert.True(video.isPlaying && video.targetCameraAlpha == 1f && sound.volume == 1f);
                Assert.Equal(music, sound.isPlaying);
            }
            finally
            {
                DPGameSettings.Instance.SetModuleState(DPGameSettingsModuleType.MUSIC, true);
            }
        }
    }
}
