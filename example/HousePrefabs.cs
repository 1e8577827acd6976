using System;
using System.Collections.Generic;
using UnityEngine;
using ZenvoRix;

namespace Example
{
    /// <summary>
    /// The prefabs of the house scenes: the grid objects and small objects that saved and default
    /// houses name, and the tile and effect prefabs that the house
    /// scene refers to (the house model, HouseSelection/HouseModel_0&lt;skin&gt;, is the house selection's).
    /// Placeholder art: every renderer has a material, nothing more.
    /// </summary>
    public static partial class HousePrefabs
    {
        public const string TilePath = "HouseScene/Tile";
        public const string EffectsPath = "HouseScene/Effects/";

        /// <summary>
        /// Furniture kinds of the default houses: type, width in tiles, height, toggle component (or
        /// null). Every other furniture (a scanned card can bring any) is a plain one-tile piece.
        /// </summary>
        private static readonly object[][] Furnitures =
        {
            new object[] { GridObjectType.Bathtub, 2, 0.8f, null },
            new object[] { GridObjectType.Bed, 2, 0.8f, null },
            new object[] { GridObjectType.Fridge, 1, 2f, null },
            new object[] { GridObjectType.Lamp, 1, 1.6f, typeof(ToggableLamp) },
            new object[] { GridObjectType.Sofa, 2, 1f, null },
            new object[] { GridObjectType.Table, 2, 0.9f, null },
            new object[] { GridObjectType.Television, 1, 1.2f, typeof(ToggableTelevision) },
        };

        private static readonly GridObjectType[] Animals =
        {
            GridObjectType.MeiMei, GridObjectType.Richy, GridObjectType.Tao, GridObjectType.ZenleTix, GridObjectType.Ziggy,
            GridObjectType.MeiMeiJr, GridObjectType.RichyJr, GridObjectType.TaoJr, GridObjectType.ZenleTixJr, GridObjectType.ZiggyJr,
        };

        /// <summary>Small object kinds: type, component (eatables and drinkables go to the mouth).</summary>
        private static readonly object[][] SmallObjects =
        {
            new object[] { SmallObjectType.Apple, typeof(EatableSmallObject) },
            new object[] { SmallObjectType.Bread, typeof(EatableSmallObject) },
            new object[] { SmallObjectType.Juice, typeof(DrinkableSmallObject) },
            new object[] { SmallObjectType.Cup, typeof(DrinkableSmallObject) },
            new object[] { SmallObjectType.Book, typeof(SmallObject) },
        };

        public static void Register()
        {
            foreach (GridObjectType furniture in Enum.GetValues(typeof(GridObjectType)))
            {
                if (!GridObjectDataConverter.IsAnimal(furniture))
                {
                    GridObjectType type = furniture;
                    EngineHost.RegisterPrefab(GridObjectDataConverter.GetPrefabPath(type), () => Furniture(type, 1, 1f, null));
                }
            }
            foreach (object[] f in Furnitures)
            {
                object[] kind = f;
                EngineHost.RegisterPrefab(GridObjectDataConverter.GetPrefabPath((GridObjectType)kind[0]),
                    () => Furniture((GridObjectType)kind[0], (int)kind[1], (float)kind[2], (Type)kind[3]));
            }
            foreach (GridObjectType a in Animals)
            {
                GridObjectType type = a;
                EngineHost.RegisterPrefab(GridObjectDataConverter.GetPrefabPath(type), () => Animal(type));
            }
            foreach (object[] s in SmallObjects)
            {
                object[] kind = s;
                EngineHost.RegisterPrefab("SmallObjects/" + kind[0], () => SmallObject((SmallObjectType)kind[0], (Type)kind[1]));
            }
            RegisterToggableFurniture();
            RegisterRoomFurniture();
            RegisterHoldingFurniture();
            EngineHost.RegisterPrefab(TilePath, () => new GameObject("Tile", typeof(TileVisualizer)));
            foreach (EffectsType effect in Enum.GetValues(typeof(EffectsType)))
            {
                EffectsType type = effect;
                EngineHost.RegisterPrefab(EffectsPath + type, () => Effect(type));
            }
        }

        /// <summary>Furniture that toggles on a tap (HousePrefabs.Toggables.cs).</summary>
        static partial void RegisterToggableFurniture();

        /// <summary>Kitchen and bathroom furniture that animals and small objects use (HousePrefabs.Interactions.cs).</summary>
        static partial void RegisterRoomFurniture();

