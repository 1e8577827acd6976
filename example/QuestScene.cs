/*
 * Builds the QuestModeScreen scene in code and registers it, together with the truck's number
 * pictures. Build creates, in order: the input and sound objects, the cards manager, the AR chain,
 * the UI, the truck and the animal, the question and house actions, and last the scene controller
 * that links the actions and the house root. The AR chain covers Vuforia, one image target per
 * furniture card, the scan handler and the texture extractor. The question and voice data are
 * built as ScriptableObject instances from Furniture and the card names. That one list therefore
 * drives the targets, the bubble pictures, the questions and the voice lines alike.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using ZenvoRix;

namespace Example
{
    /// <summary>
    /// The QuestModeScreen scene. The AR camera stands at the origin looking along +z: the cards
    /// (one image target per furniture card) lie 10 units before it, the truck and the quest animal
    /// stand between. The house round's scene (its own camera and a single-room house) is a separate
    /// root that the scene controller switches on and off. The UI holds BackButton, FlipCameraButton,
    /// SkipButton, the quest banner and the texture extraction panel; the tester panels stand apart.
    /// </summary>
    public static class QuestScene
    {
        /// <summary>The furniture cards, which the quest asks for.</summary>
        public static readonly CardId[] Furniture =
        {
            CardId.Bathtub, CardId.Bed, CardId.CoffeeMachine, CardId.Crib, CardId.Dishwasher, CardId.Fan, CardId.Fridge,
            CardId.GrandfatherClock, CardId.Heater, CardId.IroningBoard, CardId.Lamp, CardId.Mirror, CardId.NightStand,
            CardId.Oven, CardId.RockingChair, CardId.Shower, CardId.Sink, CardId.Sofa, CardId.StereoSystem, CardId.Stove,
            CardId.Table, CardId.Television, CardId.Toilet, CardId.WardrobeClothes, CardId.WashingMachine
        };

        /// <summary>Where the cards lie before the AR camera.</summary>
        public static readonly Vector3 CardsPosition = new Vector3(0f, 0f, 10f);

        public static void Register()
        {
            // The scene is registered under the enum value's name. The assets are registered under
            // paths such as "QuestMode/Num/QuestModeScreen_3".
            EngineHost.RegisterScene(SceneType.QuestModeScreen.ToString(), Build);
            // The truck's count of furniture still asked for: 4 or 5 down to 0.
            for (int num = 0; num <= 5; num++)
            {
                EngineHost.RegisterAsset("QuestMode/Num/QuestModeScreen_" + num, typeof(SVGAsset));
            }
        }

        private static void Build()
        {
            StartScene.AddEventSystem();
            SceneKit.Object("DPInput", null, Vector3.zero, typeof(DPInput));
            SceneKit.Object("PersistentSoundManager", null, Vector3.zero, typeof(SoundPlayer), typeof(PersistentSoundManager));
            AddCardsManager();

            Camera arCamera;
            // AddAR returns the scan handler and also hands back the AR camera through out. The
            // animal's card follower below needs both.
            ScanHandler scanHandler = AddAR(out arCamera);

            GameObject canvas = SceneKit.Object("Canvas", null, Vector3.zero, typeof(RectTransform), typeof(Canvas));
            SceneKit.Object("FadeInOut", canvas.transform, Vector3.zero, typeof(RectTransform), typeof(Image), typeof(FadeInOut));
            ExtractTexturePanelUI extractPanel = ScanParts.AddExtractTexturePanel(canvas.transform);
            // Passing true makes GetComponentInChildren also search inactive children. The
            // extractor is a child of the object holding ScanHandler, so this finds the one made
            // in AddAR and gives it the panel.
            SceneKit.Set(scanHandler.GetComponentInChildren<TextureExtractor>(true), "extractTexturePanelUI", extractPanel);

            GameObject questWorld = SceneKit.Object("QuestWorld", null, Vector3.zero);
            // The truck and the animal go under QuestWorld, a separate root from HouseScene.
            TruckController truck = AddTruck(questWorld.transform);
            GameObject animals = SceneKit.Object("Animals", questWorld.transform, Vector3.zero);
            QuestModeAnimalController animal = AddQuestAnimal(animals.transform, arCamera, scanHandler);

            GameObject actions = SceneKit.Object("Actions", null, Vector3.zero);
            // QuestionController and QuestAction refer to each other. The action gets the
            // controller and the scan handler; the controller gets the action, the truck, the
            // animal and the questions.
            GameObject questionObject = SceneKit.Object("QuestionController", actions.transform, Vector3.zero, typeof(QuestionController));
            QuestionController questionController = questionObject.GetComponent<QuestionController>();
            GameObject questActionObject = SceneKit.Object("QuestAction", actions.transform, Vector3.zero, typeof(QuestAction));
            QuestAction questAction = questActionObject.GetComponent<QuestAction>();
            SceneKit.Set(questAction, "_questionController", questionController);
            SceneKit.Set(questAction, "_scanHandler", scanHandler);
            SceneKit.Set(questionController, "m_truck", truck);
            SceneKit.Set(questionController, "m_animalController", animal);
            SceneKit.Set(questionController, "m_questAction", questAction);
            SceneKit.Set(questionController, "m_questionInfo", BuildQuestions());
            // Unity's serializer gives a public list field an empty list.
            questionController.m_currentQuestionAnswerCards = new List<CardId>();

            // The UI is built after the question controller because the skip button's controller
            // is given it.
            AddQuestModeUI(canvas.transform, extractPanel, questionController);
            AddTesters(animals.transform);

            // The house root is placed at z 200, far from the cards at z 10 and the quest world
            // between them and the camera.
            GameObject houseScene = SceneKit.Object("HouseScene", null, new Vector3(0f, 0f, 200f));
            // The house action is given the house and the same truck the question controller uses.
            HouseController house = AddHouse(houseScene.transform);
            GameObject houseActionObject = SceneKit.Object("QuestHouseAction", actions.transform, Vector3.zero, typeof(QuestHouseAction));
            QuestHouseAction houseAction = houseActionObject.GetComponent<QuestHouseAction>();
            SceneKit.Set(houseAction, "_houseController", house);
            SceneKit.Set(houseAction, "_truck", truck);

            // Last: its Awake runs the loader hooks when the scene is opened directly.
            GameObject controllerObject = SceneKit.Object("QuestModeSceneController", null, Vector3.zero, typeof(QuestModeSceneController));
            QuestModeSceneController controller = controllerObject.GetComponent<QuestModeSceneController>();
            SceneKit.Set(controller, "SceneType", SceneType.QuestModeScreen);
            SceneKit.Set(controller, "_questAction", questAction);
            SceneKit.Set(controller, "_questHouseAction", houseAction);
            SceneKit.Set(controller, "_actionByDefault", QuestModeActions.None);
            SceneKit.Set(controller, "_houseScene", houseScene);
            SceneKit.Set(controller, "_truckLoadTimes", 3);
        }

        /// <summary>
        /// The tester panels (on only when the Blackboard's testers are): the scan and camera buttons,
        /// and the voice tests of the animals under their parent.
        /// </summary>
        private static void AddTesters(Transform animals)
        {
            // Sets showOnGUIButtons on the new QuestModeTester.
            SceneKit.Set(SceneKit.Object("QuestModeTester", null, Vector3.zero, typeof(QuestModeTester)).GetComponent<QuestModeTester>(),
                "showOnGUIButtons", true);
            GameObject voiceTests = SceneKit.Object("VoiceTestsUI", null, Vector3.zero, typeof(EnableIfTesterEnabled), typeof(VoiceTestsUI));
            VoiceTestsUI voiceTestsUI = voiceTests.GetComponent<VoiceTestsUI>();
            SceneKit.Set(voiceTestsUI, "animalsParent", animals);
            // Both arrow textures are 1 x 1 and differ only by name.
            SceneKit.Set(voiceTestsUI, "arrowLeft", new Texture2D(1, 1) { name = "ArrowLeft" });
            SceneKit.Set(voiceTestsUI, "arrowRight", new Texture2D(1, 1) { name = "ArrowRight" });
        }

        /// <summary>The card list: each card with its type (animal, furniture, floor, wall).</summary>
        public static CardsManager AddCardsManager()
        {
            // One CardsList is made per CardType, in the order Enum.GetValues returns them, which
            // is sorted by value.
            CardsInfoContainer container = ScriptableObject.CreateInstance<CardsInfoContainer>();
            container.cardsLists = new List<CardsList>();
            foreach (CardType type in Enum.GetValues(typeof(CardType)))
            {
                container.cardsLists.Add(new CardsList { cardType = type, cardsList = new List<CardId>() });
            }
            foreach (CardId card in Enum.GetValues(typeof(CardId)))
            {
                if (card == CardId.None)
                {
                    continue;
                }
                // Each card's type is cast to int and used as a list index. This works only if the
                // CardType values are 0, 1, 2 and so on without gaps. CardId.None is skipped above
                // and goes into no list.
                container.cardsLists[(int)ScanParts.GetCardType(card)].cardsList.Add(card);
            }
            GameObject manager = SceneKit.Object("CardsManager", null, Vector3.zero, typeof(CardsManager));
            SceneKit.Set(manager.GetComponent<CardsManager>(), "cardsInfoContainer", container);
            // The second GetComponent returns the same manager whose field was set above.
            return manager.GetComponent<CardsManager>();
        }

        // ---- AR: Vuforia, the cards, the scan and the texture extraction ----

        private static ScanHandler AddAR(out Camera arCamera)
        {
            // The Vuforia behaviour starts disabled. DPVuforiaManager receives it below through
            // _vuforia.
            GameObject vuforia = SceneKit.Object("ARCamera", null, Vector3.zero, typeof(VuforiaBehaviour), typeof(VuforiaInitErrorHandler));
            vuforia.GetComponent<VuforiaBehaviour>().enabled = false;
            // The camera is a child at the origin and faces +z, so it looks straight at
            // CardsPosition (0, 0, 10).
            GameObject cameraObject = SceneKit.Object("Camera", vuforia.transform, Vector3.zero, typeof(Camera), typeof(DPRaycastCamera));
            arCamera = cameraObject.GetComponent<Camera>();

            GameObject manager = SceneKit.Object("VuforiaManager", null, Vector3.zero,
                typeof(AnimationCurveProvider), typeof(DPVuforiaManager), typeof(ScanHandler));
            // EaseInOut(0, 0, 1, 1) runs from 0 at time 0 to 1 at time 1 and is flat at both ends.
            manager.GetComponent<AnimationCurveProvider>().AnimationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
            GameObject targets = SceneKit.Object("Targets", manager.transform, Vector3.zero);
            // Makes 25 targets, one per Furniture card, all at the same CardsPosition.
            foreach (CardId card in Furniture)
            {
                AddCardTarget(targets.transform, card);
            }

            GameObject fade = SceneKit.Object("VuforiaFadeOut", manager.transform, Vector3.zero, typeof(VuforiaFadeOut));
            SceneKit.Object("White", fade.transform, Vector3.zero, typeof(RectTransform), typeof(Image));

            GameObject extractor = SceneKit.Object("TextureExtractor", manager.transform, Vector3.zero, typeof(TextureExtractor));
            // The mapper is placed at the card position under the extractor. The -90° rotation
            // about x that follows turns its local +y to -z, toward the camera at the origin.
            GameObject mapper = SceneKit.Object("VideoMapper", extractor.transform, CardsPosition,
                typeof(MeshFilter), typeof(MeshRenderer), typeof(MarkerStateChecker), typeof(VideoMapper));
            // The mapping plane faces the AR camera, like a card held before it.
            mapper.transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
            mapper.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Custom/VideoMapping"));
            // The extraction camera is a separate root camera. VideoMapper gets both its Camera
            // and its SnapshotCamera.
            GameObject extractedCamera = SceneKit.Object("ExtractedTextureCamera", null, Vector3.zero, typeof(Camera), typeof(SnapshotCamera));
            VideoMapper videoMapper = mapper.GetComponent<VideoMapper>();
            videoMapper.arCamera = arCamera;
            videoMapper.extractedTextureCamera = extractedCamera.GetComponent<Camera>();
            videoMapper.snapshotCamera = extractedCamera.GetComponent<SnapshotCamera>();
            videoMapper.markerStateChecker = mapper.GetComponent<MarkerStateChecker>();
            // The marker checker is given the same AR camera as VideoMapper.
            SceneKit.Set(videoMapper.markerStateChecker, "arCamera", arCamera);
            TextureExtractor textureExtractor = extractor.GetComponent<TextureExtractor>();
            textureExtractor.videoMapper = videoMapper;

            DPVuforiaManager vuforiaManager = manager.GetComponent<DPVuforiaManager>();
            SceneKit.Set(vuforiaManager, "_vuforia", vuforia.GetComponent<VuforiaBehaviour>());
            vuforiaManager.FadeOut = fade.GetComponent<VuforiaFadeOut>();

            ScanHandler scanHandler = manager.GetComponent<ScanHandler>();
            // ScanHandler gets the manager and the extractor, and _hideTargetWhenLost is switched
            // on.
            SceneKit.Set(scanHandler, "_vuforiaManager", vuforiaManager);
            SceneKit.Set(scanHandler, "_textureExtractor", textureExtractor);
            SceneKit.Set(scanHandler, "_hideTargetWhenLost", true);
            return scanHandler;
        }

        /// <summary>
        /// A furniture card: its image target (named after the card) with the model shown over it;
        /// the card is drawn by the child, so its texture is taken from the camera.
        /// </summary>
        private static void AddCardTarget(Transform targets, CardId card)
        {
            // Concatenating an enum calls its ToString. For CardId.Bed this gives a target named
            // "Bed", trackable "Bed", a child "Bed_Model" and a material "Bed_AR".
            GameObject target = SceneKit.Object(card.ToString(), targets, CardsPosition,
                typeof(ImageTargetBehaviour), typeof(RendererController), typeof(ArTarget));
            target.GetComponent<ImageTargetBehaviour>().SetTrackableName(card.ToString());
            GameObject model = SceneKit.Object(card + "_Model", target.transform, Vector3.zero, typeof(MeshFilter), typeof(MeshRenderer));
            model.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = card + "_AR" };
            ArTarget arTarget = target.GetComponent<ArTarget>();
            SceneKit.Set(arTarget, "model", model.transform);
            SceneKit.Set(arTarget, "cardId", card);
            // Every furniture target is marked customizable.
            SceneKit.Set(arTarget, "customizable", true);
        }

        // ---- the truck and the animal ----

        /// <summary>
        /// The truck: its Animator (enter, get_furniture, close, enterHouse, exitHouse), the number
        /// of pieces still wanted, the model picker that lifts a piece into it, and its sounds.
        /// </summary>
        private static TruckController AddTruck(Transform parent)
        {
            // The truck stands at (3, -2, 8), right of and below the line to the cards and 2 units
            // before them. The number sits 1.5 above it and the picker 1 to its left.
            GameObject truck = SceneKit.Object("Truck", parent, new Vector3(3f, -2f, 8f), typeof(Animator), typeof(SoundPlayer));
            GameObject number = SceneKit.Object("FurnitureNum", truck.transform, new Vector3(0f, 1.5f, 0f), typeof(SVGRenderer));
            GameObject picker = SceneKit.Object("ModelPicker", truck.transform, new Vector3(-1f, 0f, 0f), typeof(Animation));
            // TruckController is added after its children exist, and their components are handed
            // to it below.
            TruckController controller = truck.AddComponent<TruckController>();
            SceneKit.Set(controller, "m_furnitureNum", number.GetComponent<SVGRenderer>());
            SceneKit.Set(controller, "m_truckAnimator", truck.GetComponent<Animator>());
            SceneKit.Set(controller, "m_modelPicker", picker.GetComponent<Animation>());
            return controller;
        }

        /// <summary>
        /// The animal that rides in the truck: body and head Animators (the body's end events go
        /// to the event receiver), a box to tap it, its voice, its speech bubble (text, or the
        /// picture of one piece of furniture) and the card follower for its head.
        /// </summary>
        private static QuestModeAnimalController AddQuestAnimal(Transform parent, Camera arCamera, ScanHandler scanHandler)
        {
            // The root carries the sound player, the voice controller and the quest controller.
            // The visible animal is its child.
            GameObject root = SceneKit.Object("QuestAnimal", parent, Vector3.zero,
                typeof(SoundPlayer), typeof(AnimalVoiceController), typeof(QuestModeAnimalController));
            SceneKit.Set(root.GetComponent<AnimalVoiceController>(), "m_questionVoiceInfo", BuildVoices());

            // "Tao" stands at (-4, -1, 8), on the other side of the view from the truck at x 3.
            GameObject animal = SceneKit.Object("Tao", root.transform, new Vector3(-4f, -1f, 8f), typeof(DPRaycastReceiver), typeof(QuestionAnimalController));
            // The 2 x 3 x 1 box is the area a tap must hit for the DPRaycastReceiver.
            SceneKit.Box(animal, new Vector3(2f, 3f, 1f));
            GameObject body = SceneKit.Object("Body", animal.transform, Vector3.zero, typeof(Animator), typeof(AnimatorEventReciever));
            GameObject headBone = SceneKit.Object("Head", body.transform, new Vector3(0f, 1.2f, 0f), typeof(Animator));
            GameObject effect = SceneKit.Object("EffectParticle", animal.transform, Vector3.zero, typeof(ParticleSystem));
            GameObject juniorPoint = SceneKit.Object("BubbleJunior", animal.transform, new Vector3(1.5f, 1.5f, 0f));
            GameObject adultPoint = SceneKit.Object("BubbleAdult", animal.transform, new Vector3(1.5f, 2.5f, 0f));

            QuestionAnimalController questionAnimal = animal.GetComponent<QuestionAnimalController>();
            questionAnimal.bodyAnimator = body.GetComponent<Animator>();
            questionAnimal.headAnimator = headBone.GetComponent<Animator>();
            questionAnimal.effectParticle = effect.transform;
            // HeadController is made with new, not with AddComponent. Its head field is set and
            // the object is then handed to the animal.
            HeadController headController = new HeadController();
            SceneKit.Set(headController, "head", headBone.transform);
            SceneKit.Set(questionAnimal, "headController", headController);

            // The bubble goes under the root. Its points are in the animal's space: both 1.5 to
            // the right, junior 1.5 up and adult 2.5 up.
            BubbleController bubble = AddBubble(root.transform, juniorPoint.transform, adultPoint.transform);

            GameObject follower = SceneKit.Object("CardToFollow", root.transform, Vector3.zero, typeof(CardToFollowLogic));
            GameObject dummy = SceneKit.Object("Dummy", follower.transform, Vector3.zero);
            CardToFollowLogic cardToFollow = follower.GetComponent<CardToFollowLogic>();
            // Origin and destination are the same AR camera.
            SceneKit.Set(cardToFollow, "originCam", arCamera);
            SceneKit.Set(cardToFollow, "destCam", arCamera);
            SceneKit.Set(cardToFollow, "scanHandler", scanHandler);
            SceneKit.Set(cardToFollow, "dummy", dummy);

            // bubbleController is a plain field set directly; the other references are set by
            // name.
            QuestModeAnimalController controller = root.GetComponent<QuestModeAnimalController>();
            controller.bubbleController = bubble;
            SceneKit.Set(controller, "questionAnimalController", questionAnimal);
            SceneKit.Set(controller, "animalVoiceController", root.GetComponent<AnimalVoiceController>());
            SceneKit.Set(controller, "cardToFollowLogic", cardToFollow);
            SceneKit.Set(controller, "touchReceiver", animal.GetComponent<DPRaycastReceiver>());
            return controller;
        }

        /// <summary>
        /// The speech bubble on a world-space canvas: its show, hide and shake tweens (replayed, so
        /// not killed when done), its text and one picture per furniture card.
        /// </summary>
        private static BubbleController AddBubble(Transform parent, Transform juniorPoint, Transform adultPoint)
        {
            GameObject canvas = SceneKit.Object("BubbleCanvas", parent, Vector3.zero, typeof(RectTransform), typeof(Canvas));
            // World-space mode places the bubble in the scene beside the animal rather than over
            // the screen.
            canvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            GameObject bubble = SceneKit.Object("Bubble", canvas.transform, Vector3.zero, typeof(RectTransform), typeof(Image), typeof(BubbleController));
            GameObject text = SceneKit.Object("BubbleText", bubble.transform, Vector3.zero, typeof(RectTransform), typeof(Text));
            // A scale tween to Vector3.one shows the bubble and one to zero hides it. The shake
            // moves the text's transform.
            AddBubbleTween(bubble, "show", DOTweenAnimation.AnimationType.Scale, Vector3.one, null);
            AddBubbleTween(bubble, "hide", DOTweenAnimation.AnimationType.Scale, Vector3.zero, null);
            AddBubbleTween(bubble, "shake", DOTweenAnimation.AnimationType.ShakePosition, Vector3.zero, text.transform);

            // Makes 25 pictures, each tagged with its card and inactive at the start.
            GameObject pictures = SceneKit.Object("FurniturePictures", bubble.transform, Vector3.zero, typeof(Quest3DFurnitureController));
            foreach (CardId card in Furniture)
            {
                GameObject picture = SceneKit.Object(card.ToString(), pictures.transform, Vector3.zero, typeof(QuestModeAnimalFurniture));
                SceneKit.Set(picture.GetComponent<QuestModeAnimalFurniture>(), "cardId", card);
                picture.SetActive(false);
            }

            BubbleController controller = bubble.GetComponent<BubbleController>();
            SceneKit.Set(controller, "m_animalBubble", (RectTransform)bubble.transform);
            SceneKit.Set(controller, "m_animalBubbleText", text.GetComponent<Text>());
            // GetComponent returns the first of the three tweens added to the bubble, which is
            // "show".
            SceneKit.Set(controller, "m_scaleBubbleAniamtion", bubble.GetComponent<DOTweenAnimation>());
            SceneKit.Set(controller, "furnitureController", pictures.GetComponent<Quest3DFurnitureController>());
            SceneKit.Set(controller, "m_juniorPosition", juniorPoint);
            SceneKit.Set(controller, "m_adultPosition", adultPoint);
            return controller;
        }

        private static void AddBubbleTween(GameObject bubble, string id, DOTweenAnimation.AnimationType type, Vector3 endValue, Component target)
        {
            DOTweenAnimation tween = bubble.AddComponent<DOTweenAnimation>();
            tween.id = id;
            tween.animationType = type;
            tween.endValueV3 = endValue;
            // Every bubble tween takes 0.3 seconds and has a float end value of 0.2.
            tween.endValueFloat = 0.2f;
            tween.duration = 0.3f;
            tween.target = target;
            // With autoPlay off none of the tweens starts on its own. With autoKill off each one
            // is kept after it completes, so it can play again.
            tween.autoPlay = false;
            tween.autoKill = false;
        }

        // ---- the UI ----

        private static QuestModeUI AddQuestModeUI(Transform canvas, ExtractTexturePanelUI extractPanel, QuestionController questionController)
        {
            GameObject uiObject = SceneKit.FullScreen("QuestModeUI", canvas);
            QuestModeUI ui = uiObject.AddComponent<QuestModeUI>();

            // Back and Flip mirror each other at x -860 and +860, both at y 440. Skip sits below
            // Flip at y -440.
            GameObject back = SceneKit.Button("BackButton", uiObject.transform, new Vector3(-860f, 440f, 0f),
                typeof(Image), typeof(Animation), typeof(Button), typeof(UIButton));
            GameObject flip = SceneKit.Button("FlipCameraButton", uiObject.transform, new Vector3(860f, 440f, 0f),
                typeof(Image), typeof(Animation), typeof(Button), typeof(UIButton));
            // The flip-camera button starts hidden.
            flip.SetActive(false);
            GameObject skip = SceneKit.Button("SkipButton", uiObject.transform, new Vector3(860f, -440f, 0f), typeof(SVGImage), typeof(Button));
            SceneKit.Set(skip.AddComponent<SkipButtonController>(), "questionController", questionController);

            GameObject banner = SceneKit.Object("TopCenter", uiObject.transform, new Vector3(0f, 460f, 0f), typeof(RectTransform), typeof(Animation));
            GameObject questText = SceneKit.Object("QuestText", banner.transform, Vector3.zero, typeof(RectTransform), typeof(Text));
            // The quest text starts disabled inside the TopCenter banner, which has its own
            // Animation.
            questText.GetComponent<Text>().enabled = false;

            // The skip button's two looks are separate SVG assets. The normal one is shown first,
            // and the UI gets both.
            SVGAsset normalSkip = ScriptableObject.CreateInstance<SVGAsset>();
            normalSkip.name = "QM_SkipButton";
            SVGAsset lightenSkip = ScriptableObject.CreateInstance<SVGAsset>();
            lightenSkip.name = "QM_SkipButton_lighten";
            skip.GetComponent<SVGImage>().vectorGraphics = normalSkip;

            SceneKit.Set(ui, "backButton", back.GetComponent<UIButton>());
            SceneKit.Set(ui, "flipCameraButton", flip.GetComponent<UIButton>());
            SceneKit.Set(ui, "questText", questText.GetComponent<Text>());
            SceneKit.Set(ui, "topCenter", banner.GetComponent<Animation>());
            SceneKit.Set(ui, "filpCamButtonAnimation", flip.GetComponent<Animation>());
            SceneKit.Set(ui, "backButtonAnimation", back.GetComponent<Animation>());
            SceneKit.Set(ui, "skipButton", skip.GetComponent<Button>());
            SceneKit.Set(ui, "normalSkipButton", normalSkip);
            SceneKit.Set(ui, "lightenSkipButton", lightenSkip);
            SceneKit.Set(ui, "m_extractTexturePanel", extractPanel);
            return ui;
        }

        // ---- the house round ----

        /// <summary>
        /// The house round's scene: a house of one room (a house scene's room, in the top right
        /// position, where a popped piece goes when no room is current), into which the truck's
        /// furniture pops, and its camera at the room's camera point.
        /// </summary>
        private static HouseController AddHouse(Transform houseScene)
        {
            GameObject houseObject = SceneKit.Object("House", houseScene, Vector3.zero, typeof(SoundPlayer), typeof(EffectsManager));
            GameObject elements = SceneKit.Object("ElementsInHouse", houseObject.transform, Vector3.zero);
            GameObject doors = SceneKit.Object("Doors", houseObject.transform, new Vector3(0f, 1f, -3.5f));
            // The doors' collider is 2 x 2 x 0.2 at (0, 1, -3.5) in the house's space and starts
            // disabled.
            BoxCollider doorsCollider = SceneKit.Box(doors, new Vector3(2f, 2f, 0.2f));
            doorsCollider.enabled = false;

            // The house's only room is a TopRightRoom with its walls and floor inventory.
            RoomController room = HouseScene.BuildRoom(houseObject.transform, RoomPosition.TopRightRoom, HouseScene.BuildWallFloorInventory());
            // The camera copies the CameraPoint's world pose once. Later moves of the point do not
            // follow.
            Transform cameraPoint = room.GetComponentInChildren<GridVisualizer>().CameraPoint;
            GameObject cameraObject = SceneKit.Object("HouseCamera", houseScene, Vector3.zero, typeof(Camera), typeof(DPRaycastCamera));
            // This camera is tagged MainCamera; the AR camera is not.
            cameraObject.tag = "MainCamera";
            cameraObject.transform.position = cameraPoint.position;
            cameraObject.transform.rotation = cameraPoint.rotation;
            SceneKit.Set(houseObject.GetComponent<EffectsManager>(), "effectPrefabs", HousePrefabs.Effects());

            HouseController house = houseObject.AddComponent<HouseController>();
            SceneKit.Set(house, "_roomsList", new List<RoomController> { room });
            SceneKit.Set(house, "_elementsInHouseParent", elements.transform);
            SceneKit.Set(house, "_effectManager", houseObject.GetComponent<EffectsManager>());
            SceneKit.Set(house, "_doorsCollider", doorsCollider);
            return house;
        }

        // ---- the scene data: questions and voices ----

        /// <summary>
        /// The questions of each level: levels 0 to 3 ask for one piece of furniture (0 with its
        /// picture in the bubble, 1 and 2 by its name, 3 with a letter missing), level 4 for any
        /// piece whose name starts ("b") or ends ("_d") with a letter.
        /// </summary>
        private static QuestionsInfo BuildQuestions()
        {
            QuestionsInfo info = ScriptableObject.CreateInstance<QuestionsInfo>();
            // Four separate calls build four separate lists, so changing one level's list leaves
            // the others unchanged.
            info.questionsLevel0 = OneCardQuestions();
            info.questionsLevel1 = OneCardQuestions();
            info.questionsLevel2 = OneCardQuestions();
            info.questionsLevel3 = OneCardQuestions();
            info.questionsLevel4 = new List<Question>();
            // These 15 letters give 15 "starts with" questions. The four letters below add four
            // more, 19 in all, and each letter matches at least one furniture name.
            foreach (char letter in "bcdfghilmnorstw")
            {
                // foreach gives each iteration its own letter, so each lambda keeps its own. For
                // 'b' this gives "b", "b..." and the cards Bathtub and Bed.
                info.questionsLevel4.Add(LetterQuestion(letter.ToString(), letter + "...", name => name.StartsWith(letter.ToString())));
            }
            foreach (char letter in "dekr")
            {
                // For 'd' this gives "_d", "...d" and the cards Bed, IroningBoard and NightStand.
                info.questionsLevel4.Add(LetterQuestion("_" + letter, "..." + letter, name => name.EndsWith(letter.ToString())));
            }
            return info;
        }

        private static List<Question> OneCardQuestions()
        {
            List<Question> questions = new List<Question>();
            foreach (CardId card in Furniture)
            {
                // Each card gets one question with empty strings and that card as its only answer.
                questions.Add(new Question { questionStr = "", bubbleStr = "", cards = new List<CardId> { card } });
            }
            return questions;
        }

        private static Question LetterQuestion(string questionStr, string bubbleStr, Func<string, bool> matches)
        {
            // Cards are added in Furniture order. A question's list holds every furniture card
            // whose name matches.
            Question question = new Question { questionStr = questionStr, bubbleStr = bubbleStr, cards = new List<CardId>() };
            foreach (CardId card in Furniture)
            {
                // WardrobeClothes is matched as "wardrobe", which ends in e and so joins Fridge,
                // Stove and the others under "...e"; "wardrobeclothes" would end in s. Every other
                // name is lowercased whole, so CoffeeMachine becomes "coffeemachine".
                string word = card == CardId.WardrobeClothes ? "wardrobe" : card.ToString().ToLowerInvariant();
                if (matches(word))
                {
                    question.cards.Add(card);
                }
            }
            return question;
        }

        /// <summary>
        /// The animal's lines: per level a question said as a phrase followed by the piece of
        /// furniture (or the letter) asked for; the furniture names, letters and feedback lines.
        /// </summary>
        private static QuestVoiceInfo BuildVoices()
        {
            QuestVoiceInfo info = ScriptableObject.CreateInstance<QuestVoiceInfo>();
            // Each level has one sequence: the phrase, then the item asked for. Level 3 asks with
            // VoiceType.FURNITURE rather than FURNITURE_QUEST.
            info.questionsLevel0 = VoiceSequences("QM_FindA", VoiceType.FURNITURE_QUEST);
            info.questionsLevel1 = VoiceSequences("QM_SearchForA", VoiceType.FURNITURE_QUEST);
            info.questionsLevel2 = VoiceSequences("QM_CanYouFindA", VoiceType.FURNITURE_QUEST);
            info.questionsLevel3 = VoiceSequences("QM_LookForA", VoiceType.FURNITURE);
            info.questionsLevel4_start = VoiceSequences("QM_SomethingThatStartsWith", VoiceType.LETTER_QUEST);
            info.questionsLevel4_end = VoiceSequences("QM_SomethingThatEndsWith", VoiceType.LETTER_QUEST);
            info.letterVoice = new List<SoundInfo>();
            info.letterQuestVoice = new List<SoundInfo>();
            // Adds 26 letters in order, so a letter's index is its distance from 'a'. 'c' is at
            // index 2, with "Letter_c" and "LetterQuest_c".
            for (char letter = 'a'; letter <= 'z'; letter++)
            {
                info.letterVoice.Add(Sound("Letter_" + letter));
                info.letterQuestVoice.Add(Sound("LetterQuest_" + letter));
            }
            info.furnitureVoice = new List<FurnitureInfo>();
            foreach (CardId card in Furniture)
            {
                // Kept in Furniture order; Bed gets "FN_Bed" and "FNQ_Bed".
                info.furnitureVoice.Add(new FurnitureInfo { cardInfo = card, furniture = Sound("FN_" + card), furnitureQuest = Sound("FNQ_" + card) });
            }
            info.thanksVoice = Sounds("QM_Thanks_01", "QM_Thanks_02");
            // The two test lists are left empty.
            info.furnitureTest = new List<SoundInfo>();
            info.furnitureQuestTest = new List<SoundInfo>();
            info.complimentVoice = Sounds("QM_Compliment_01", "QM_Compliment_02", "QM_Compliment_03");
            info.highFiveVoice = Sounds("QM_HighFive_01");
            info.moveFurnitureVoice = Sounds("QM_MoveFurniture_01");
            info.wrongVoice = Sounds("QM_Wrong_01", "QM_Wrong_02");
            info.moveInVoice = Sounds("QM_MoveIn_01", "QM_MoveIn_02");
            return info;
        }

        private static List<QuestionVoiceSequence> VoiceSequences(string phrase, VoiceType asked)
        {
            // The first entry plays the phrase as a VOICE. The second carries only the asked type,
            // with no sound of its own.
            QuestionVoiceSequence sequence = new QuestionVoiceSequence { voice = new List<SingleVoice>() };
            sequence.voice.Add(new SingleVoice { voiceType = VoiceType.VOICE, singleVoices = Sound(phrase) });
            sequence.voice.Add(new SingleVoice { voiceType = asked });
            return new List<QuestionVoiceSequence> { sequence };
        }

        private static SoundInfo Sound(string name)
        {
            // The SoundInfo gets only its name.
            return new SoundInfo { name = name };
        }

        private static List<SoundInfo> Sounds(params string[] names)
        {
            // Makes one SoundInfo per name, in the given order; no names give an empty list.
            List<SoundInfo> sounds = new List<SoundInfo>();
            foreach (string name in names)
            {
                sounds.Add(Sound(name));
            }
            return sounds;
        }
    }
}
