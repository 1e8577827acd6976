using System;
using System.Collections.Generic;
using System.Text;
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using ZenvoRix;

namespace Example
{
    /// <summary>
    /// The scanning, spelling and card parts of a house scene, and the prefabs they load by path:
    /// - the scan (ScanAction, ScanHandler): Vuforia's AR camera (VuforiaBehaviour built disabled),
    ///   DPVuforiaManager with one image target per card, named after the card, the texture
    ///   extraction (TextureExtractor, VideoMapper) and its progress panel on the DesignerUI, the scan
    ///   particles and the model rotator. The AR camera looks down on the cards from 10 units above;
    /// - the spelling (ConfirmAction, BreakWordAction): an orthographic camera looking along +z at the
    ///   word (ortho size 3: 180 screen pixels per unit, the word centred on the screen), the confirm
    ///   stage that the main camera moves to, and CardsManager with every card and its kind;
    /// - the prefabs: the word of each card, the letters a to z, a letter's slot, CameraAccessDenied;
    ///   and the slots' SVG art (each letter's outline, the underlines), which the game loads untyped.
    /// Each part stands apart from the house, at its own x, so that no ray of one camera meets another's.
    /// </summary>
    public static class ScanParts
    {
        public const string CameraAccessDeniedPath = "CameraAccessDenied";
        public const string CharacterBackgroundPath = "Spelling/CharacterBackgroundReference";
        public const string CharacterPrefabsPath = "Spelling/CharacterPrefabs/English/";
        public const string WordsPath = "Spelling/Words/English/";
        public const string CharacterSvgPath = "Spelling/SVGS/English/CharactersBackgroundSVG/";

        public static readonly Vector3 ArArea = new Vector3(100f, 0f, 0f);
        public static readonly Vector3 SpellingArea = new Vector3(200f, 0f, 0f);
        public static readonly Vector3 ConfirmArea = new Vector3(300f, 0f, 0f);

        /// <summary>Half the height of the spelling camera's view, in world units.</summary>
        public const float SpellingOrthoSize = 3f;

        /// <summary>The size of a letter's and a slot's box, before the letters' scale (0.36).</summary>
        private const float LetterBoxSize = 2f;

        /// <summary>
        /// The printed cards that have a drawing to colour (their texture is taken from the camera
        /// image): the furniture and the animals (their clothes). Floors and walls are printed.
        /// </summary>
        public static bool IsColourable(CardId cardId)
        {
            CardType type = GetCardType(cardId);
            return type == CardType.Furniture || type == CardType.Animal;
        }

        /// <summary>The kind of each card, as the cards manager lists them (by their place in CardId).</summary>
        public static CardType GetCardType(CardId cardId)
        {
            if (cardId <= CardId.Ziggy)
            {
                return CardType.Animal;
            }
            if (cardId <= CardId.WashingMachine)
            {
                return CardType.Furniture;
            }
            return cardId <= CardId.BedRoomFloor ? CardType.Floor : CardType.Wall;
        }

        /// <summary>
        /// The word printed on a card: its name in lower case; a name of several words is written on
        /// two lines, the first word on the first ("coffee" / "machine"). Animals are one word.
        /// </summary>
        public static string[] GetWordLines(CardId cardId)
        {
            string name = cardId.ToString();
            if (GetCardType(cardId) == CardType.Animal)
            {
                return new[] { name.ToLowerInvariant(), string.Empty };
            }
            List<string> words = new List<string>();
            StringBuilder word = new StringBuilder();
            foreach (char c in name)
            {
                if (char.IsUpper(c) && word.Length > 0)
                {
                    words.Add(word.ToString());
                    word.Clear();
                }
                word.Append(char.ToLowerInvariant(c));
            }
            words.Add(word.ToString());
            if (words.Count == 1)
            {
                return new[] { words[0], string.Empty };
            }
            return new[] { words[0], string.Join(" ", words.GetRange(1, words.Count - 1)) };
        }

