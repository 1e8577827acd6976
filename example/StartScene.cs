using System;
using System.Collections.Generic;
using Code.Utils;
using SVGImporter;
using UnityEngine;
using UnityEngine.EventSystems;
using ZenvoRix;

namespace Example
{
    /// <summary>
    /// The Start (splash) scene: the house, the animals and the logo of the splash, and the scene
    /// furniture that runs by itself (trucks driving by in waves, the background truck, the swinging
    /// trees and the clouds). The camera looks along +z at the splash, which stands at z = 0.
    /// </summary>
    public static class StartScene
    {
        /// <summary>The splash animals, left to right; each says "Hi" + its name when tapped.</summary>
        public static readonly string[] Animals = { "MeiMei", "Richy", "Tao", "ZenleTix", "Ziggy" };

        /// <summary>Where the animals stand (x; y and z are 0), 3 units apart before the camera.</summary>
        public static float AnimalX(int index)
        {
            return (index - 2) * 3f;
        }

        public static void Register()
        {
            EngineHost.RegisterScene(SceneType.Start.ToString(), Build);
        }

        private static void Build()
        {
            GameObject camera = SceneKit.Object("Main Camera", null, new Vector3(0f, 0f, -10f), typeof(Camera), typeof(DPRaycastCamera));
            camera.tag = "MainCamera";
            SceneKit.Object("DPInput", null, Vector3.zero, typeof(DPInput));
            AddEventSystem();
            SceneKit.Object("PersistentSoundManager", null, Vector3.zero, typeof(SoundPlayer), typeof(PersistentSoundManager));

            GameObject splash = SceneKit.Object("SplashScreen", null, Vector3.zero, typeof(SoundPlayer), typeof(SplashSceneAnimations));
            SplashSceneAnimations animations = splash.GetComponent<SplashSceneAnimations>();

            GameObject house = SceneKit.Object("House", splash.transform, new Vector3(0f, 2f, 5f), typeof(Animation));

            List<SplashAnimalController> animals = new List<SplashAnimalController>();
            for (int i = 0; i < Animals.Length; i++)
            {
                animals.Add(AddSplashAnimal(splash.transform, Animals[i], new Vector3(AnimalX(i), 0f, 0f)));
            }

            List<FurnitureTextureSetter> furniture = new List<FurnitureTextureSetter>();
            foreach (string name in new[] { "Sofa", "Lamp" })
            {
                GameObject piece = SceneKit.Object(name, house.transform, Vector3.zero, typeof(RendererController), typeof(FurnitureTextureSetter));
                GameObject model = SceneKit.Object(name + "_model", piece.transform, Vector3.zero, typeof(MeshFilter), typeof(MeshRenderer));
                model.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = name + "_AR" };
                furniture.Add(piece.GetComponent<FurnitureTextureSetter>());
            }

            GameObject logo = SceneKit.Object("Logo", splash.transform, new Vector3(0f, 3f, 0f), typeof(Animator));
            logo.SetActive(false);
            GameObject particlesOne = SceneKit.Object("LogoParticles_01", splash.transform, new Vector3(0f, 3f, 0f), typeof(ParticleSystem));
            GameObject particlesTwo = SceneKit.Object("LogoParticles_02", splash.transform, new Vector3(0f, 3f, 0f), typeof(ParticleSystem));

            SceneKit.Set(animations, "houseAnimation", house.GetComponent<Animation>());
            SceneKit.Set(animations, "splashAnimals", animals);
            SceneKit.Set(animations, "furnitureTextureSetters", furniture);
            SceneKit.Set(animations, "logoAnimation", logo.GetComponent<Animator>());
            SceneKit.Set(animations, "logoParticlesOne", particlesOne.GetComponent<ParticleSystem>());
            SceneKit.Set(animations, "logoParticlesTwo", particlesTwo.GetComponent<ParticleSystem>());

            GameObject controller = SceneKit.Object("StartSceneController", null, Vector3.zero, typeof(StartSceneController));
            SceneKit.Set(controller.GetComponent<StartSceneController>(), "SceneType", SceneType.Start);
            SceneKit.Set(controller.GetComponent<StartSceneController>(), "_splashSceneAnimations", animations);

            GameObject background = SceneKit.Object("Background", null, new Vector3(0f, 0f, 20f));
            AddTrucksSpawners(background.transform);
            GameObject backgroundTruck = SceneKit.Object("TruckBackground", background.transform, new Vector3(-30f, -1f, 0f), typeof(TruckBackgroundAnimation));
            SceneKit.Set(backgroundTruck.GetComponent<TruckBackgroundAnimation>(), "time", 10f);
            AddSwingingTrees(background.transform);
            AddClouds(background.transform);
        }

