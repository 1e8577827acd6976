using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZenvoRix;

namespace Example
{
    /// <summary>
    /// The HouseSelectionScreen scene and its prefabs: the houses grid over three tiers seen by an
    /// orthographic camera (the second row of a tier stands 1 unit nearer the camera), the add-house
    /// button in slot 0 of the first tier, the tier dots, the UI with BackButton and TrashButton, and the
    /// tester panel (on only when the Blackboard's testers are).
    /// </summary>
    public static class HouseSelectionScene
    {
        public const string SmokePrefabPath = "HouseSelection/Smoke";
        public const string TierOnPrefabPath = "HouseSelection/TierOn";
        public const string TierOffPrefabPath = "HouseSelection/TierOff";

        /// <summary>World distance between the tiers' centres.</summary>
        public const float TierSpacing = 2f;

        private const int SkinCount = 8;

        public static void Register()
        {
            EngineHost.RegisterScene("HouseSelectionScreen", BuildScene);
            EngineHost.RegisterPrefab("HouseSelection/SelectionHouse", BuildSelectionHouse);
            for (int skin = 0; skin < SkinCount; skin++)
            {
                EngineHost.RegisterPrefab("HouseSelection/HouseModel_0" + skin, BuildHouseModel);
            }
            EngineHost.RegisterPrefab(SmokePrefabPath, BuildSmoke);
            EngineHost.RegisterPrefab(TierOnPrefabPath, () => BuildTierDot("TierOn"));
            EngineHost.RegisterPrefab(TierOffPrefabPath, () => BuildTierDot("TierOff"));
        }

        private static void BuildScene()
        {
            // Input, event system and camera first: the controller (made last) runs the loader hooks
            // from its Awake when the scene is opened directly.
            SceneKit.Object("EventSystem", null, Vector3.zero, typeof(EventSystem));
            SceneKit.Object("DPInput", null, Vector3.zero, typeof(DPInput));

            SceneKit.Object("PersistentSoundManager", null, Vector3.zero, typeof(SoundPlayer), typeof(PersistentSoundManager));

            List<HouseSelectionTier> tiers = new List<HouseSelectionTier>();
            for (int i = 0; i < 3; i++)
            {
                tiers.Add(BuildTier(i));
            }

            GameObject cameraObject = SceneKit.Object("Main Camera", null, tiers[0].CameraDummy.position, typeof(Camera));
            cameraObject.tag = "MainCamera";
            Camera camera = cameraObject.GetComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 0.5f;
            cameraObject.AddComponent<DPRaycastCamera>();
            CameraScroller cameraScroller = cameraObject.AddComponent<CameraScroller>();

            // The add button stands in slot 0 of the first tier.
            GameObject addHouseButton = SceneKit.Object("AddHouseButton", null, tiers[0].FirstHouseDummy.position, typeof(DPRaycastReceiver));
            SceneKit.Box(addHouseButton, new Vector3(0.3f, 0.3f, 0.1f));
            GameObject plusSymbol = SceneKit.Object("PlusSymbol", addHouseButton.transform, new Vector3(0f, 0f, -0.06f), typeof(MeshRenderer));
            plusSymbol.transform.localScale = Vector3.one * 0.1f;

            GameObject housesParent = SceneKit.Object("Houses", null, Vector3.zero);

            // The dots are made beside TierIndicators, under the camera, so they stay on screen.
            GameObject indicatorsParent = SceneKit.Object("TierIndicatorsParent", cameraObject.transform, new Vector3(0f, 0f, 10f));
            GameObject indicators = SceneKit.Object("TierIndicators", indicatorsParent.transform, Vector3.zero);
            TierIndicators tierIndicators = indicators.AddComponent<TierIndicators>();
            SceneKit.Set(tierIndicators, "tierOnPrefab", Resources.Load(TierOnPrefabPath));
            SceneKit.Set(tierIndicators, "tierOffPrefab", Resources.Load(TierOffPrefabPath));

            GameObject canvas = SceneKit.Object("Canvas", null, Vector3.zero, typeof(RectTransform), typeof(Canvas));
            GameObject uiObject = SceneKit.FullScreen("HouseSelectionUI", canvas.transform);
            HouseSelectionUI ui = uiObject.AddComponent<HouseSelectionUI>();
            SceneKit.Set(ui, "backButton", SceneKit.Button("BackButton", uiObject.transform, new Vector3(-860f, 440f, 0f), typeof(Image), typeof(Button), typeof(UIButton)));
            SceneKit.Set(ui, "trashButton", SceneKit.Button("TrashButton", uiObject.transform, new Vector3(860f, 440f, 0f), typeof(Image), typeof(Button), typeof(UIButton)));

            GameObject controllerObject = SceneKit.Object("HouseSelectionSceneController", null, Vector3.zero,
                typeof(HousesLoader), typeof(SoundPlayer));
            HouseSelectionSceneController controller = controllerObject.AddComponent<HouseSelectionSceneController>();
            SceneKit.Set(controller, "SceneType", SceneType.HouseSelectionScreen);
            SceneKit.Set(controller, "addHouseButton", addHouseButton);
            SceneKit.Set(controller, "addHousePlusSymbol", plusSymbol.transform);
            SceneKit.Set(controller, "tiers", tiers);
            SceneKit.Set(controller, "cameraScroller", cameraScroller);
            SceneKit.Set(controller, "housesParent", housesParent.transform);
            SceneKit.Set(controller, "tierIndicators", tierIndicators);
            SceneKit.Set(controller, "addHouseButtonParams", new HouseSelectionSceneController.AddHouseButtonParams());
            SceneKit.Set(controller, "smokePrefab", Resources.Load(SmokePrefabPath));

            SceneKit.Object("HouseSelectionTester", null, Vector3.zero, typeof(EnableIfTesterEnabled), typeof(HouseSelectionTester));
        }