        public static void Register()
        {
            foreach (CardId cardId in Enum.GetValues(typeof(CardId)))
            {
                if (cardId != CardId.None)
                {
                    CardId card = cardId;
                    EngineHost.RegisterPrefab(WordsPath + GetCardType(card) + "/" + card, () => BuildWord(card));
                }
            }
            for (char c = 'a'; c <= 'z'; c++)
            {
                char letter = c;
                EngineHost.RegisterPrefab(CharacterPrefabsPath + Word.GetPathForCharacter(letter), () => BuildCharacter(letter));
                EngineHost.RegisterAsset(CharacterSvgPath + Word.GetPathForCharacter(letter), typeof(SVGAsset));
            }
            foreach (string underline in new[] { "Underline", "Underline_01", "Underline_02" })
            {
                EngineHost.RegisterAsset(CharacterSvgPath + underline, typeof(SVGAsset));
            }
            EngineHost.RegisterPrefab(CharacterBackgroundPath, BuildCharacterBackground);
            EngineHost.RegisterPrefab(CameraAccessDeniedPath, BuildCameraAccessDenied);
        }

        /// <summary>
        /// Adds the parts under the scene root, which holds the DesignerModeSceneController; the
        /// scene's DesignerUI (with its InHouseUI buttons) must exist already.
        /// </summary>
        public static void AddTo(GameObject sceneRoot)
        {
            DesignerUI ui = UnityEngine.Object.FindObjectOfType<DesignerUI>();
            if (ui == null)
            {
                throw new InvalidOperationException("ScanParts.AddTo needs the scene's DesignerUI first.");
            }

            QuestScene.AddCardsManager();

            ExtractTexturePanelUI extractPanel = AddExtractTexturePanel(ui.transform);
            SceneKit.Set(ui, "m_extractTexturePanel", extractPanel);
            // The button that flips the camera (top right of the screen, at 1820 980), hidden until the scan runs.
            SceneKit.Button("FlipCameraButton", ui.transform, new Vector3(860f, 440f, 0f), typeof(Image), typeof(Button), typeof(UIButton)).SetActive(false);
            // The full-screen fade stays on top of the UI.
            Transform fade = ui.transform.Find("Fade");
            if (fade != null)
            {
                fade.SetAsLastSibling();
            }

            ScanAction scanAction = AddScan(sceneRoot.transform, extractPanel);
            ConfirmAction confirmAction = AddConfirm(sceneRoot.transform);
            SceneKit.Set(scanAction, "_confirmAction", confirmAction);

            DesignerModeSceneController controller = sceneRoot.GetComponent<DesignerModeSceneController>();
            SceneKit.Set(controller, "_scanAction", scanAction);
            SceneKit.Set(controller, "_confirmAction", confirmAction);
        }

        #region Scan