        /// <summary>Shelves, drawers and wardrobes that hold small objects (HousePrefabs.Holders.cs).</summary>
        static partial void RegisterHoldingFurniture();

        /// <summary>A prefab the scene refers to, as the scene file's prefab reference.</summary>
        public static GameObject Get(string path)
        {
            return (GameObject)Resources.Load(path);
        }

        /// <summary>The effect prefab of each effect type, as a house's EffectsManager lists them.</summary>
        public static List<EffectsManager.EffectPrefab> Effects()
        {
            List<EffectsManager.EffectPrefab> effects = new List<EffectsManager.EffectPrefab>();
            foreach (EffectsType type in Enum.GetValues(typeof(EffectsType)))
            {
                effects.Add(new EffectsManager.EffectPrefab { type = type, prefab = Get(EffectsPath + type) });
            }
            return effects;
        }

        /// <summary>A renderer with its own placeholder material (the name tells the code which part it is).</summary>
        public static MeshRenderer Look(GameObject gameObject, string materialName)
        {
            MeshRenderer renderer = gameObject.AddComponent<MeshRenderer>();
            Material material = new Material(Shader.Find("Standard"));
            material.name = materialName;
            renderer.sharedMaterial = material;
            return renderer;
        }

        private static GameObject Part(string name, Transform parent, Vector3 localPosition, params Type[] components)
        {
            return SceneKit.Object(name, parent, localPosition, components);
        }

        /// <summary>
        /// Root (grid object, its save component) at the corner of its first tile; the dragger in
        /// the middle of its width, holding the model and the touched collider; the grid raycaster
        /// over the middle of the first tile; the current position with the marker and the shadow.
        /// </summary>
        private static GameObject GridObjectBase(GridObjectType type, int size, float height, Type gridObjectType,
            Type savableType, Type modelType, out GameObject dragger, out GameObject skin)
        {
            GameObject root = new GameObject(type.ToString(), gridObjectType, savableType);
            GridObject gridObject = (GridObject)root.GetComponent(gridObjectType);
            SceneKit.Set(gridObject, "_gridObjectType", type);
            SceneKit.Set(gridObject, "_size", size);
            SceneKit.Set(gridObject, "_subComponents", new MonoBehaviour[0]);

            dragger = Part("Dragger", root.transform, new Vector3(size * 0.5f, 0f, 0f), typeof(GridObjectDragger), typeof(DPDrag));
            GameObject model = Part("Model", dragger.transform, new Vector3(0f, 0f, -0.5f), modelType);
            skin = Part("Skin", model.transform, Vector3.zero, typeof(ModelSkin));
            Look(Part("Mesh", skin.transform, new Vector3(0f, height * 0.5f, 0f)), type + "_AR");
            GameObject touch = Part("DragCollider", dragger.transform, Vector3.zero, typeof(DPRaycastReceiver));
            BoxCollider box = SceneKit.Box(touch, new Vector3(size, height, 1f));
            box.center = new Vector3(0f, height * 0.5f, -0.5f);

            Part("GridRaycaster", root.transform, new Vector3(0.5f, 1f, -0.5f), typeof(GridRaycaster));
            GameObject current = Part("CurrentPosition", root.transform, Vector3.zero, typeof(CurrentPosition));
            GameObject marker = Part("PositionMarker", current.transform, new Vector3(0.5f, 0.01f, -0.5f), typeof(PositionMarker));
            SceneKit.Set(marker.GetComponent<PositionMarker>(), "markerSize", size);
            Look(marker, "PositionMarker");
            Look(Part("Object_Shadow", current.transform, new Vector3(size * 0.5f, 0.01f, -0.5f)), "Object_Shadow");
            return root;
        }