        /// <summary>
        /// The scene's EventSystem, with the keeper that puts it back as EventSystem.current when
        /// the reference gets lost.
        /// </summary>
        public static GameObject AddEventSystem()
        {
            return SceneKit.Object("EventSystem", null, Vector3.zero, typeof(EventSystem), typeof(EventListenerReactivator));
        }

        /// <summary>
        /// A splash animal: its body Animator with the event receiver (the end of "SplashScreen"
        /// lets it be tapped), a touch receiver on a box, its "Hi" voice, and its head Animator.
        /// </summary>
        private static SplashAnimalController AddSplashAnimal(Transform parent, string name, Vector3 position)
        {
            GameObject animal = SceneKit.Object(name, parent, position, typeof(Animator), typeof(AnimatorEventReciever),
                typeof(DPRaycastReceiver), typeof(SoundPlayer), typeof(SplashAnimalController));
            SceneKit.Box(animal, new Vector3(2f, 3f, 1f));
            GameObject head = SceneKit.Object("Head", animal.transform, new Vector3(0f, 1.2f, 0f), typeof(Animator), typeof(AnimatorEventReciever));
            SplashAnimalController controller = animal.GetComponent<SplashAnimalController>();
            SceneKit.Set(controller, "headAnimator", head.GetComponent<Animator>());
            SceneKit.Set(controller, "headAnimEventReceiver", head.GetComponent<AnimatorEventReciever>());
            return controller;
        }

        /// <summary>
        /// Two spawners of trucks on the road behind the house: A drives its trucks to the right, B
        /// to the left, 40 units at the trucks' speed; the manager starts one and then alternates.
        /// </summary>
        public static TrucksSpawnerManager AddTrucksSpawners(Transform parent)
        {
            GameObject manager = SceneKit.Object("TrucksSpawnerManager", parent, Vector3.zero);
            TrucksSpawner spawnerA = AddTrucksSpawner(manager.transform, "TrucksSpawnerA", new Vector3(-20f, 0f, 0f), 90f);
            TrucksSpawner spawnerB = AddTrucksSpawner(manager.transform, "TrucksSpawnerB", new Vector3(20f, 0f, 2f), 270f);
            // Added last, so that its Awake finds both spawners set.
            TrucksSpawnerManager spawnerManager = manager.AddComponent<TrucksSpawnerManager>();
            SceneKit.Set(spawnerManager, "spawnerA", spawnerA);
            SceneKit.Set(spawnerManager, "spawnerB", spawnerB);
            return spawnerManager;
        }

        private static TrucksSpawner AddTrucksSpawner(Transform parent, string name, Vector3 position, float heading)
        {
            GameObject spawner = SceneKit.Object(name, parent, position, typeof(TrucksSpawner));
            SceneKit.Set(spawner.GetComponent<TrucksSpawner>(), "distanceToRun", 40f);
            for (int i = 0; i < 3; i++)
            {
                GameObject truck = SceneKit.Object("Truck_0" + (i + 1), spawner.transform, new Vector3(0f, 0f, i * 1.5f), typeof(TruckMovementAnimation));
                truck.transform.rotation = Quaternion.Euler(0f, heading, 0f);
                SceneKit.Set(truck.GetComponent<TruckMovementAnimation>(), "speed", 8f);
            }
            return spawner.GetComponent<TrucksSpawner>();
        }

        public static SwingingTrees AddSwingingTrees(Transform parent)
        {
            GameObject trees = SceneKit.Object("Trees", parent, new Vector3(0f, 0f, -2f), typeof(SwingingTrees));
            for (int i = 0; i < 4; i++)
            {
                SceneKit.Object("Tree_0" + (i + 1), trees.transform, new Vector3(-9f + i * 6f, 0f, 0f));
            }
            return trees.GetComponent<SwingingTrees>();
        }

        /// <summary>
        /// Clouds drifting right from the start point to the end point and wrapping round. The house
        /// scenes may add them too: CloudsManager lets them move only while the house is zoomed out.
        /// </summary>
        public static CloudsManager AddClouds(Transform parent)
        {
            GameObject clouds = SceneKit.Object("Clouds", parent, new Vector3(0f, 8f, 0f));
            SceneKit.Object("CloudsStart", clouds.transform, new Vector3(-20f, 0f, 0f));
            SceneKit.Object("CloudsEnd", clouds.transform, new Vector3(20f, 0f, 0f));
            for (int i = 0; i < 3; i++)
            {
                SceneKit.Object("Cloud_0" + (i + 1), clouds.transform, new Vector3(-15f + i * 12f, i % 2, 0f), typeof(SVGRenderer));
            }
            CloudsManager manager = clouds.AddComponent<CloudsManager>();
            SceneKit.Set(manager, "startPoint", clouds.transform.Find("CloudsStart"));
            SceneKit.Set(manager, "endPoint", clouds.transform.Find("CloudsEnd"));
            SceneKit.Set(manager, "speed", 0.3f);
            return manager;
        }
    }
}