        private static ScanAction AddScan(Transform root, ExtractTexturePanelUI extractPanel)
        {
            GameObject arRoot = SceneKit.Object("AR", root, ArArea);

            // Vuforia's camera: the VuforiaBehaviour is built disabled (the scan enables it), its
            // first child holds the camera, which looks down on the cards.
            GameObject arCameraObject = SceneKit.Object("ARCamera", arRoot.transform, new Vector3(0f, 10f, 0f), typeof(VuforiaInitErrorHandler));
            arCameraObject.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
            VuforiaBehaviour vuforia = arCameraObject.AddComponent<VuforiaBehaviour>();
            vuforia.enabled = false;
            GameObject cameraObject = SceneKit.Object("Camera", arCameraObject.transform, Vector3.zero, typeof(Camera));
            Camera arCamera = cameraObject.GetComponent<Camera>();
            arCamera.enabled = false;

            GameObject fadeCanvas = SceneKit.Object("VuforiaFadeOut", arRoot.transform, Vector3.zero, typeof(RectTransform), typeof(Canvas), typeof(VuforiaFadeOut));
            SceneKit.Object("White", fadeCanvas.transform, Vector3.zero, typeof(RectTransform), typeof(Image));

            // The targets: two levels below the manager, which holds the curve of the models' pop.
            GameObject managerObject = SceneKit.Object("DPVuforiaManager", arRoot.transform, Vector3.zero);
            managerObject.AddComponent<AnimationCurveProvider>().AnimationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            DPVuforiaManager manager = managerObject.AddComponent<DPVuforiaManager>();
            SceneKit.Set(manager, "_vuforia", vuforia);
            manager.FadeOut = fadeCanvas.GetComponent<VuforiaFadeOut>();
            GameObject targets = SceneKit.Object("Targets", managerObject.transform, Vector3.zero);
            foreach (CardId cardId in Enum.GetValues(typeof(CardId)))
            {
                if (cardId != CardId.None)
                {
                    AddTarget(targets.transform, cardId);
                }
            }

            // The texture extraction, switched on while scanning: the video mapping plane laid over
            // the shown card, its straight-down camera, and the check that the card is framed.
            GameObject extractorObject = SceneKit.Object("TextureExtractor", arRoot.transform, Vector3.zero);
            extractorObject.SetActive(false);
            GameObject plane = SceneKit.Object("VideoMappingPlane", extractorObject.transform, Vector3.zero,
                typeof(MeshFilter), typeof(MeshRenderer));
            plane.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture")) { name = "VideoMapping" };
            MarkerStateChecker markerChecker = plane.AddComponent<MarkerStateChecker>();
            SceneKit.Set(markerChecker, "arCamera", arCamera);
            GameObject extractedCameraObject = SceneKit.Object("ExtractedTextureCamera", extractorObject.transform, Vector3.zero,
                typeof(Camera), typeof(SnapshotCamera));
            VideoMapper videoMapper = plane.AddComponent<VideoMapper>();
            videoMapper.arCamera = arCamera;
            videoMapper.extractedTextureCamera = extractedCameraObject.GetComponent<Camera>();
            videoMapper.snapshotCamera = extractedCameraObject.GetComponent<SnapshotCamera>();
            videoMapper.markerStateChecker = markerChecker;
            TextureExtractor extractor = extractorObject.AddComponent<TextureExtractor>();
            extractor.videoMapper = videoMapper;
            SceneKit.Set(extractor, "extractTexturePanelUI", extractPanel);

            GameObject particlesObject = SceneKit.Object("ScanParticles", arRoot.transform, Vector3.zero);
            GameObject standard = SceneKit.Object("StandardParticles", particlesObject.transform, Vector3.zero, typeof(ParticleSystem));
            GameObject animal = SceneKit.Object("AnimalParticles", particlesObject.transform, Vector3.zero, typeof(ParticleSystem));
            ScanParticles particles = particlesObject.AddComponent<ScanParticles>();
            SceneKit.Set(particles, "standardParticles", standard.GetComponent<ParticleSystem>());
            SceneKit.Set(particles, "animalParticles", animal.GetComponent<ParticleSystem>());

            // The model rotator halfway between the cards and the camera.
            GameObject rotatorTarget = SceneKit.Object("RotatorTarget", arRoot.transform, new Vector3(0f, 5f, 0f));
            GameObject rotator = SceneKit.Object("ModelRotator", arRoot.transform, new Vector3(0f, 5f, 0f), typeof(ModelRotator));

            GameObject scanObject = SceneKit.Object("ScanAction", root, Vector3.zero, typeof(SoundPlayer));
            ScanHandler scanHandler = scanObject.AddComponent<ScanHandler>();
            SceneKit.Set(scanHandler, "_vuforiaManager", manager);
            SceneKit.Set(scanHandler, "_textureExtractor", extractor);
            ScanAction scanAction = scanObject.AddComponent<ScanAction>();
            SceneKit.Set(scanAction, "_scanParticles", particles);
            SceneKit.Set(scanAction, "_rotatorTarget", rotatorTarget.transform);
            SceneKit.Set(scanAction, "_modelRotator", rotator.GetComponent<ModelRotator>());
            return scanAction;
        }