        private static GameObject Furniture(GridObjectType type, int size, float height, Type toggle)
        {
            GameObject dragger;
            GameObject skin;
            GameObject root = GridObjectBase(type, size, height, typeof(FurnitureOnGrid), typeof(SavableFurniture),
                typeof(GridFurnitureModel), out dragger, out skin);
            GameObject model = skin.transform.parent.gameObject;
            SceneKit.Set(model.AddComponent<GhostShader>(), "shader", Shader.Find("AR/Ghost"));

            if (toggle == typeof(ToggableLamp))
            {
                root.AddComponent<HouseObjectSoundPlayer>();
                ToggableLamp lamp = root.AddComponent<ToggableLamp>();
                SceneKit.Set(lamp, "m_rendererLampLight", Look(Part("LampLight", skin.transform, new Vector3(0f, height, 0f)), "LampLight"));
                SceneKit.Set(lamp, "m_rendererSpotLight", Look(Part("SpotLight", skin.transform, new Vector3(0f, 0.01f, 0f)), "LightGradient"));
            }
            else if (toggle == typeof(ToggableTelevision))
            {
                root.AddComponent<HouseObjectSoundPlayer>();
                ToggableTelevision tv = root.AddComponent<ToggableTelevision>();
                GameObject screen = Part("Screen", skin.transform, new Vector3(0f, height * 0.7f, -0.2f));
                SceneKit.Set(tv, "tvModel", skin.transform);
                SceneKit.Set(tv, "drawedScreen", Look(screen, "TVScreen_AR"));
                SceneKit.Set(tv, "lightning", Look(Part("Lightning", skin.transform, new Vector3(0f, height * 0.7f, -0.6f)), "GlowSoft"));
                SceneKit.Set(tv, "screenCenterPoint", Part("ScreenCenter", screen.transform, Vector3.zero).transform);
                GameObject frames = Part("DefaultAnimation", screen.transform, Vector3.zero, typeof(FrameAnimator));
                SceneKit.Set(frames.GetComponent<FrameAnimator>(), "renderer", Look(frames, "TVFrames"));
                SceneKit.Set(tv, "defaultTVAnimation", frames.GetComponent<FrameAnimator>());
                frames.SetActive(false);
            }
            return root;
        }

        /// <summary>
        /// An animal: its state machine's body and head animators, head bone, hands and mouth
        /// anchors (it takes small objects on the collider it is touched by), clothes renderer and
        /// the points its effects play at; the dragger also turns touches into clicks.
        /// </summary>
        private static GameObject Animal(GridObjectType type)
        {
            GameObject dragger;
            GameObject skin;
            GameObject root = GridObjectBase(type, 1, 1.2f, typeof(AnimalOnGrid), typeof(SavableAnimal),
                typeof(GridAnimalModel), out dragger, out skin);
            root.AddComponent<Animal>();
            root.AddComponent<AnimalSmallObjectsReceiver>();
            root.AddComponent<AnimalSmallObjectsHolder>();
            root.AddComponent<ParticlesColorHandler>();
            root.AddComponent<HouseObjectSoundPlayer>();
            dragger.AddComponent<ClickTransferer>();
            dragger.transform.Find("DragCollider").gameObject.AddComponent<SOHandler>();
            SceneKit.Set(root.GetComponent<AnimalSmallObjectsHolder>(), "holderId", SmallObjectHolder.HolderIdEnum.Animal);

            Transform body = skin.transform.Find("Mesh");
            Animator bodyAnimator = body.gameObject.AddComponent<Animator>();
            GameObject head = Part("Head", skin.transform, new Vector3(0f, 1.1f, 0f), typeof(Animator));
            Look(head, type + "Head");

            AnimalFSM fsm = new AnimalFSM();
            SceneKit.Set(fsm.AnimationsManager, "bodyAnimator", bodyAnimator);
            SceneKit.Set(fsm.AnimationsManager, "headAnimator", head.GetComponent<Animator>());
            HeadController headController = new HeadController();
            SceneKit.Set(headController, "head", head.transform);

            Animal animal = root.GetComponent<Animal>();
            SceneKit.Set(animal, "animalFSM", fsm);
            SceneKit.Set(animal, "headController", headController);
            SceneKit.Set(animal, "animalAnchorPoint", Part("AnchorPoint", skin.transform, Vector3.zero).transform);
            SceneKit.Set(animal, "animalCenter", Part("Center", skin.transform, new Vector3(0f, 0.6f, 0f)).transform);
            Transform mouth = Part("Mouth", head.transform, new Vector3(0f, -0.1f, -0.4f), typeof(AnimalAnchor)).transform;
            SceneKit.Set(animal, "mouthPoint", mouth);
            SceneKit.Set(animal, "eatParticlesPoint", Part("EatParticlesPoint", mouth, Vector3.zero).transform);

            AnimalSmallObjectsReceiver receiver = root.GetComponent<AnimalSmallObjectsReceiver>();
            AnimalAnchor left = Part("LeftHand", skin.transform, new Vector3(-0.4f, 0.6f, -0.3f), typeof(AnimalAnchor)).GetComponent<AnimalAnchor>();
            AnimalAnchor right = Part("RightHand", skin.transform, new Vector3(0.4f, 0.6f, -0.3f), typeof(AnimalAnchor)).GetComponent<AnimalAnchor>();
            SceneKit.Set(left, "id", 0);
            SceneKit.Set(right, "id", 1);
            SceneKit.Set(mouth.GetComponent<AnimalAnchor>(), "id", 2);
            SceneKit.Set(receiver, "leftHandAnchor", left);
            SceneKit.Set(receiver, "rightHandAnchor", right);
            SceneKit.Set(receiver, "mouthAnchor", mouth.GetComponent<AnimalAnchor>());
            SceneKit.Set(receiver, "dropPoint", Part("DropPoint", root.transform, new Vector3(0.3f, 0.1f, -0.9f)).transform);
            SceneKit.Set(receiver, "dropPoint2", Part("DropPoint2", root.transform, new Vector3(0.7f, 0.1f, -0.9f)).transform);

            ClothesInventory inventory = ScriptableObject.CreateInstance<ClothesInventory>();
            inventory.name = "ClothesInventory";
            ClothesInventory.ClotheTexture none = new ClothesInventory.ClotheTexture();
            SceneKit.Set(inventory, "clotheTextures", new System.Collections.Generic.List<ClothesInventory.ClotheTexture> { none });
            AnimalSmallObjectsReceiver.ClothesReceiver clothes = new AnimalSmallObjectsReceiver.ClothesReceiver();
            SceneKit.Set(clothes, "clotheRenderer", body.GetComponent<Renderer>());
            SceneKit.Set(clothes, "clothesInventory", inventory);
            SceneKit.Set(clothes, "currentClothTextureID", 0);
            SceneKit.Set(clothes, "removedClothPoint", Part("RemovedClothPoint", root.transform, new Vector3(0.5f, 0.1f, -1f)).transform);
            SceneKit.Set(clothes, "cloudEffectPoint", Part("CloudEffectPoint", skin.transform, new Vector3(0f, 0.6f, 0f)).transform);
            SceneKit.Set(receiver, "clothesReceiver", clothes);
            return root;
        }

