using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Example
{
    public static partial class HousePrefabs
    {
        /// <summary>Clothe texture ids of the clothes inventory: 0 is no clothe.</summary>
        public const int ClotheTextureCount = 4;

        /// <summary>
        /// Furniture that holds small objects and the small objects that hold or dress: the
        /// bookshelf (a shelf whose first slot refills itself with a book), the wardrobe (a hanging
        /// clothe and a clothes shelf that refills itself), the clothe, the plate (food is put on
        /// it) and the animals, whose worn clothe comes from the clothes inventory and falls as a
        /// clothe when another one is put on.
        /// </summary>
        static partial void RegisterHoldingFurniture()
        {
            EngineHost.RegisterPrefab(GridObjectDataConverter.GetPrefabPath(GridObjectType.Bookshelf), HoldingBookshelf);
            EngineHost.RegisterPrefab(GridObjectDataConverter.GetPrefabPath(GridObjectType.Wardrobe), HoldingWardrobe);
            EngineHost.RegisterPrefab("SmallObjects/" + SmallObjectType.Clothe, HoldingClothe);
            EngineHost.RegisterPrefab("SmallObjects/" + SmallObjectType.Plate, HoldingPlate);
            foreach (GridObjectType a in Animals)
            {
                GridObjectType type = a;
                EngineHost.RegisterPrefab(GridObjectDataConverter.GetPrefabPath(type), () => HoldingAnimal(type));
            }
        }

        /// <summary>
        /// A bookshelf: one shelf across its front, two slots; the first one starts with a book and
        /// gets a new one a while after it is taken.
        /// </summary>
        private static GameObject HoldingBookshelf()
        {
            GameObject root = Furniture(GridObjectType.Bookshelf, 1, 2f, null);
            Transform skin = root.GetComponentInChildren<ModelSkin>(true).transform;
            HoldingShelf(skin, new Vector3(0f, 1f, 0f), SmallObjectHolder.HolderIdEnum.Shelve1, new Vector3(0.9f, 0.8f, 0.2f),
                new[] { new Vector3(-0.25f, 0.1f, -0.4f), new Vector3(0.25f, 0.1f, -0.4f) }, Size.Small,
                HoldingPrefab<SmallObject>("SmallObjects/" + SmallObjectType.Book), null);
            return root;
        }

        /// <summary>
        /// A wardrobe: the hanger shows one clothe (a clothe dropped on the wardrobe hangs there when
        /// it is empty) and the clothes shelf below refills itself with a clothe of texture 2. The
        /// hanger is a part of its own, so that its receiver finds only its own drop collider; its
        /// receiver and the clothe initializer are sub-components that the grid object initializes.
        /// </summary>
        private static GameObject HoldingWardrobe()
        {
            GameObject root = Furniture(GridObjectType.Wardrobe, 1, 2f, null);
            Transform skin = root.GetComponentInChildren<ModelSkin>(true).transform;

            GameObject hanger = Part("Hanger", skin, new Vector3(0f, 1.3f, 0f), typeof(Wardrobe), typeof(WardrobeClotheReceiver));
            Wardrobe wardrobe = hanger.GetComponent<Wardrobe>();
            Clothe clothe = HoldingPrefab<Clothe>("SmallObjects/" + SmallObjectType.Clothe);
            SceneKit.Set(wardrobe, "holderId", SmallObjectHolder.HolderIdEnum.Wardrobe);
            SceneKit.Set(wardrobe, "clothePrefab", clothe);
            SceneKit.Set(wardrobe, "initialClothe", clothe);
            SceneKit.Set(wardrobe, "clotheInitialPoint", Part("ClotheInitialPoint", hanger.transform, new Vector3(0f, 0f, -0.4f)).transform);
            GameObject handler = Part("Handler", hanger.transform, new Vector3(0f, 0f, -0.2f), typeof(SOHandler));
            SceneKit.Box(handler, new Vector3(0.9f, 0.8f, 0.2f));

            Shelve shelf = HoldingShelf(skin, new Vector3(0f, 0.3f, 0f), SmallObjectHolder.HolderIdEnum.Shelve1, new Vector3(0.9f, 0.5f, 0.2f),
                new[] { new Vector3(0f, 0.1f, -0.4f) }, Size.Small, clothe, new[] { SmallObjectType.Clothe });
            ClotheInitializer initializer = shelf.transform.Find("Anchor0").gameObject.AddComponent<ClotheInitializer>();
            initializer.initialClothe = 2;

            SceneKit.Set(root.GetComponent<FurnitureOnGrid>(), "_subComponents",
                new MonoBehaviour[] { hanger.GetComponent<WardrobeClotheReceiver>(), initializer });
            return root;
        }

        /// <summary>
        /// A shelf: the holder and its receiver, the drop collider (inside the piece's touched
        /// collider, so touches still take the piece) and the slots; the first slot may start with
        /// an object that comes back when taken, and the shelf may take only some types.
        /// </summary>
        private static Shelve HoldingShelf(Transform parent, Vector3 localPosition, SmallObjectHolder.HolderIdEnum holderId,
            Vector3 handlerSize, Vector3[] anchors, Size size, SmallObject respawned, SmallObjectType[] accepted)
        {
            GameObject shelf = Part("Shelve", parent, localPosition, typeof(Shelve), typeof(ShelveReceiver));
            Shelve shelve = shelf.GetComponent<Shelve>();
            SceneKit.Set(shelve, "holderId", holderId);
            SceneKit.Set(shelve, "includeSpecificSO", accepted != null);
            SceneKit.Set(shelve, "smallObjectsAccepted", accepted ?? new SmallObjectType[0]);
            GameObject handler = Part("Handler", shelf.transform, new Vector3(0f, 0.1f, -0.1f), typeof(SOHandler));
            SceneKit.Box(handler, handlerSize);
            for (int i = 0; i < anchors.Length; i++)
            {
                ShelveAnchor anchor = Part("Anchor" + i, shelf.transform, anchors[i], typeof(ShelveAnchor)).GetComponent<ShelveAnchor>();
                SceneKit.Set(anchor, "id", i);
                SceneKit.Set(anchor, "size", size);
                anchor.dependingAnchors = new ShelveAnchor[0];
                if (i == 0 && respawned != null)
                {
                    SceneKit.Set(anchor, "smallObjectAtStart", respawned);
                    SceneKit.Set(anchor, "respawnSmallObject", true);
                }
            }
            return shelve;
        }

        /// <summary>
        /// A clothe: its model out of the wardrobe and the one shown on the hanger, both textured
        /// from the clothes inventory, and its save component that keeps the texture id.
        /// </summary>
        private static GameObject HoldingClothe()
        {
            GameObject root = SmallObject(SmallObjectType.Clothe, typeof(Clothe));
            UnityEngine.Object.DestroyImmediate(root.GetComponent<SavableSO>(), true);
            root.AddComponent<SavableClothe>();
            Clothe clothe = root.GetComponent<Clothe>();
            Transform model = root.transform.Find("Model");
            clothe.modelOutWardrobe = model.GetComponent<Renderer>();
            clothe.modelInWardrobe = Look(Part("InWardrobe", model, Vector3.zero), "Clothe_InWardrobe");
            SceneKit.Set(clothe, "clothesInventory", HoldingClothesInventory());
            return root;
        }

        /// <summary>
        /// The plate of HousePrefabs.Interactions.cs (stain, save component) with a shelf on top
        /// (holder "Plate") and one slot, where a small object dropped on the plate sits and travels
        /// with it.
        /// </summary>
        private static GameObject HoldingPlate()
        {
            GameObject root = PlatePrefab();
            // The drop collider lies above the plate's middle, where the plate's own drop ray (cast
            // downwards from there) never meets it.
            Shelve top = HoldingShelf(root.transform, new Vector3(0f, 0.05f, 0.1f), SmallObjectHolder.HolderIdEnum.Plate, new Vector3(0.4f, 0.2f, 0.4f),
                new[] { new Vector3(0f, 0.25f, -0.1f) }, Size.Small, null, null);
            SceneKit.Set(root.GetComponent<SmallObject>(), "_subComponents", new MonoBehaviour[] { top });
            return root;
        }

        /// <summary>
        /// An animal whose clothes receiver knows the clothes inventory (the worn texture) and the
        /// clothe that falls when another one is put on.
        /// </summary>
        private static GameObject HoldingAnimal(GridObjectType type)
        {
            GameObject root = Animal(type);
            FieldInfo field = typeof(AnimalSmallObjectsReceiver).GetField("clothesReceiver", BindingFlags.Instance | BindingFlags.NonPublic);
            object clothes = field.GetValue(root.GetComponent<AnimalSmallObjectsReceiver>());
            SceneKit.Set(clothes, "clothesInventory", HoldingClothesInventory());
            SceneKit.Set(clothes, "clothePrefab", HoldingPrefab<Clothe>("SmallObjects/" + SmallObjectType.Clothe));
            return root;
        }

        /// <summary>The clothes inventory asset: id 0 is no clothe, then one placeholder texture per clothe.</summary>
        private static ClothesInventory HoldingClothesInventory()
        {
            ClothesInventory inventory = ScriptableObject.CreateInstance<ClothesInventory>();
            inventory.name = "ClothesInventory";
            List<ClothesInventory.ClotheTexture> textures = new List<ClothesInventory.ClotheTexture> { new ClothesInventory.ClotheTexture() };
            for (int i = 1; i < ClotheTextureCount; i++)
            {
                Texture2D texture = new Texture2D(2, 2);
                texture.name = "Clothe_" + i;
                textures.Add(new ClothesInventory.ClotheTexture { texture = texture });
            }
            SceneKit.Set(inventory, "clotheTextures", textures);
            return inventory;
        }

        private static T HoldingPrefab<T>(string path) where T : Component
        {
            return Get(path).GetComponent<T>();
        }
    }
}