        /// <summary>
        /// A card's image target (1 x 1, named after the card) with its model (its scanned part's
        /// material is named "..._AR") and the model's pose on the confirm stage. An animal's model
        /// has its body and head animators, its clothes and its head, and the card its door.
        /// </summary>
        private static void AddTarget(Transform targets, CardId cardId)
        {
            string name = cardId.ToString();
            CardType type = GetCardType(cardId);
            GameObject target = SceneKit.Object(name, targets, Vector3.zero, typeof(ImageTargetBehaviour), typeof(RendererController));
            target.GetComponent<ImageTargetBehaviour>().SetTrackableName(name);

            GameObject model = SceneKit.Object(name + "Model", target.transform, Vector3.zero, typeof(MeshFilter), typeof(MeshRenderer));
            model.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = name + (type == CardType.Animal ? "_Body" : "_AR") };
            GameObject pointOnConfirm = SceneKit.Object("PointOnConfirm", target.transform, Vector3.zero);

            ArTarget arTarget;
            switch (type)
            {
                case CardType.Animal:
                    arTarget = AddAnimal(target, model);
                    break;
                case CardType.Floor:
                    arTarget = target.AddComponent<FloorTarget>();
                    break;
                case CardType.Wall:
                    arTarget = target.AddComponent<WallTarget>();
                    break;
                default:
                    arTarget = target.AddComponent<ArTarget>();
                    break;
            }
            SceneKit.Set(arTarget, "model", model.transform);
            SceneKit.Set(arTarget, "pointOnConfirm", pointOnConfirm.transform);
            SceneKit.Set(arTarget, "cardId", cardId);
            SceneKit.Set(arTarget, "customizable", IsColourable(cardId));
        }

        private static ArTarget AddAnimal(GameObject target, GameObject model)
        {
            target.AddComponent<SoundPlayer>();
            GameObject body = SceneKit.Object("Body", model.transform, Vector3.zero, typeof(Animator), typeof(AnimatorEventReciever));
            GameObject head = SceneKit.Object("Head", model.transform, new Vector3(0f, 1f, 0f), typeof(Animator));
            GameObject clothes = SceneKit.Object("Clothes", model.transform, Vector3.zero, typeof(MeshFilter), typeof(MeshRenderer));
            clothes.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = target.name + "_Clothes_AR" };
            HeadController headController = new HeadController();
            SceneKit.Set(headController, "head", head.transform);
            SceneKit.Set(model.AddComponent<SpellingAnimalController>(), "headController", headController);

            GameObject door = SceneKit.Object("Door", target.transform, Vector3.zero, typeof(Animation));
            door.SetActive(false);

            ClothesInventory clothesInventory = ScriptableObject.CreateInstance<ClothesInventory>();
            clothesInventory.name = "ClothesInventory";
            ClothesInventory.ClotheTexture clotheTexture = new ClothesInventory.ClotheTexture();
            clotheTexture.texture = new Texture2D(64, 64) { name = target.name + "_Clothes" };
            SceneKit.Set(clothesInventory, "clotheTextures", new List<ClothesInventory.ClotheTexture> { clotheTexture });

