using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Kitchen, laundry and bathroom furniture (jobs 9 and 10): the machines whose shelf takes small
    /// objects (washing machine, dishwasher, oven, stove burners, coffee machine, towel rack) and
    /// the furniture animals are put in (shower, toilet, rocking chair), with the small objects they
    /// work on (plate, cup, frying pan, towel). Placeholder art; the parts are what the classes look up.
    /// </summary>
    public static partial class HousePrefabs
    {
        static partial void RegisterRoomFurniture()
        {
            RegisterRoomPiece(GridObjectType.WashingMachine, 1, 1.2f, WashingMachinePrefab);
            RegisterRoomPiece(GridObjectType.Dishwasher, 1, 1f, DishwasherPrefab);
            RegisterRoomPiece(GridObjectType.Oven, 1, 1f, OvenPrefab);
            RegisterRoomPiece(GridObjectType.Stove, 1, 1f, StovePrefab);
            RegisterRoomPiece(GridObjectType.CoffeeMachine, 1, 1.2f, CoffeeMachinePrefab);
            RegisterRoomPiece(GridObjectType.TowelRack, 1, 1.4f, TowelRackPrefab);
            RegisterRoomPiece(GridObjectType.Shower, 1, 2.2f, ShowerPrefab);
            RegisterRoomPiece(GridObjectType.Toilet, 1, 0.9f, ToiletPrefab);
            RegisterRoomPiece(GridObjectType.RockingChair, 1, 1.2f, RockingChairPrefab);

            EngineHost.RegisterPrefab("SmallObjects/" + SmallObjectType.Plate, PlatePrefab);
            EngineHost.RegisterPrefab("SmallObjects/" + SmallObjectType.Cup, CupPrefab);
            EngineHost.RegisterPrefab("SmallObjects/" + SmallObjectType.Towel, TowelPrefab);
            EngineHost.RegisterPrefab("SmallObjects/" + SmallObjectType.FryingPan, () => SmallObject(SmallObjectType.FryingPan, typeof(SmallObject)));
        }

        private static void RegisterRoomPiece(GridObjectType type, int size, float height, Action<GameObject, Transform, float> parts)
        {
            EngineHost.RegisterPrefab(GridObjectDataConverter.GetPrefabPath(type), () =>
            {
                GameObject root = Furniture(type, size, height, null);
                root.AddComponent<HouseObjectSoundPlayer>();
                parts(root, root.GetComponentInChildren<ModelSkin>(true).transform, height);
                return root;
            });
        }

        /// <summary>
        /// A door that plays Open and Close clips (the closed pose is the default clip); the oven's
        /// door also passes the clip's end on.
        /// </summary>
        private static Animation RoomDoor(ToggableOpenClose toggle, Transform skin, float height, string openSound, string closeSound)
        {
            GameObject door = Part("Door", skin, new Vector3(0f, height * 0.5f, -0.5f), typeof(Animation));
            Look(door, toggle.GetComponent<GridObject>().GridObjectType + "Door");
            Animation animation = door.GetComponent<Animation>();
            animation.AddClip(new AnimationClip(), "Open");
            animation.AddClip(new AnimationClip(), "Close");
            animation.clip = animation.GetClip("Close");
            SceneKit.Set(toggle, "myAnimation", animation);
            SceneKit.Set(toggle, "openSound", openSound);
            SceneKit.Set(toggle, "closeSound", closeSound);
            return animation;
        }

        /// <summary>
        /// A shelf inside the furniture: the drop zone (a trigger inside the furniture's touched box,
        /// so taps still reach the furniture while a dragged small object's ray meets it) and anchors
        /// at the front, where a held object sticks out to be picked up again.
        /// </summary>
        private static Shelve RoomShelve(Transform parent, Vector3 localPosition, SmallObjectHolder.HolderIdEnum holderId,
            bool inactivateWhenClosed, SmallObjectType[] accepted, params Vector3[] anchors)
        {
            GameObject shelveObject = Part("Shelve", parent, localPosition, typeof(Shelve), typeof(ShelveReceiver));
            Shelve shelve = shelveObject.GetComponent<Shelve>();
            SceneKit.Set(shelve, "holderId", holderId);
            SceneKit.Set(shelve, "inactivateWhenFurnitureClosed", inactivateWhenClosed);
            SceneKit.Set(shelve, "includeSpecificSO", accepted != null);
            SceneKit.Set(shelve, "smallObjectsAccepted", accepted ?? new SmallObjectType[0]);
            SceneKit.Box(Part("DropZone", shelveObject.transform, new Vector3(0f, 0f, 0.25f), typeof(SOHandler)), new Vector3(0.8f, 0.4f, 0.4f));
            for (int i = 0; i < anchors.Length; i++)
            {
                ShelveAnchor anchor = Part("Anchor" + i, shelveObject.transform, anchors[i], typeof(ShelveAnchor)).GetComponent<ShelveAnchor>();
                SceneKit.Set(anchor, "id", i);
                anchor.dependingAnchors = new ShelveAnchor[0];
            }
            return shelve;
        }

        /// <summary>
        /// The seat an animal put in the furniture slides to, at the front so that the seated
        /// animal's touched box stands out of the furniture's and can be picked up again.
        /// </summary>
        private static void RoomSeat(Transform skin, Vector3 localPosition)
        {
            AnimalAnchorPoint seat = Part("Seat", skin, localPosition, typeof(AnimalAnchorPoint)).GetComponent<AnimalAnchorPoint>();
            SceneKit.Set(seat, "adultAnimalAnchor", seat.transform);
            SceneKit.Set(seat, "juniorAnimalAnchor", Part("JuniorSeat", seat.transform, new Vector3(0f, 0.1f, 0f)).transform);
        }

        private static MeshRenderer HiddenLook(GameObject gameObject, string materialName)
        {
            MeshRenderer renderer = Look(gameObject, materialName);
            renderer.enabled = false;
            return renderer;
        }

        /// <summary>Clothes and towels go in the drum; closing the door washes them.</summary>
        private static void WashingMachinePrefab(GameObject root, Transform skin, float height)
        {
            WashingMachine machine = root.AddComponent<WashingMachine>();
            RoomDoor(machine, skin, height, "SO_F@WashingMachineOpen", "SO_F@WashingMachineClose");
            SceneKit.Set(machine, "m_washingSound", "SO_F@WashingMachine");
            Transform drum = Part("Drum", skin, new Vector3(0f, height * 0.45f, -0.1f)).transform;
            SceneKit.Set(machine, "soAnchor", drum);
            SceneKit.Set(machine, "particleAnchor", Part("ParticleAnchor", skin, new Vector3(0f, height * 0.45f, -0.6f)).transform);
            SceneKit.Set(machine, "waveEffect", HiddenLook(Part("Wave", drum, new Vector3(0f, -0.1f, 0f)), "MachineWater"));
            RoomShelve(drum, Vector3.zero, SmallObjectHolder.HolderIdEnum.Shelve1, true,
                new[] { SmallObjectType.Clothe, SmallObjectType.Towel }, new Vector3(0f, 0f, -0.5f));
        }

        /// <summary>Plates and cups on the rack; closing the door washes them for three seconds.</summary>
        private static void DishwasherPrefab(GameObject root, Transform skin, float height)
        {
            ToggableOpenClose door = root.AddComponent<ToggableOpenClose>();
            RoomDoor(door, skin, height, "SO_F@DishwasherOpen", "SO_F@DishwasherClose");
            DishwasherInteraction dishwasher = Part("Washer", skin, Vector3.zero, typeof(DishwasherInteraction)).GetComponent<DishwasherInteraction>();
            Transform waves = Part("Waves", dishwasher.transform, new Vector3(0f, 0.1f, 0f)).transform;
            SceneKit.Set(dishwasher, "waveParent", waves);
            SceneKit.Set(dishwasher, "waveRenderer", HiddenLook(Part("Wave", waves, Vector3.zero), "MachineWater"));
            SceneKit.Set(dishwasher, "particleAnchor", Part("ParticleAnchor", dishwasher.transform, new Vector3(0f, height * 0.6f, -0.6f)).transform);
            SceneKit.Set(dishwasher, "dragger", root.GetComponentInChildren<GridObjectDragger>(true));
            SceneKit.Set(dishwasher, "m_soundPlayer", root.GetComponent<HouseObjectSoundPlayer>());
            RoomShelve(dishwasher.transform, new Vector3(0f, height * 0.55f, 0f), SmallObjectHolder.HolderIdEnum.Shelve1, true,
                new[] { SmallObjectType.Plate, SmallObjectType.Cup, SmallObjectType.Glass },
                new Vector3(-0.22f, 0f, -0.6f), new Vector3(0.22f, 0f, -0.6f));
            SceneKit.Set(root.GetComponent<FurnitureOnGrid>(), "_subComponents", new MonoBehaviour[] { dishwasher });
        }

        /// <summary>Food on the oven's shelf cooks when the door has closed on it.</summary>
        private static void OvenPrefab(GameObject root, Transform skin, float height)
        {
            ToggableOpenClose door = root.AddComponent<ToggableOpenClose>();
            Animation doorAnimation = RoomDoor(door, skin, height, "SO_F@OvenOpen", "SO_F@OvenClose");
            AnimatorEventReciever doorEvents = doorAnimation.gameObject.AddComponent<AnimatorEventReciever>();
            StoveInteraction oven = Part("Oven", skin, Vector3.zero, typeof(StoveInteraction)).GetComponent<StoveInteraction>();
            GameObject fire = Part("OvenFire", oven.transform, new Vector3(0f, height * 0.3f, 0f), typeof(ParticleSystem), typeof(ParticleSystemRenderer));
            fire.transform.localScale = Vector3.zero;
            fire.GetComponent<ParticleSystemRenderer>().sharedMaterial = new Material(Shader.Find("Particles/Additive")) { name = "OvenFire" };
            SceneKit.Set(oven, "stoveFX", fire.GetComponent<ParticleSystem>());
            SceneKit.Set(oven, "animatorEventReciever", doorEvents);
            SceneKit.Set(oven, "m_soundPlayer", root.GetComponent<HouseObjectSoundPlayer>());
            RoomShelve(oven.transform, new Vector3(0f, height * 0.5f, 0f), SmallObjectHolder.HolderIdEnum.Shelve1, true, null,
                new Vector3(0f, 0f, -0.6f));
            SceneKit.Set(root.GetComponent<FurnitureOnGrid>(), "_subComponents", new MonoBehaviour[] { oven });
        }

        /// <summary>
        /// Two burners on the stove's top: a frying pan put on the left one (anchor 0) lights burner
        /// 0, on the right one (anchor 2, as the handler numbers them) burner 1.
        /// </summary>
        private static void StovePrefab(GameObject root, Transform skin, float height)
        {
            FryingPanInteraction burners = Part("Burners", skin, new Vector3(0f, height, 0f), typeof(FryingPanInteraction)).GetComponent<FryingPanInteraction>();
            SceneKit.Set(burners, "m_soundPlayer", root.GetComponent<HouseObjectSoundPlayer>());
            for (int i = 0; i < 2; i++)
            {
                StoveFire fire = Part("Fire" + i, burners.transform, new Vector3(i == 0 ? -0.25f : 0.25f, 0f, -0.1f), typeof(StoveFire)).GetComponent<StoveFire>();
                SceneKit.Set(fire, "id", i);
            }
            Shelve shelve = RoomShelve(burners.transform, new Vector3(0f, -0.25f, 0f), SmallObjectHolder.HolderIdEnum.Shelve1, false,
                new[] { SmallObjectType.FryingPan }, new Vector3(-0.25f, 0.3f, -0.35f), new Vector3(0.25f, 0.3f, -0.35f));
            SceneKit.Set(shelve.transform.Find("Anchor1").GetComponent<ShelveAnchor>(), "id", 2);
            SceneKit.Set(root.GetComponent<FurnitureOnGrid>(), "_subComponents", new MonoBehaviour[] { burners });
        }

        /// <summary>A cup put under the spout is filled with coffee.</summary>
        private static void CoffeeMachinePrefab(GameObject root, Transform skin, float height)
        {
            CoffeeMachine machine = Part("Machine", skin, Vector3.zero, typeof(CoffeeMachine)).GetComponent<CoffeeMachine>();
            Look(Part("Spout", machine.transform, new Vector3(0f, height * 0.7f, -0.4f)), "CoffeeMachineSpout");
            SceneKit.Set(machine, "soundPlayer", root.GetComponent<HouseObjectSoundPlayer>());
            RoomShelve(machine.transform, new Vector3(0f, height * 0.4f, 0f), SmallObjectHolder.HolderIdEnum.Shelve1, false,
                new[] { SmallObjectType.Cup, SmallObjectType.Glass }, new Vector3(0f, 0f, -0.6f));
            SceneKit.Set(root.GetComponent<FurnitureOnGrid>(), "_subComponents", new MonoBehaviour[] { machine });
        }

        /// <summary>Towels hang open on the rack's bar.</summary>
        private static void TowelRackPrefab(GameObject root, Transform skin, float height)
        {
            root.AddComponent<TowelRack>();
            RoomShelve(skin, new Vector3(0f, height * 0.7f, 0f), SmallObjectHolder.HolderIdEnum.Shelve1, false,
                new[] { SmallObjectType.Towel }, new Vector3(0f, 0f, -0.6f));
        }

        /// <summary>An animal put in the shower is undressed and the water runs from the shower head.</summary>
        private static void ShowerPrefab(GameObject root, Transform skin, float height)
        {
            SceneKit.Set(root.AddComponent<InteractiveFurnitureWithAnchor>(), "animalsHaveShower", true);
            root.AddComponent<ParticlesColorHandler>();
            Shower shower = root.AddComponent<Shower>();
            SceneKit.Set(shower, "particlePosition", Part("ShowerHead", skin, new Vector3(0f, height * 0.9f, 0f)).transform);
            RoomSeat(skin, new Vector3(0f, 0.05f, -0.5f));
        }

        /// <summary>The lid opens on a tap; an animal sits on the seat and, with the lid open, flushes.</summary>
        private static void ToiletPrefab(GameObject root, Transform skin, float height)
        {
            ToggableOpenClose lid = root.AddComponent<ToggableOpenClose>();
            RoomDoor(lid, skin, height, "SO_F@ToiletOpen", "SO_F@ToiletClose").gameObject.name = "Lid";
            root.AddComponent<InteractiveFurnitureWithAnchor>();
            root.AddComponent<Toilet>();
            RoomSeat(skin, new Vector3(0f, height * 0.45f, -0.5f));
        }

        /// <summary>An animal sits in the chair; a tap on the chair or on the animal rocks it.</summary>
        private static void RockingChairPrefab(GameObject root, Transform skin, float height)
        {
            root.AddComponent<InteractiveFurnitureWithAnchor>();
            root.AddComponent<RockingFurniture>();
            ToggableRockingChair chair = root.AddComponent<ToggableRockingChair>();
            Animation rocking = skin.gameObject.AddComponent<Animation>();
            AnimationClip rocks = new AnimationClip();
            rocks.wrapMode = WrapMode.Loop;
            rocking.AddClip(rocks, "ChairRocks");
            rocking.AddClip(new AnimationClip(), "ChairStops");
            SceneKit.Set(rocking, "_playAutomatically", false);
            SceneKit.Set(chair, "animion", rocking);
            RoomSeat(skin, new Vector3(0f, height * 0.4f, -0.5f));
        }

        /// <summary>A plate that keeps its stain in the save (PlateData).</summary>
        private static GameObject PlatePrefab()
        {
            GameObject root = SmallObject(SmallObjectType.Plate, typeof(SmallObject));
            UnityEngine.Object.DestroyImmediate(root.GetComponent<SavableSO>(), true);
            root.AddComponent<SavablePlate>();
            Plate plate = root.AddComponent<Plate>();
            SceneKit.Set(plate, "stainRenderer", HiddenLook(Part("Stain", root.transform, new Vector3(0f, 0.02f, 0f)), "PlateStain"));
            return root;
        }

        /// <summary>
        /// A cup holding a liquid (coffee, water) and its residue. Its save stays the plain small
        /// object data, which the default houses' cups are written in.
        /// </summary>
        private static GameObject CupPrefab()
        {
            GameObject root = SmallObject(SmallObjectType.Cup, typeof(DrinkableSmallObject));
            GameObject liquid = Part("Liquid", root.transform, new Vector3(0f, 0.1f, 0f), typeof(LiquidContainer));
            LiquidContainer container = liquid.GetComponent<LiquidContainer>();
            SceneKit.Set(container, "fillPoint", Part("FillPoint", root.transform, new Vector3(0f, 0.25f, 0f)).transform);
            SceneKit.Set(container, "liquidRenderer", HiddenLook(Part("LiquidSurface", liquid.transform, Vector3.zero), "Liquid"));
            SceneKit.Set(container, "dirtRenderer", HiddenLook(Part("Residue", liquid.transform, new Vector3(0f, -0.05f, 0f)), "LiquidResidue"));
            return root;
        }

        /// <summary>A towel, folded or hung open on a rack.</summary>
        private static GameObject TowelPrefab()
        {
            GameObject root = SmallObject(SmallObjectType.Towel, typeof(SmallObject));
            Towel towel = root.AddComponent<Towel>();
            GameObject folded = Part("Folded", root.transform, Vector3.zero);
            Look(folded, "TowelFolded");
            GameObject hanging = Part("Hanging", root.transform, new Vector3(0f, -0.2f, 0f));
            Look(hanging, "TowelHanging");
            hanging.SetActive(false);
            SceneKit.Set(towel, "foldedModel", folded);
            SceneKit.Set(towel, "hangingModel", hanging);
            return root;
        }
    }
}
