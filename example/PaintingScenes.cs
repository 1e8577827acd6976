/*
 * Builds the painting plug-in's three demo scenes in code and gives each build method to
 * EngineHost under its scene name. Each builder creates its objects, adds components and wires
 * their fields by name through SceneKit.Set. Paint and Drawer set up the paint settings and the
 * drawers. Canvas, Button, Toggle, Label and UIObject lay out screen-space UI at pixel positions
 * measured from the canvas's bottom left. Components are created before the objects that refer to
 * them, and the arrays handed to Menu keep the same order as the indices their buttons pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using ZenvoRix;

namespace Example
{
    /// <summary>
    /// The painting plug-in's demo scenes: ParentScene (two buttons to the examples), DrawingExample
    /// (a board painted by touch, by a dragged pen and by a shaken autopainter, with the Menu) and
    /// Drawing3DExample (two blocks that PaintingDemo makes paintable).
    /// </summary>
    public static class PaintingScenes
    {
        /// <summary>The layer the painted objects are on (Default), the drawers' raycast mask.</summary>
        private const int PaintedLayers = 1 << 0;

        /// <summary>
        /// Passes the three build methods without calling them; a scene's objects are made only
        /// when its builder runs.
        /// </summary>
        public static void Register()
        {
            EngineHost.RegisterScene("ParentScene", BuildParentScene);
            EngineHost.RegisterScene("DrawingExample", BuildDrawingExample);
            EngineHost.RegisterScene("Drawing3DExample", BuildDrawing3DExample);
        }

        private static void BuildParentScene()
        {
            // ParentScene is created first so that the two buttons below can take its load methods
            // as click listeners.
            ParentScene parentScene = SceneKit.Object("ParentScene", null, Vector3.zero, typeof(ParentScene)).GetComponent<ParentScene>();
            // The EventSystem routes clicks to the canvas's buttons; without it the two buttons
            // would not respond.
            SceneKit.Object("EventSystem", null, Vector3.zero, typeof(EventSystem));
            Transform canvas = Canvas();
            // Both buttons are centred at x 960. The second is 200 below the first, which leaves a
            // 140 gap between two 60-high buttons.
            Button(canvas, "DrawingExample", 960, 640).onClick.AddListener(parentScene.LoadDrawingExample);
            Button(canvas, "Drawing3DExample", 960, 440).onClick.AddListener(parentScene.Load3DDrawingExample);
        }

        /// <summary>
        /// An orthographic camera of 100 screen pixels per unit looks at a 10.24 x 5.76 board whose
        /// 512 x 288 texture is thus 2 screen pixels per texel: screen (448, 252) to (1472, 828).
        /// </summary>
        private static void BuildDrawingExample()
        {
            SceneKit.Object("DPInput", null, Vector3.zero, typeof(DPInput));
            SceneKit.Object("EventSystem", null, Vector3.zero, typeof(EventSystem));

            GameObject board = SceneKit.Object("Board", null, Vector3.zero, typeof(MeshRenderer));
            // The collider made next is a unit box 0.01 deep. After this scale it spans x ±5.12
            // and y ±2.88, and its front face is at z -0.005, so the drawers' rays hit it there.
            board.transform.localScale = new Vector3(10.24f, 5.76f, 1f);
            SceneKit.Box(board, new Vector3(1f, 1f, 0.01f));
            // Unlit/Texture shows the board's texture without lighting, so painted colours appear
            // on screen as they were set.
            board.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            // At 512 x 288 the texture is half the board's 1024 x 576 screen pixels in each
            // direction.
            Texture2D boardTexture = new Texture2D(512, 288);
            boardTexture.name = "Canvas";
            Painting painting = board.AddComponent<Painting>();
            SceneKit.Set(painting, "texture", boardTexture);

            Transform paints = SceneKit.Object("Paints", null, Vector3.zero).transform;
            // Each paint is its own child of Paints, and its size is used as both stamp width and
            // height, so the pencil is 6 x 6 and the stamp 40 x 40. Only the spray has alpha
            // blending, with a red of alpha 0.3.
            PaintProperties pencil = Paint(paints, "Pencil", DrawingType.Brush, 6f, Color.black, false);
            PaintProperties marker = Paint(paints, "Marker", DrawingType.Brush, 16f, Color.blue, false);
            PaintProperties spray = Paint(paints, "Spray", DrawingType.Brush, 24f, new Color(1f, 0f, 0f, 0.3f), true);
            PaintProperties stamp = Paint(paints, "Stamp", DrawingType.Stamp, 40f, Color.green, false);
            PaintProperties bucket = Paint(paints, "Bucket", DrawingType.Fill, 1f, Color.yellow, false);

            // The camera stands at z -10 and looks along +z at the board. DPRaycastCamera sits on
            // the same object as the touch painter added below.
            GameObject cameraObject = SceneKit.Object("Camera", null, new Vector3(0f, 0f, -10f), typeof(Camera), typeof(DPRaycastCamera));
            cameraObject.tag = "MainCamera";
            Camera camera = cameraObject.GetComponent<Camera>();
            camera.orthographic = true;
            // orthographicSize is half the view height. A value of 5.4 gives a 10.8-unit-high
            // view, which at 100 screen pixels per unit is 1080 pixels.
            camera.orthographicSize = 5.4f;
            // The touch painter lives on the camera object and casts through cameraToUse. Its mask
            // allows only layer 0, so the board, which is on Default, can be hit.
            PaintingDrawerOnTouch touchPainter = Drawer<PaintingDrawerOnTouch>(cameraObject, pencil);
            SceneKit.Set(touchPainter, "cameraToUse", camera);

            // The pen is dragged on a plane in front of the board and paints along its forward ray,
            // cast from a point just past its own collider. It starts over the board, so its stroke
            // takes the finger's id before the touch painter can.
            DPPlaneController dragPlane = SceneKit.Object("DragPlane", null, new Vector3(0f, 0f, -1f), typeof(DPPlaneController)).GetComponent<DPPlaneController>();
            // A 19.2 x 10.8 plane matches the camera's 10.8-unit view height at a 16:9 aspect, so
            // it covers the whole view.
            dragPlane.width = 19.2f;
            dragPlane.height = 10.8f;
            // The pen starts at the plane's z of -1. Its 0.5 box, made next, spans z -1.25 to
            // -0.75.
            GameObject pen = SceneKit.Object("Pen", null, new Vector3(4f, -2f, -1f), typeof(DPRaycastReceiver));
            SceneKit.Box(pen, new Vector3(0.5f, 0.5f, 0.5f));
            // The tip is at local z 0.3, which is world z -0.7. That is 0.05 past the pen box's
            // face at -0.75 and about 0.7 before the board's face, so a ray from the tip along +z
            // meets the board and not the pen.
            Transform penTip = SceneKit.Object("Tip", pen.transform, new Vector3(0f, 0f, 0.3f)).transform;
            SceneKit.Set(pen.AddComponent<DPDragOnPlane>(), "_planeController", dragPlane);
            PaintingDrawerOnDrag dragPainter = Drawer<PaintingDrawerOnDrag>(pen, marker);
            // drawPoint is set to the tip and not to the pen's centre, because the centre lies
            // inside the pen's own collider.
            SceneKit.Set(dragPainter, "drawPoint", penTip);

            // Paints every frame along its forward ray while BasicDemo shakes it.
            GameObject autopainter = SceneKit.Object("Autopainter", null, new Vector3(-3f, 1.5f, -2f));
            // The autopainter stands at (-3, 1.5, -2), 2 units before the board, and has no
            // collider of its own. It paints with the spray.
            PaintingDrawerOnCall callPainter = Drawer<PaintingDrawerOnCall>(autopainter, spray);
            SceneKit.Set(callPainter, "drawId", 100);
            SceneKit.Set(callPainter, "drawOnInitialized", true);

            // The autopainter is not among the board's drawers until the menu switches it on.
            SceneKit.Set(painting, "paintingDrawers", new List<PaintingDrawer> { touchPainter, dragPainter });

            // BasicDemo gets the painting, the autopainter's transform and the board's transform.
            // The Back and Rotate buttons below are bound to it.
            BasicDemo basicDemo = SceneKit.Object("BasicDemo", null, Vector3.zero, typeof(BasicDemo)).GetComponent<BasicDemo>();
            SceneKit.Set(basicDemo, "drawer", painting);
            SceneKit.Set(basicDemo, "autopainter", autopainter.transform);
            SceneKit.Set(basicDemo, "model", board.transform);

            Transform canvas = Canvas();
            // Menu sits on the canvas object itself.
            Menu menu = canvas.gameObject.AddComponent<Menu>();
            // The index a painter button passes (0 touch, 1 drag, 2 call) picks from this array,
            // so the array and painterNames must keep the same order.
            SceneKit.Set(menu, "painters", new PaintingDrawer[] { touchPainter, dragPainter, callPainter });
            // The paint buttons' indices 0 to 4 pick pencil, marker, spray, stamp and bucket from
            // this array, in that order.
            SceneKit.Set(menu, "paints", new PaintProperties[] { pencil, marker, spray, stamp, bucket });
            // This array has five colours for the first five colour buttons, with index 4 black.
            // The sixth button's index 5 has no entry here.
            SceneKit.Set(menu, "colors", new Color[] { Color.red, Color.green, Color.blue, Color.yellow, Color.black });
            SceneKit.Set(menu, "targetpainting", painting);

            // Left column: painters, brushes, draw types, back; right column: colours, options, rotate.
            string[] painterNames = { "PainterTouch", "PainterDrag", "PainterCall" };
            // Painter buttons are centred at y 1030, 960 and 890: 70 apart, which leaves a 10 gap
            // between 60-high buttons.
            Button[] painterButtons = new Button[painterNames.Length];
            for (int i = 0; i < painterNames.Length; i++)
            {
                // The copy gives each listener its own index. A for loop has one variable for all
                // its iterations, so capturing i directly would make every button pass 3 once the
                // loop ends.
                int index = i;
                painterButtons[i] = Button(canvas, painterNames[i], 120, 1030 - 70 * i);
                painterButtons[i].onClick.AddListener(() => menu.OnPainterSelect(index));
            }
            // The toggle button takes the next 70 step down the left column, at y 820.
            Button toggleButton = Button(canvas, "PainterToggle", 120, 820);
            toggleButton.onClick.AddListener(menu.OnToggleButtonClick);
            // The button's label is handed to Menu below as painterToggleButton.
            Text toggleText = Label(toggleButton.transform, "Label");

            string[] paintNames = { "PaintPencil", "PaintMarker", "PaintSpray", "PaintStamp", "PaintBucket" };
            Button[] paintButtons = new Button[paintNames.Length];
            for (int i = 0; i < paintNames.Length; i++)
            {
                int index = i;
                // Paint buttons run from y 720 down to 440. The draw types continue at 340 to 200,
                // and Back sits alone at 60.
                paintButtons[i] = Button(canvas, paintNames[i], 120, 720 - 70 * i);
                paintButtons[i].onClick.AddListener(() => menu.OnPainterSelectPaint(index));
            }

            // In the order of DrawingType, which Menu uses as the index.
            string[] drawTypeNames = { "DrawBrush", "DrawStamp", "DrawFill" };
            Button[] drawTypeButtons = new Button[drawTypeNames.Length];
            for (int i = 0; i < drawTypeNames.Length; i++)
            {
                int index = i;
                drawTypeButtons[i] = Button(canvas, drawTypeNames[i], 120, 340 - 70 * i);
                drawTypeButtons[i].onClick.AddListener(() => menu.OnSelectDrawType(index));
            }
            // Back is bound to BasicDemo, not to Menu.
            Button(canvas, "Back", 120, 60).onClick.AddListener(basicDemo.OnBackButton);

            // The sixth colour button turns the custom colour off.
            string[] colorNames = { "ColorRed", "ColorGreen", "ColorBlue", "ColorYellow", "ColorBlack", "ColorNone" };
            Button[] colorButtons = new Button[colorNames.Length];
            for (int i = 0; i < colorNames.Length; i++)
            {
                int index = i;
                // The colour column at x 1800 runs from y 1030 down to 680 for its six buttons.
                colorButtons[i] = Button(canvas, colorNames[i], 1800, 1030 - 70 * i);
                colorButtons[i].onClick.AddListener(() => menu.OnSelectCustomColor(index));
            }
            // The three option toggles sit below the colours at y 560, 490 and 420, each wired to
            // its own Menu handler.
            Toggle drawLine = Toggle(canvas, "DrawLineToggle", 1800, 560);
            drawLine.onValueChanged.AddListener(menu.OnDrawLineToggle);
            Toggle alphaBlend = Toggle(canvas, "AlphaBlendToggle", 1800, 490);
            alphaBlend.onValueChanged.AddListener(menu.OnAlphaBlendToggle);
            Toggle drawEmpty = Toggle(canvas, "DrawEmptyToggle", 1800, 420);
            drawEmpty.onValueChanged.AddListener(menu.OnDrawEmptyToggle);
            Button(canvas, "Rotate", 1800, 300).onClick.AddListener(basicDemo.OnRotatePress);
            // The text is 200 x 120 and has no Button. With raycastTarget off, UI raycasts ignore
            // it.
            Text lockedInfo = UIObject("LockedInfo", canvas, 1800, 150, new Vector2(200f, 120f), typeof(Text)).GetComponent<Text>();
            lockedInfo.raycastTarget = false;

            // The arrays are handed over only after every button exists. They keep the order the
            // listeners' indices use.
            SceneKit.Set(menu, "painterButtons", painterButtons);
            SceneKit.Set(menu, "paintButtons", paintButtons);
            SceneKit.Set(menu, "drawTypeButtons", drawTypeButtons);
            SceneKit.Set(menu, "colorButtons", colorButtons);
            SceneKit.Set(menu, "painterToggleButton", toggleText);
            SceneKit.Set(menu, "drawLineToggle", drawLine);
            SceneKit.Set(menu, "alphaBlendToggle", alphaBlend);
            SceneKit.Set(menu, "drawEmptyToggle", drawEmpty);
            SceneKit.Set(menu, "lockedInfo", lockedInfo);
        }

        /// <summary>
        /// A perspective camera at z -10 looks at two 2-unit blocks centred at x -2 and +2; their
        /// front faces are at z -1. The touch painter paints them once PaintingDemo has added it.
        /// </summary>
        private static void BuildDrawing3DExample()
        {
            SceneKit.Object("DPInput", null, Vector3.zero, typeof(DPInput));
            SceneKit.Object("EventSystem", null, Vector3.zero, typeof(EventSystem));

            // Unlike the drawing example, this camera keeps Unity's default perspective projection
            // and has no DPRaycastCamera.
            GameObject cameraObject = SceneKit.Object("Camera", null, new Vector3(0f, 0f, -10f), typeof(Camera));
            cameraObject.tag = "MainCamera";
            Camera camera = cameraObject.GetComponent<Camera>();
            // The brush paint is parented under the camera, not under a Paints group. It is 12 x
            // 12, red, and has no alpha blending.
            PaintProperties brush = Paint(cameraObject.transform, "Brush", DrawingType.Brush, 12f, Color.red, false);
            PaintingDrawerOnTouch touchPainter = Drawer<PaintingDrawerOnTouch>(cameraObject, brush);
            SceneKit.Set(touchPainter, "cameraToUse", camera);

            // Blocks are centred at x -2 and +2, so they span x -3 to -1 and 1 to 3 with a 2-unit
            // gap between them.
            GameObject left = Block("Cube", new Vector3(-2f, 0f, 0f));
            GameObject right = Block("Block", new Vector3(2f, 0f, 0f));

            // All 16,384 texels are set to Color.clear so that the texture starts fully
            // transparent rather than with whatever a new texture holds. Apply then uploads the
            // change; without it the SetPixel calls would stay on the CPU copy.
            Texture2D empty = new Texture2D(128, 128);
            empty.name = "Empty";
            for (int y = 0; y < empty.height; y++)
            {
                for (int x = 0; x < empty.width; x++)
                {
                    empty.SetPixel(x, y, Color.clear);
                }
            }
            empty.Apply();
            // The 32 x 32 stamp texture is left as created.
            Texture2D stamp = new Texture2D(32, 32);
            stamp.name = "Stamp";

            PaintingDemo demo = SceneKit.Object("PaintingDemo", null, Vector3.zero, typeof(PaintingDemo)).GetComponent<PaintingDemo>();
            // The two blocks are listed left first.
            SceneKit.Set(demo, "objs", new List<GameObject> { left, right });
            SceneKit.Set(demo, "stamp", stamp);
            SceneKit.Set(demo, "empty", empty);

            Transform canvas = Canvas();
            // Activate at x 320 and Back at x 100 are centred 220 apart, which leaves a 20 gap
            // between 200-wide buttons.
            Button activate = Button(canvas, "Activate", 320, 80);
            Text activateText = Label(activate.transform, "Label");
            // The lambda passes the button's own label along with the click.
            activate.onClick.AddListener(() => demo.OnActivateButton(activateText));
            Button(canvas, "Back", 100, 80).onClick.AddListener(demo.OnBackButton);
        }

        /// <summary>A unit cube mesh scaled to 2 units, with a renderer and a textured material.</summary>
        private static GameObject Block(string name, Vector3 position)
        {
            // The eight vertices are the corners of a unit cube at ±0.5. Scaled by 2 they reach ±1
            // around the position, so each front face lies at z -1.
            GameObject block = SceneKit.Object(name, null, position, typeof(MeshFilter), typeof(MeshRenderer));
            block.transform.localScale = new Vector3(2f, 2f, 2f);
            Mesh mesh = new Mesh();
            mesh.vertices = new Vector3[]
            {
                new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, -0.5f, -0.5f),
                new Vector3(-0.5f, 0.5f, -0.5f), new Vector3(0.5f, 0.5f, -0.5f),
                new Vector3(-0.5f, -0.5f, 0.5f), new Vector3(0.5f, -0.5f, 0.5f),
                new Vector3(-0.5f, 0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f)
            };
            block.GetComponent<MeshFilter>().sharedMesh = mesh;
            block.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            return block;
        }

        /// <summary>
        /// Creates a child object holding only a PaintProperties and sets its drawing type, square
        /// stamp size, colour and blending. It is public, unlike the other helpers.
        /// </summary>
        public static PaintProperties Paint(Transform parent, string name, DrawingType type, float size, Color color, bool alphaBlend)
        {
            PaintProperties paint = SceneKit.Object(name, parent, Vector3.zero, typeof(PaintProperties)).GetComponent<PaintProperties>();
            SceneKit.Set(paint, "drawingType", type);
            SceneKit.Set(paint, "stampWidth", size);
            SceneKit.Set(paint, "stampHeight", size);
            SceneKit.Set(paint, "brushColor", color);
            SceneKit.Set(paint, "alphaBlend", alphaBlend);
            return paint;
        }

        /// <summary>
        /// Adds T to the given object rather than to a new one, so the camera and the pen carry
        /// their own drawers. Every drawer gets the same mask, value 1, which selects layer 0 only.
        /// </summary>
        private static T Drawer<T>(GameObject gameObject, PaintProperties paint) where T : PaintingDrawer
        {
            T drawer = gameObject.AddComponent<T>();
            SceneKit.Set(drawer, "paintProperties", paint);
            SceneKit.Set(drawer, "raycastMask", (LayerMask)PaintedLayers);
            return drawer;
        }

        private static Transform Canvas()
        {
            // Each call makes a new root canvas; each scene builder calls it once.
            return SceneKit.Object("Canvas", null, Vector3.zero, typeof(RectTransform), typeof(Canvas)).transform;
        }

        /// <summary>A 200 x 60 button centred on a screen point, pressed by its name.</summary>
        private static Button Button(Transform canvas, string name, float x, float y)
        {
            // Buttons also get a UIElement, which toggles do not.
            GameObject gameObject = UIObject(name, canvas, x, y, new Vector2(200f, 60f), typeof(Image), typeof(Button));
            gameObject.AddComponent<UIElement>();
            return gameObject.GetComponent<Button>();
        }

        /// <summary>A 200 x 60 toggle centred on a screen point, clicked by a tap there; it starts off.</summary>
        private static Toggle Toggle(Transform canvas, string name, float x, float y)
        {
            return UIObject(name, canvas, x, y, new Vector2(200f, 60f), typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
        }

        /// <summary>A text filling the centre of its parent button.</summary>
        private static Text Label(Transform parent, string name)
        {
            Text text = UIObject(name, parent, 0f, 0f, new Vector2(200f, 60f), typeof(Text)).GetComponent<Text>();
            // Moves both anchors from the bottom left set by UIObject to the parent's centre and
            // zeroes the offset. At 200 x 60, the size of a button, the text covers the whole
            // button.
            RectTransform rect = (RectTransform)text.transform;
            rect.anchorMin = new Vector2(0.5f, 0.5f);
            rect.anchorMax = new Vector2(0.5f, 0.5f);
            rect.anchoredPosition = Vector2.zero;
            return text;
        }

        /// <summary>A UI object anchored at the canvas's bottom left, centred on the screen point.</summary>
        private static GameObject UIObject(string name, Transform parent, float x, float y, Vector2 size, params Type[] components)
        {
            // RectTransform goes first in the array, so the new object gets one in place of a
            // plain Transform, which the cast below needs. The caller's types follow in order;
            // Button passes Image and Button, giving RectTransform, Image, Button.
            Type[] all = new Type[components.Length + 1];
            all[0] = typeof(RectTransform);
            Array.Copy(components, 0, all, 1, components.Length);
            GameObject gameObject = new GameObject(name, all);
            // Passing false keeps the object's local values, so the position set next is taken
            // relative to the parent.
            gameObject.transform.SetParent(parent, false);
            RectTransform rect = (RectTransform)gameObject.transform;
            // With both anchors at the parent's bottom left and the default centre pivot,
            // anchoredPosition is the centre's offset from that corner. A 200 x 60 button at (120,
            // 1030) therefore covers x 20 to 220 and y 1000 to 1060.
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.zero;
            rect.sizeDelta = size;
            rect.anchoredPosition = new Vector2(x, y);
            return gameObject;
        }
    }
}