            AnimalTarget animalTarget = target.AddComponent<AnimalTarget>();
            SceneKit.Set(animalTarget, "_bodyAnimator", body.GetComponent<Animator>());
            SceneKit.Set(animalTarget, "_headAnimator", head.GetComponent<Animator>());
            SceneKit.Set(animalTarget, "_doorAnimation", door.GetComponent<Animation>());
            SceneKit.Set(animalTarget, "_clotheId", 0);
            SceneKit.Set(animalTarget, "_clotheInventory", clothesInventory);
            SceneKit.Set(animalTarget, "_clothe", clothes.GetComponent<MeshRenderer>());
            SceneKit.Set(animalTarget, "_clotheRenderer", clothes.GetComponent<MeshRenderer>());
            SceneKit.Set(animalTarget, "_animatorEventReceiver", body.GetComponent<AnimatorEventReciever>());
            return animalTarget;
        }

        /// <summary>
        /// The progress panel of the texture extraction on a UI (the DesignerUI, the quest's canvas):
        /// a panel for horizontal card pictures and one for vertical ones, each hidden until shown.
        /// </summary>
        public static ExtractTexturePanelUI AddExtractTexturePanel(Transform ui)
        {
            GameObject panelUIObject = SceneKit.Object("ExtractTexturePanelUI", ui, Vector3.zero, typeof(RectTransform));
            ExtractTexturePanelUI panelUI = panelUIObject.AddComponent<ExtractTexturePanelUI>();
            SceneKit.Set(panelUI, "horizontalBackCamera", AddExtractTexturePanel(panelUIObject.transform, "HorizontalBackCamera"));
            SceneKit.Set(panelUI, "verticalBackCamera", AddExtractTexturePanel(panelUIObject.transform, "VerticalBackCamera"));
            return panelUI;
        }

        private static ExtractTexturePanel AddExtractTexturePanel(Transform parent, string name)
        {
            GameObject panelObject = SceneKit.Object(name, parent, Vector3.zero, typeof(RectTransform));
            panelObject.SetActive(false);
            GameObject frame = SceneKit.Object("Frame", panelObject.transform, Vector3.zero, typeof(RectTransform), typeof(SVGImage));
            GameObject targetImage = SceneKit.Object("TargetImage", panelObject.transform, Vector3.zero, typeof(RectTransform), typeof(Image));
            GameObject particlesParent = SceneKit.Object("Particles", panelObject.transform, Vector3.zero, typeof(ParticleSystem));

            GameObject bar = SceneKit.Object("ProgressBar", panelObject.transform, new Vector3(0f, -300f, 0f), typeof(RectTransform));
            GameObject barReference = SceneKit.Object("BarReference", bar.transform, Vector3.zero, typeof(RectTransform), typeof(SVGImage));
            ((RectTransform)barReference.transform).sizeDelta = new Vector2(600f, 40f);
            GameObject barTransform = SceneKit.Object("Bar", bar.transform, Vector3.zero, typeof(RectTransform), typeof(SVGImage));
            ((RectTransform)barTransform.transform).sizeDelta = new Vector2(0f, 40f);
            UIProgressBar progressBar = bar.AddComponent<UIProgressBar>();
            progressBar.barReference = (RectTransform)barReference.transform;
            progressBar.barTransform = (RectTransform)barTransform.transform;

            ExtractTexturePanel panel = panelObject.AddComponent<ExtractTexturePanel>();
            SceneKit.Set(panel, "frame", frame.GetComponent<SVGImage>());
            SceneKit.Set(panel, "progressBar", progressBar);
            SceneKit.Set(panel, "targetImage", targetImage.GetComponent<Image>());
            SceneKit.Set(panel, "particlesParent", particlesParent);
            return panel;
        }

        #endregion

        #region Confirm and spelling

        private static ConfirmAction AddConfirm(Transform root)
        {
            // The confirm stage: the main camera moves to the camera point and looks along +z at the
            // model holder.
            GameObject confirmRoot = SceneKit.Object("Confirm", root, ConfirmArea);
            GameObject cameraPoint = SceneKit.Object("CameraPoint", confirmRoot.transform, new Vector3(0f, 0f, -10f));
            GameObject modelHolder = SceneKit.Object("ConfirmModelHolder", confirmRoot.transform, new Vector3(0f, -1.5f, 0f));

            // The spelling: the word under its parent, the letters in front of their slots.
            GameObject spellingRoot = SceneKit.Object("Spelling", root, SpellingArea);
            GameObject spellingCameraObject = SceneKit.Object("SpellingCamera", spellingRoot.transform, new Vector3(0f, 0f, -10f), typeof(Camera));
            Camera spellingCamera = spellingCameraObject.GetComponent<Camera>();
            spellingCamera.orthographic = true;
            spellingCamera.orthographicSize = SpellingOrthoSize;
            spellingCamera.enabled = false;
            DPRaycastCamera2d raycastCamera = spellingCameraObject.AddComponent<DPRaycastCamera2d>();
            GameObject word = SceneKit.Object("Word", spellingRoot.transform, Vector3.zero);
            GameObject characters = SceneKit.Object("Characters", word.transform, Vector3.zero);
            GameObject backgrounds = SceneKit.Object("CharactersBackground", word.transform, Vector3.zero);
            GameObject particle = SceneKit.Object("SpellParticles", spellingRoot.transform, Vector3.zero);
            GameObject dummy = SceneKit.Object("HeadTargetDummy", spellingRoot.transform, Vector3.zero);
            GameObject background = SceneKit.Object("SpellingBackground", spellingRoot.transform, Vector3.zero, typeof(RectTransform), typeof(SVGImage));
            background.GetComponent<SVGImage>().enabled = false;

            GameObject confirmObject = SceneKit.Object("ConfirmAction", root, Vector3.zero);
            GameObject breakWordObject = SceneKit.Object("BreakWordAction", confirmObject.transform, Vector3.zero, typeof(SoundPlayer));
            BreakWordAction breakWord = breakWordObject.AddComponent<BreakWordAction>();
            SceneKit.Set(breakWord, "_physicsParams", new BreakWordAction.PhysicsParams());
            SceneKit.Set(breakWord, "_charactersParent", characters.transform);
            SceneKit.Set(breakWord, "_charactersBackgroundParent", backgrounds.transform);
            SceneKit.Set(breakWord, "_raycastCamera", raycastCamera);
            SceneKit.Set(breakWord, "_orthoCamera", spellingCamera);
            SceneKit.Set(breakWord, "_backgroundImage", background.GetComponent<SVGImage>());
            SceneKit.Set(breakWord, "_particleTransform", particle.transform);
            CharacterToFollowLogic followLogic = new CharacterToFollowLogic();
            SceneKit.Set(followLogic, "_dummy", dummy);
            SceneKit.Set(breakWord, "_characterToFollowLogic", followLogic);

            ConfirmAction confirmAction = confirmObject.AddComponent<ConfirmAction>();
            SceneKit.Set(confirmAction, "_breakWordAction", breakWord);
            SceneKit.Set(confirmAction, "_currentLanguage", Languages.English);
            SceneKit.Set(confirmAction, "_confirmModelHolder", modelHolder.transform);
            SceneKit.Set(confirmAction, "_cameraPoint", cameraPoint.transform);
            SceneKit.Set(confirmAction, "_wallFloorInventory", FindWallFloorInventory());
            return confirmAction;
        }

        /// <summary>
        /// The rooms' inventory of wall and floor textures (the house's floors and walls hold it),
        /// else a house scene's one.
        /// </summary>
        private static WallFloorInventory FindWallFloorInventory()
        {
            foreach (SavableFloor floor in UnityEngine.Object.FindObjectsOfType<SavableFloor>())
            {
                if (floor.wallFloorInventory != null)
                {
                    return floor.wallFloorInventory;
                }
            }
            return HouseScene.BuildWallFloorInventory();
        }

        /// <summary>A card's word, with the sound player that says it and its letters.</summary>
        private static GameObject BuildWord(CardId cardId)
        {
            string[] lines = GetWordLines(cardId);
            GameObject wordObject = SceneKit.Object(cardId.ToString(), null, Vector3.zero);
            Word word = wordObject.AddComponent<Word>();
            word.wordStr = lines[0];
            word.wordStr_2 = lines[1];
            word.wordType = lines[1].Length > 0 ? Word.WordType.Line_2 : Word.WordType.Line_1;
            word.m_audioId = string.Empty;
            SceneKit.Object("Sounds", wordObject.transform, Vector3.zero, typeof(SoundPlayer));
            return wordObject;
        }

        /// <summary>
        /// A letter: its picture, its box (the touch's and the slot check's), the drag and the eyes
        /// (the first child).
        /// </summary>
        private static GameObject BuildCharacter(char letter)
        {
            GameObject character = SceneKit.Object(letter.ToString(), null, Vector3.zero,
                typeof(SVGRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(DPRaycastReceiver2d), typeof(DPDrag2d));
            character.GetComponent<BoxCollider2D>().size = new Vector2(LetterBoxSize, LetterBoxSize);
            GameObject eyes = SceneKit.Object("Eyes", character.transform, new Vector3(0f, 0.3f, -0.1f));
            GameObject leftEye = SceneKit.Object("LeftEye", eyes.transform, new Vector3(-0.3f, 0f, 0f), typeof(SVGRenderer));
            GameObject rightEye = SceneKit.Object("RightEye", eyes.transform, new Vector3(0.3f, 0f, 0f), typeof(SVGRenderer));
            CharacterDragController.EyesController eyesController = new CharacterDragController.EyesController();
            SceneKit.Set(eyesController, "_leftEye", AddEye(leftEye));
            SceneKit.Set(eyesController, "_rightEye", AddEye(rightEye));
            SceneKit.Set(character.AddComponent<CharacterDragController>(), "_eyesController", eyesController);
            return character;
        }

        private static EyeController AddEye(GameObject eye)
        {
            GameObject eyeBlack = SceneKit.Object("EyeBlack", eye.transform, new Vector3(0f, 0f, -0.02f), typeof(SVGRenderer));
            EyeController eyeController = eye.AddComponent<EyeController>();
            eyeController.eyeBlack = eyeBlack.GetComponent<SVGRenderer>();
            return eyeController;
        }

        /// <summary>A letter's slot, on the layer that a dropped letter looks for.</summary>
        private static GameObject BuildCharacterBackground()
        {
            GameObject slot = SceneKit.Object("CharacterBackground", null, Vector3.zero, typeof(SVGRenderer), typeof(BoxCollider2D));
            slot.GetComponent<BoxCollider2D>().size = new Vector2(LetterBoxSize, LetterBoxSize);
            slot.layer = LayerMask.NameToLayer("CharacterBackground");
            return slot;
        }

        /// <summary>
        /// The camera-access panel on its own canvas: title, message and the OK button, whose click
        /// calls UserValid; the panel pops in by scale.
        /// </summary>
        private static GameObject BuildCameraAccessDenied()
        {
            GameObject canvas = SceneKit.Object("CameraAccessDenied", null, Vector3.zero, typeof(RectTransform), typeof(Canvas));
            CameraAccessUI accessUI = canvas.AddComponent<CameraAccessUI>();

            GameObject panel = SceneKit.Object("Panel", canvas.transform, Vector3.zero, typeof(RectTransform), typeof(Image));
            ((RectTransform)panel.transform).sizeDelta = new Vector2(1000f, 600f);
            panel.transform.localScale = Vector3.zero;
            DG.Tweening.DOTweenAnimation popIn = panel.AddComponent<DG.Tweening.DOTweenAnimation>();
            popIn.animationType = DG.Tweening.DOTweenAnimation.AnimationType.Scale;
            popIn.endValueV3 = Vector3.one;
            popIn.duration = 0.3f;
            popIn.autoPlay = false;
            popIn.autoKill = false;
            panel.SetActive(false);

            LanguageSnippet title = AddText(panel.transform, "Title", new Vector3(0f, 200f, 0f), "cameraAccessTitle");
            LanguageSnippet message = AddText(panel.transform, "Message", Vector3.zero, "messageAndroid");
            GameObject ok = SceneKit.Object("OkButton", panel.transform, new Vector3(0f, -200f, 0f),
                typeof(RectTransform), typeof(Image), typeof(Button));
            ((RectTransform)ok.transform).sizeDelta = new Vector2(300f, 120f);
            LanguageSnippet okText = AddText(ok.transform, "Text", Vector3.zero, "ok");
            UnityEditor.Events.UnityEventTools.AddPersistentListener(ok.GetComponent<Button>().onClick, accessUI.UserValid);

            SceneKit.Set(accessUI, "_panel", panel);
            SceneKit.Set(accessUI, "_title", title);
            SceneKit.Set(accessUI, "_message", message);
            SceneKit.Set(accessUI, "_ok", okText);
            return canvas;
        }

        private static LanguageSnippet AddText(Transform parent, string name, Vector3 localPosition, string snippet)
        {
            GameObject textObject = SceneKit.Object(name, parent, localPosition, typeof(RectTransform), typeof(Text));
            LanguageSnippet languageSnippet = textObject.AddComponent<LanguageSnippet>();
            languageSnippet.snippet = snippet;
            return languageSnippet;
        }

        #endregion
    }
}
