/*
 * Runs the Start scene and checks the splash sequence, how animals respond to taps, and the
 * background objects that move without input. Helpers look up objects by name among all loaded
 * transforms, turn an object's world position into a screen tap, and count the playing audio
 * sources that hold a given clip. Time moves forward either through the driver's "wait" command,
 * in seconds, or through EngineHost.RunFrames, one frame per call. Each test starts the scene
 * fresh before it looks anything up.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Start scene: the splash (job 22) and the scene furniture that runs by itself (job 23).
    /// </summary>
    public class StartTests : GameTest
    {
        private static void Wait(float seconds)
        {
            // InvariantCulture writes a value such as 1.5 with a decimal point, whatever the
            // machine's culture is.
            Driver.Execute("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        private static GameObject Find(string name)
        {
            // Searching Transforms finds any active object with the name, whatever components it
            // has. First throws when nothing matches, and with duplicate names the result depends
            // on the search order.
            return Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;
        }

        private static Vector2 ScreenPoint(GameObject gameObject)
        {
            // WorldToScreenPoint returns depth in z, and the implicit conversion to Vector2 drops
            // it, leaving only the pixel x and y.
            return Camera.main.WorldToScreenPoint(gameObject.transform.position);
        }

        private static void TapOn(GameObject gameObject)
        {
            Vector2 point = ScreenPoint(gameObject);
            Driver.Tap(point.x, point.y);
        }

        private static int PlayingSounds(GameObject owner, string clipName)
        {
            // GetComponentsInChildren also includes the owner's own sources. Sources without a
            // clip are skipped, so the name check never reads a null clip.
            return owner.GetComponentsInChildren<AudioSource>().Count(s => s.isPlaying && s.clip != null && s.clip.name == clipName);
        }

        private static bool InState(Animator animator, string state)
        {
            // Only layer 0, the base layer, is checked, so a matching state on any other layer
            // would not count.
            return animator.GetCurrentAnimatorStateInfo(0).IsName(state);
        }

        [Fact]
        public void SplashPlaysHouseAnimalsAndLogoAndATappedAnimalSaysHi()
        {
            StartScene("Start");
            GameObject splash = Find("SplashScreen");
            Animation house = Find("House").GetComponent<Animation>();
            // Before any waiting, the house animation is held at speed 0 while the splash sound is
            // already playing.
            Assert.Equal(0f, house["SplashScreen"].speed);
            Assert.Equal(1, PlayingSounds(splash, "Splash Screen"));

            Wait(1.5f);
            Assert.Equal(1f, house["SplashScreen"].speed);
            GameObject tao = Find("Tao");
            // Tapping Tao greets with Tao's sound only, and Richy stays silent, so a tap reaches
            // just the animal under it.
            TapOn(tao);
            Assert.True(InState(tao.GetComponent<Animator>(), "SayHi"));
            Assert.Equal(1, PlayingSounds(tao, "HiTao"));
            Assert.Equal(0, PlayingSounds(Find("Richy"), "HiRichy"));

            // At 5 s in total, the logo, its particles and its squeeze sound have all started.
            Wait(3.5f);
            Assert.True(Find("Logo").activeSelf);
            Assert.True(Find("LogoParticles_01").GetComponent<ParticleSystem>().isPlaying);
            Assert.Equal(1, PlayingSounds(splash, "LogoSqueeze"));
        }

        [Fact]
        public void AnimalsTakeTapsOnlyAfterTheirEntranceAndNotWhileGreeting()
        {
            StartScene("Start");
            GameObject meiMei = Find("MeiMei");
            // This tap comes during the entrance, before 1.5 s, and gives no greeting.
            TapOn(meiMei);
            Assert.Equal(0, PlayingSounds(meiMei, "HiMeiMei"));

            Wait(1.5f);
            TapOn(meiMei);
            // The second tap lands while the first greeting is still running, so the count of
            // HiMeiMei sounds stays at one.
            TapOn(meiMei);
            Assert.Equal(1, PlayingSounds(meiMei, "HiMeiMei"));

            Wait(1.2f);
            // 1.2 s later the animal is still in SayHi, and this tap adds no second sound.
            TapOn(meiMei);
            Assert.Equal(1, PlayingSounds(meiMei, "HiMeiMei"));
            Assert.True(InState(meiMei.GetComponent<Animator>(), "SayHi"));
        }

        [Fact]
        public void TrucksTreesCloudsAndTheEventSystemKeeperRunByThemselves()
        {
            StartScene("Start");
            Transform backgroundTruck = Find("TruckBackground").transform;
            Transform tree = Find("Tree_01").transform;
            Transform cloud = Find("Cloud_01").transform;
            float truckX = backgroundTruck.position.x;
            float cloudX = cloud.position.x;

            Wait(1f);
            Assert.True(backgroundTruck.position.x > truckX + 5f);
            // DeltaAngle maps eulerAngles, which run from 0 to 360, into -180 to 180, so a lean of
            // 359° counts as a 1° sway.
            Assert.True(Mathf.Abs(Mathf.DeltaAngle(0f, tree.eulerAngles.z)) > 1f);
            Assert.InRange(cloud.position.x - cloudX, 0.2f, 0.4f);

            // One frame after current is cleared, the scene's EventSystem puts itself back.
            EventSystem.current = null;
            EngineHost.RunFrames(1);
            Assert.Same(Find("EventSystem").GetComponent<EventSystem>(), EventSystem.current);

            // Two round trips (10 s each way, 2 to 9 s of wait at each end) end where they began, a
            // frame's move (0.2) left of the first reading.
            List<float> leftwardPassEnds = new List<float>();
            float lastX = backgroundTruck.position.x;
            bool goingLeft = false;
            // The cap of 30 * 80 frames covers two round trips with the longest waits: 2 × (10 +
            // 10 + 9 + 9) = 76 s.
            for (int frame = 0; frame < 30 * 80 && leftwardPassEnds.Count < 2; frame++)
            {
                EngineHost.RunFrames(1);
                float x = backgroundTruck.position.x;
                // A leftward pass ends on the first frame where x stops falling, so the previous x
                // is the turning point. For example, the run 3.0, 2.8, 2.8 records 2.8.
                if (goingLeft && x >= lastX)
                {
                    leftwardPassEnds.Add(lastX);
                }
                goingLeft = x < lastX;
                lastX = x;
            }
            Assert.Equal(2, leftwardPassEnds.Count);
            // Each turning point must lie within 0.01 of truckX - 0.2.
            Assert.All(leftwardPassEnds, end => Assert.InRange(end, truckX - 0.21f, truckX - 0.19f));
        }

        [Fact]
        public void TruckSpawnersTakeTurnsDrivingTheirTrucksAcross()
        {
            StartScene("Start");
            Transform spawnerA = Find("TrucksSpawnerA").transform;
            Transform spawnerB = Find("TrucksSpawnerB").transform;

            // One wave: up to 4 s of delay and 5 s of driving; the other spawner's wave follows.
            float furthestA = 0f;
            float furthestB = 0f;
            // Runs 30 * 20 frames and keeps the largest distance seen, because trucks may be
            // deactivated after they arrive.
            for (int frame = 0; frame < 30 * 20; frame++)
            {
                EngineHost.RunFrames(1);
                furthestA = Mathf.Max(furthestA, Furthest(spawnerA));
                furthestB = Mathf.Max(furthestB, Furthest(spawnerB));
            }
            // A distance of about 40 units for each spawner shows that both drove a full wave
            // within the time.
            Assert.InRange(furthestA, 39.9f, 40.1f);
            Assert.InRange(furthestB, 39.9f, 40.1f);
        }

        private static float Furthest(Transform spawner)
        {
            // Inactive trucks are skipped, so with no active truck the result is 0.
            float furthest = 0f;
            foreach (Transform truck in spawner)
            {
                if (truck.gameObject.activeSelf)
                {
                    // The distance is measured from the spawner shifted by the truck's local z, so
                    // a truck's lane offset is not counted as travel.
                    furthest = Mathf.Max(furthest, Vector3.Distance(truck.position, spawner.position + new Vector3(0f, 0f, truck.localPosition.z)));
                }
            }
            return furthest;
        }

        [Fact]
        public void ACloudPastTheEndPointWrapsBackByTheWholeSpan()
        {
            StartScene("Start");
            Transform cloud = Find("Cloud_02").transform;
            float end = Find("CloudsEnd").transform.position.x;
            // The cloud is placed 0.001 short of the end, so one frame's drift carries it past.
            cloud.position = new Vector3(end - 0.001f, cloud.position.y, cloud.position.z);

            EngineHost.RunFrames(1);

            float start = Find("CloudsStart").transform.position.x;
            // After the wrap it lies within 0.02 past the start, which shows it moved back by the
            // whole span and kept its small overshoot.
            Assert.InRange(cloud.position.x, start, start + 0.02f);
        }
    }
}