        /// <summary>
        /// A tier centred at x = index * TierSpacing: its first slot top left of a 3 x 2 grid, the
        /// camera dummy 10 units in front.
        /// </summary>
        private static HouseSelectionTier BuildTier(int index)
        {
            float centreX = index * TierSpacing;
            GameObject tierObject = SceneKit.Object("Tier_0" + index, null, new Vector3(centreX, 0f, 0f));
            GameObject firstHouseDummy = SceneKit.Object("FirstHouseDummy", tierObject.transform, new Vector3(-0.43f, 0.2f, 0f));
            GameObject cameraDummy = SceneKit.Object("CameraDummy", tierObject.transform, new Vector3(0f, 0f, -10f));
            HouseSelectionTier tier = tierObject.AddComponent<HouseSelectionTier>();
            SceneKit.Set(tier, "firstHouseDummy", firstHouseDummy.transform);
            SceneKit.Set(tier, "cameraDummy", cameraDummy.transform);
            return tier;
        }

        /// <summary>
        /// A house of the grid: the doors' collider over its front, the trash lid's collider above
        /// its top right corner (apart from the doors), the last game's picture and the model's
        /// parent.
        /// </summary>
        private static GameObject BuildSelectionHouse()
        {
            GameObject house = SceneKit.Object("SelectionHouse", null, Vector3.zero, typeof(SoundPlayer));
            SelectionHouseController controller = house.AddComponent<SelectionHouseController>();

            GameObject doors = SceneKit.Object("Doors", house.transform, Vector3.zero, typeof(DPRaycastReceiver));
            SceneKit.Box(doors, new Vector3(0.3f, 0.3f, 0.1f));

            GameObject lastGame = SceneKit.Object("LastGame", house.transform, new Vector3(0f, 0f, 0.06f), typeof(MeshRenderer));
            lastGame.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));

            GameObject trash = SceneKit.Object("Trash", house.transform, new Vector3(0.15f, 0.2f, -0.06f), typeof(DPRaycastReceiver));
            SceneKit.Box(trash, new Vector3(0.08f, 0.08f, 0.02f));
            GameObject trashOpen = SceneKit.Object("TrashOpen", trash.transform, Vector3.zero, typeof(MeshRenderer));
            GameObject trashClosed = SceneKit.Object("TrashClosed", trash.transform, Vector3.zero, typeof(MeshRenderer));

            GameObject modelParent = SceneKit.Object("ModelParent", house.transform, Vector3.zero);

            SceneKit.Set(controller, "doorsRaycastReceiver", doors.GetComponent<DPRaycastReceiver>());
            SceneKit.Set(controller, "lastGameRenderer", lastGame.GetComponent<MeshRenderer>());
            SceneKit.Set(controller, "trashButtonOpenRenderer", trashOpen.GetComponent<MeshRenderer>());
            SceneKit.Set(controller, "trashButtonClosedRenderer", trashClosed.GetComponent<MeshRenderer>());
            SceneKit.Set(controller, "trashRaycastReciever", trash.GetComponent<DPRaycastReceiver>());
            SceneKit.Set(controller, "modelParent", modelParent.transform);
            return house;
        }

        /// <summary>A house model with its two door anchors (in model units, scaled down by the grid).</summary>
        private static GameObject BuildHouseModel()
        {
            GameObject model = SceneKit.Object("HouseModel", null, Vector3.zero, typeof(MeshRenderer));
            GameObject leftDoor = SceneKit.Object("LeftDoorAnchor", model.transform, new Vector3(-3f, -6f, 10f));
            GameObject rightDoor = SceneKit.Object("RightDoorAnchor", model.transform, new Vector3(3f, -6f, 10f));
            HouseDoorsController doors = model.AddComponent<HouseDoorsController>();
            SceneKit.Set(doors, "leftDoorAnchor", leftDoor.transform);
            SceneKit.Set(doors, "rightDoorAnchor", rightDoor.transform);
            return model;
        }

        private static GameObject BuildSmoke()
        {
            GameObject smoke = SceneKit.Object("Smoke", null, Vector3.zero);
            smoke.AddComponent<ParticleSystem>();
            return smoke;
        }

        /// <summary>A dot below the second row of the tier in view.</summary>
        private static GameObject BuildTierDot(string name)
        {
            return SceneKit.Object(name, null, new Vector3(0f, -0.45f, 0f), typeof(MeshRenderer));
        }
    }
}
