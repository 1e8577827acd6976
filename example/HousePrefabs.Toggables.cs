/*
 * Builds the prefabs of nine furniture types that toggle. Each registration builds the plain
 * furniture, adds a sound player, then passes the root, the model skin and the height to a
 * builder. The builder adds the toggle component and sets its fields by name as strings. Builders
 * place parts in the skin's local space, where x 0 is the middle of the piece's width and heights
 * are fractions of the furniture height. Clips gives the legacy Animation whose empty named clips
 * the toggles refer to, and Shelf builds the drop zone and anchors that small objects land on.
 */
using System;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Furniture that toggles on a tap: the parts each toggle looks up (animations by clip name,
    /// renderers, effect points, shelves) under the model skin, placeholder art. Types: Fridge
    /// (door, ToggableOpenClose, shelf used while open), NightStand, StereoSystem, Bathtub, Sink
    /// (water tap), Fan, Heater, GrandfatherClock, Drawer (the cup that the tap fills is
    /// HousePrefabs.Interactions.cs's).
    /// </summary>
    public static partial class HousePrefabs
    {
        /// <summary>
        /// Register calls this after it has registered the generic and table furniture under the
        /// same prefab paths. Each entry gives the type, the width in tiles, the height, and the
        /// builder that adds the toggle's parts.
        /// </summary>
        static partial void RegisterToggableFurniture()
        {
            Toggable(GridObjectType.Fridge, 1, 2f, Fridge);
            Toggable(GridObjectType.NightStand, 1, 0.6f, NightStand);
            Toggable(GridObjectType.StereoSystem, 1, 0.8f, Stereo);
            Toggable(GridObjectType.Bathtub, 2, 0.8f, Bath);
            Toggable(GridObjectType.Sink, 1, 1f, WaterTap);
            Toggable(GridObjectType.Fan, 1, 1.4f, Fan);
            Toggable(GridObjectType.Heater, 1, 0.8f, Heater);
            Toggable(GridObjectType.GrandfatherClock, 1, 2.2f, Clock);
            Toggable(GridObjectType.Drawer, 1, 0.9f, Drawer);
        }

        /// <summary>A plain furniture piece with a sound player, then the toggle's own parts.</summary>
        private static void Toggable(GridObjectType type, int size, float height, Action<GameObject, Transform, float> parts)
        {
            // The factory is a closure, so nothing is built until it is invoked, and each call
            // makes a new root through Furniture.
            EngineHost.RegisterPrefab(GridObjectDataConverter.GetPrefabPath(type), () =>
            {
                // The toggle argument is null here, so Furniture adds none of its lamp or
                // television parts and the builder supplies the toggle instead.
                GameObject root = Furniture(type, size, height, null);
                root.AddComponent<HouseObjectSoundPlayer>();
                // GridObjectBase places the skin at Root/Dragger/Model/Skin, and passing true also
                // finds it while inactive. The height is passed on so parts can be placed relative
                // to the piece's top.
                parts(root, root.GetComponentInChildren<ModelSkin>(true).transform, height);
                return root;
            });
        }

        /// <summary>A legacy Animation holding the named clips, not playing by itself.</summary>
        private static Animation Clips(GameObject gameObject, string defaultClip, params string[] names)
        {
            Animation animation = gameObject.AddComponent<Animation>();
            // This is set to false so no clip starts when the object is enabled; a clip plays only
            // when started by its name.
            SceneKit.Set(animation, "_playAutomatically", false);
            foreach (string name in names)
            {
                // Each name gets a new empty AnimationClip registered under that same name.
                AnimationClip clip = new AnimationClip();
                clip.name = name;
                animation.AddClip(clip, name);
                // A null defaultClip never equals a name, so animation.clip stays unset, as the
                // water tap and drawer use.
                if (name == defaultClip)
                {
                    animation.clip = clip;
                }
            }
            return animation;
        }

        /// <summary>
        /// A shelf: its receiver, the trigger box small objects are dropped on and one anchor per
        /// size given; with closedWithFurniture it only takes objects while the furniture is open.
        /// </summary>
        private static Shelve Shelf(string name, Transform parent, Vector3 localPosition, Vector3 dropBox,
            SmallObjectHolder.HolderIdEnum holderId, bool closedWithFurniture, params Size[] anchors)
        {
            // The shelf object carries both Shelve and ShelveReceiver. Its name comes from the
            // caller, so both drawers can use "Shelve" under different parents.
            GameObject shelfObject = Part(name, parent, localPosition, typeof(Shelve), typeof(ShelveReceiver));
            Shelve shelf = shelfObject.GetComponent<Shelve>();
            SceneKit.Set(shelf, "holderId", holderId);
            SceneKit.Set(shelf, "inactivateWhenFurnitureClosed", closedWithFurniture);
            // The drop zone sits at the shelf's origin, with an SOHandler and a box of the given
            // dropBox size.
            SceneKit.Box(Part("DropZone", shelfObject.transform, Vector3.zero, typeof(SOHandler)), dropBox);
            for (int i = 0; i < anchors.Length; i++)
            {
                // Anchors spread evenly from x -0.25 to 0.25: two anchors land at -0.25 and 0.25,
                // three at -0.25, 0 and 0.25. A single anchor is put at 0, which also keeps the
                // formula from computing 0 divided by 0 as NaN. With no anchors the loop does not
                // run.
                float x = anchors.Length == 1 ? 0f : -0.25f + 0.5f * i / (anchors.Length - 1);
                ShelveAnchor anchor = Part("Anchor" + i, shelfObject.transform, new Vector3(x, 0f, 0f), typeof(ShelveAnchor)).GetComponent<ShelveAnchor>();
                // The anchor's id is its index, and its size is the matching argument.
                SceneKit.Set(anchor, "id", i);
                SceneKit.Set(anchor, "size", anchors[i]);
                anchor.dependingAnchors = new ShelveAnchor[0];
            }
            return shelf;
        }

        private static void Fridge(GameObject root, Transform skin, float height)
        {
            // The door toggle sits on the root. With a one-tile piece the skin origin is the
            // middle of the width, so the door part at -0.45 is near the left front edge.
            ToggableOpenClose door = root.AddComponent<ToggableOpenClose>();
            GameObject doorPart = Part("Door", skin, new Vector3(-0.45f, height * 0.5f, -0.45f));
            Look(doorPart, "FridgeDoor_AR");
            // The door's Animation holds Open and Close, with Close as the default clip.
            SceneKit.Set(door, "myAnimation", Clips(doorPart, "Close", "Open", "Close"));
            SceneKit.Set(door, "openSound", "SO_F@FridgeOpen");
            SceneKit.Set(door, "closeSound", "SO_F@FridgeClose");
            // The shelf is at half height with two small anchors, at x -0.25 and 0.25. Passing
            // true ties the shelf to the door's state.
            Shelf("Shelve", skin, new Vector3(0f, height * 0.5f, 0f), new Vector3(0.8f, 0.4f, 0.8f),
                SmallObjectHolder.HolderIdEnum.Shelve1, true, Size.Small, Size.Small);
        }

        private static void NightStand(GameObject root, Transform skin, float height)
        {
            ToggableNightStand nightStand = root.AddComponent<ToggableNightStand>();
            // The lamp light floats 0.3 above the top and the spot glow sits on the top. The
            // toggle keeps both renderers in its fields.
            SceneKit.Set(nightStand, "m_rendererLampLight", Look(Part("LampLight", skin, new Vector3(0.2f, height + 0.3f, 0f)), "LampLight"));
            SceneKit.Set(nightStand, "m_rendererSpotLight", Look(Part("SpotLight", skin, new Vector3(0.2f, height, 0f)), "LightGradient"));
        }

        private static void Stereo(GameObject root, Transform skin, float height)
        {
            StereoSystem stereo = root.AddComponent<StereoSystem>();
            // Speakers holds the Open/Close Animation. The wave is its child, placed 0.45 toward
            // -z, so it moves with the speakers.
            GameObject speakers = Part("Speakers", skin, new Vector3(0f, height * 0.5f, 0f));
            Look(Part("Wave", speakers.transform, new Vector3(0f, 0f, -0.45f)), "StereoSystem_01_Wave");
            SceneKit.Set(stereo, "myAnimation", Clips(speakers, "Close", "Open", "Close"));
            // The button sits at the top front right, and its renderer goes to the stereo's field.
            SceneKit.Set(stereo, "_buttonRenderer", Look(Part("Button", skin, new Vector3(0.3f, height, -0.3f)), "StereoSystem_01_Button"));
            SceneKit.Set(stereo, "openSound", "SO_F@StereoOn");
            SceneKit.Set(stereo, "closeSound", "SO_F@StereoOff");
        }

        /// <summary>
        /// The bath: an animal can sit in it; the water plane scales with the level, the tap is
        /// the source of the water effect, and the bubbles rise from the water plane.
        /// </summary>
        private static void Bath(GameObject root, Transform skin, float height)
        {
            // The shower flag is set on the new InteractiveFurniture at once, without keeping a
            // reference.
            SceneKit.Set(root.AddComponent<InteractiveFurniture>(), "animalsHaveShower", true);
            root.AddComponent<ParticlesColorHandler>();
            ToggableBath bath = root.AddComponent<ToggableBath>();
            // The water plane is at 0.6 of the height, which is 0.48 for the bathtub's 0.8, and it
            // carries the BubblesBath.
            GameObject water = Part("Water", skin, new Vector3(0f, height * 0.6f, 0f), typeof(BubblesBath));
            Look(water, "BathWater");
            // The bath field gets the root's GridObject, which is the FurnitureOnGrid that
            // GridObjectBase added.
            SceneKit.Set(water.GetComponent<BubblesBath>(), "bath", root.GetComponent<GridObject>());
            bath.Water = water.transform;
            // The bathtub is two tiles wide, so the skin origin lies 1 unit in from the root. The
            // source at -0.8 therefore sits 0.2 from the left end, and at height 1.0, which is 0.2
            // above the top.
            bath.WaterSource = Part("WaterSource", skin, new Vector3(-0.8f, height + 0.2f, 0f)).transform;
            SceneKit.Set(bath, "_bubbles", water.GetComponent<BubblesBath>());
            // This looks up the Dragger child that GridObjectBase made.
            SceneKit.Set(bath, "_dragger", root.GetComponentInChildren<GridObjectDragger>(true));
        }

        /// <summary>The sink: the tap turns, water runs from its spout onto a one-cup shelf under it.</summary>
        private static void WaterTap(GameObject root, Transform skin, float height)
        {
            // The sink adds a ParticlesColorHandler, as the bath does.
            root.AddComponent<ParticlesColorHandler>();
            ToggableWaterTap tap = root.AddComponent<ToggableWaterTap>();
            // The handle is 0.2 above the top and 0.3 toward +z, at the back.
            GameObject handle = Part("Tap", skin, new Vector3(0f, height + 0.2f, 0.3f));
            Look(handle, "WaterTap");
            // No default clip is given; the handle holds the WaterTapOpen and WaterTapClose clips.
            SceneKit.Set(tap, "anim", Clips(handle, null, "WaterTapOpen", "WaterTapClose"));
            // The spout is a child of the handle, so the particle position moves with the turning
            // tap, 0.2 toward -z.
            SceneKit.Set(tap, "particlePosition", Part("Spout", handle.transform, new Vector3(0f, 0f, -0.2f)).transform);
            // A single small anchor at x 0 sits at the top height. Passing false leaves the cup
            // shelf untied to the tap's state.
            Shelf("Shelve", skin, new Vector3(0f, height, 0f), new Vector3(0.8f, 0.3f, 0.8f),
                SmallObjectHolder.HolderIdEnum.Shelve1, false, Size.Small);
        }

        private static void Fan(GameObject root, Transform skin, float height)
        {
            ToggableFan fan = root.AddComponent<ToggableFan>();
            // The head at the top is the pivoting part.
            GameObject head = Part("Head", skin, new Vector3(0f, height, 0f));
            Look(head, "FanHead");
            // The blades are a child of the head, so they follow its pivot while turning on their
            // own transform.
            GameObject blades = Part("Blades", head.transform, new Vector3(0f, 0f, -0.2f));
            Look(blades, "FanBlades");
            SceneKit.Set(fan, "pivotingPart", head.transform);
            SceneKit.Set(fan, "rotatingPart", blades.transform);
        }

        /// <summary>The heater's body glows from its own colour to red through "_ObjectColor".</summary>
        private static void Heater(GameObject root, Transform skin, float height)
        {
            ToggableHeater heater = root.AddComponent<ToggableHeater>();
            // The same cold colour is written to the material and to originColor, so the body
            // starts where the colour blend begins.
            Color cold = new Color(0.8f, 0.8f, 0.8f, 1f);
            MeshRenderer body = Look(Part("Radiator", skin, new Vector3(0f, height * 0.5f, -0.1f)), "Heater_AR");
            // Look made a new Material for this renderer, so writing its sharedMaterial changes
            // only the material Look made for this renderer.
            body.sharedMaterial.SetColor("_ObjectColor", cold);
            SceneKit.Set(heater, "m_heaterRenderer", body);
            SceneKit.Set(heater, "originColor", cold);
            SceneKit.Set(heater, "targetColor", new Color(1f, 0.35f, 0.2f, 1f));
        }

        private static void Clock(GameObject root, Transform skin, float height)
        {
            ToggableGrandfatherClock clock = root.AddComponent<ToggableGrandfatherClock>();
            // The face is at 0.8 of the height, which is 1.76 for the clock's 2.2.
            GameObject face = Part("Face", skin, new Vector3(0f, height * 0.8f, -0.45f));
            Look(Part("HourHand", face.transform, Vector3.zero), "ClockHand");
            // The minute hand is offset 0.01 toward -z so the two hands do not lie in one plane.
            Look(Part("MinuteHand", face.transform, new Vector3(0f, 0f, -0.01f)), "ClockHand");
            GameObject pendulum = Part("Pendulum", skin, new Vector3(0f, height * 0.4f, -0.4f));
            Look(pendulum, "Pendulum");
            // The hands are found by name, so renaming either part makes Find return null.
            SceneKit.Set(clock, "pointA", face.transform.Find("HourHand"));
            SceneKit.Set(clock, "pointB", face.transform.Find("MinuteHand"));
            // PendulumSwing is both the only clip and the default.
            SceneKit.Set(clock, "clockAnimation", Clips(pendulum, "PendulumSwing", "PendulumSwing"));
        }

        /// <summary>Two drawers, each a shelf that takes objects only while it is the open one.</summary>
        private static void Drawer(GameObject root, Transform skin, float height)
        {
            ToggableDrawer drawer = root.AddComponent<ToggableDrawer>();
            // The Animation sits on the skin itself, with four clips and no default.
            SceneKit.Set(drawer, "anim", Clips(skin.gameObject, null, "Top Drawer Open", "Top Drawer Close", "Bottom Drawer Open", "Bottom Drawer Close"));
            // For a height of 0.9 the top drawer is at 0.675 and the bottom one at 0.27.
            GameObject top = Part("TopDrawer", skin, new Vector3(0f, height * 0.75f, 0f));
            GameObject bottom = Part("BottomDrawer", skin, new Vector3(0f, height * 0.3f, 0f));
            Look(top, "Drawer_AR");
            Look(bottom, "Drawer_AR");
            // Each shelf sits at its drawer's origin and moves with it. Both are named "Shelve"
            // and are told apart by holder ids Shelve1 and Shelve2.
            SceneKit.Set(drawer, "topShelve", Shelf("Shelve", top.transform, Vector3.zero, new Vector3(0.8f, 0.3f, 0.6f),
                SmallObjectHolder.HolderIdEnum.Shelve1, false, Size.Small));
            SceneKit.Set(drawer, "bottomShelve", Shelf("Shelve", bottom.transform, Vector3.zero, new Vector3(0.8f, 0.3f, 0.6f),
                SmallObjectHolder.HolderIdEnum.Shelve2, false, Size.Small));
            // The drawer's sound fields carry an "m_" prefix, unlike the fridge's and stereo's.
            SceneKit.Set(drawer, "m_openSound", "SO_F@DrawerOpen");
            SceneKit.Set(drawer, "m_closeSound", "SO_F@DrawerClose");
        }
    }
}