        /// <summary>
        /// A small object: touched and dragged on its room's dragging plane by the root's collider,
        /// its model (with a texture that the room's atlas packs), the point it casts from when
        /// dropped and the collider it rests with.
        /// </summary>
        private static GameObject SmallObject(SmallObjectType type, Type smallObjectType)
        {
            // A click transferer: on a shelf or a wardrobe the object passes taps to its furniture.
            GameObject root = new GameObject(type.ToString(), smallObjectType, typeof(Attachable), typeof(DPDragOnPlane),
                typeof(DPRaycastReceiver), typeof(Rigidbody), typeof(HouseObjectSoundPlayer), typeof(SavableSO), typeof(ClickTransferer));
            SceneKit.Box(root, new Vector3(0.5f, 0.5f, 0.5f));
            SmallObject smallObject = (SmallObject)root.GetComponent(smallObjectType);
            SceneKit.Set(smallObject, "_smallObjectType", type);
            SceneKit.Set(smallObject, "_subComponents", new MonoBehaviour[0]);
            SceneKit.Set(smallObject, "_activables", new MonoBehaviour[0]);
            // No drift once released: the object stays where it is put.
            root.GetComponent<DPDragOnPlane>().dragObjectLerper = new DPBasicDragObjectLerper { reduceSpeedAfterReleaseFactor = 1f };

            GameObject skin = Part("Model", root.transform, Vector3.zero, typeof(ModelSkin), typeof(MeshFilter));
            MeshRenderer renderer = Look(skin, type.ToString());
            renderer.sharedMaterial.mainTexture = new Texture2D(2, 2);
            Part("Raycaster", root.transform, Vector3.zero, typeof(SORaycaster));
            GameObject collision = Part("Collision", root.transform, Vector3.zero, typeof(SOCollisionCollider));
            SceneKit.Box(collision, new Vector3(0.3f, 0.2f, 0.3f));
            if (smallObject is DrinkableSmallObject)
            {
                ((DrinkableSmallObject)smallObject).pointOnMouth = Part("PointOnMouth", root.transform, Vector3.zero).transform;
            }
            return root;
        }

        private static GameObject Effect(EffectsType type)
        {
            GameObject effect = new GameObject(type.ToString());
            Part("Particles", effect.transform, Vector3.zero, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
            return effect;
        }
    }
}
