/*
 * Drives the drawing demo scenes with taps, drags and button presses from Driver, then checks the
 * pixels of the painted textures. Later tests call Painting directly on textures built in code,
 * with no scene. The scene tests carry state from step to step: a colour painted early is read
 * back after later steps, so the order of steps within a test matters. For the board, a screen
 * point maps to a texel as ((x - 448) / 2, (y - 252) / 2). NewPainting and NewBrush build the
 * pieces, and each stroke runs StartDrawing, then Draw, then StopDrawing under one id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ZenvoRix;

namespace Game.Tests
{
    /// <summary>
    /// The painting plug-in demo (job 24) and the painting rules it rests on. In DrawingExample the
    /// board's 512 x 288 texture covers screen (448, 252) to (1472, 828), 2 screen pixels a texel.
    /// </summary>
    public class PaintingTests : GameTest
    {
        /// <summary>
        /// Returns the first active object whose name matches exactly. First throws when nothing
        /// matches, so a missing object fails the test at the lookup.
        /// </summary>
        private static GameObject Find(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;
        }

        /// <summary>
        /// Reads from the renderer's material instance. The cast throws if the property holds a
        /// texture that is not a Texture2D.
        /// </summary>
        private static Texture2D PaintedTexture(string objectName, string property = "_MainTex")
        {
            return (Texture2D)Find(objectName).GetComponent<Renderer>().material.GetTexture(property);
        }

        /// <summary>
        /// Reads every texel one GetPixel call at a time. The 512 x 288 board takes 147,456 calls
        /// per count.
        /// </summary>
        private static int Count(Texture2D texture, Func<Color, bool> match)
        {
            int count = 0;
            for (int y = 0; y < texture.height; y++)
            {
                for (int x = 0; x < texture.width; x++)
                {
                    if (match(texture.GetPixel(x, y)))
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Pure red (1, 0, 0) matches. White (1, 1, 1) and yellow (1, 1, 0) fail on green, and blue
        /// and black fail on red, so other brush colours are not counted.
        /// </summary>
        private static bool Reddish(Color c)
        {
            return c.r > 0.9f && c.g < 0.9f && c.b < 0.9f;
        }

        /// <summary>
        /// Each channel may differ by up to 0.01 to absorb 8-bit storage. For example, 0.5 is
        /// stored as 128/255 = 0.502.
        /// </summary>
        private static void AssertColor(Color expected, Color actual)
        {
            Assert.True(Mathf.Abs(expected.r - actual.r) < 0.01f && Mathf.Abs(expected.g - actual.g) < 0.01f
                && Mathf.Abs(expected.b - actual.b) < 0.01f && Mathf.Abs(expected.a - actual.a) < 0.01f,
                "expected " + expected + ", got " + actual);
        }

        /// <summary>
        /// The label check proves the toggle now reads ON. The 10 frames give the autopainter time
        /// to paint before the caller counts pixels.
        /// </summary>
        private static void TurnAutopainterOn()
        {
            Driver.Press("PainterCall");
            Driver.Press("PainterToggle");
            Assert.Equal("ON", Find("PainterToggle").GetComponentInChildren<Text>().text);
            EngineHost.RunFrames(10);
        }

        [Fact]
        public void DrawingExamplePaintsByTouchDragAndCallShakesRotatesAndGoesBack()
        {
            // Collects Error-level log lines for the whole test. The handler is removed before the
            // final empty check, so it does not outlive the test.
            List<string> errors = new List<string>();
            Action<string, string> onLog = (level, text) => { if (level == "Error") errors.Add(text); };
            EngineHost.LogMessage += onLog;
            StartScene("ParentScene");
            Driver.Press("DrawingExample");
            Assert.Equal("DrawingExample", SceneManager.GetActiveScene().name);
            Texture2D board = PaintedTexture("Board");

            // The screen centre (960, 540) maps to texel ((960 - 448) / 2, (540 - 252) / 2) =
            // (256, 144).
            Driver.Tap(960, 540);
            AssertColor(Color.black, board.GetPixel(256, 144));

            // The drag starts on the pen's projected screen position. The end point 1200 maps to
            // texel x = 376.
            Vector3 pen = Camera.main.WorldToScreenPoint(Find("Pen").transform.position);
            Driver.Drag(pen.x, pen.y, 1200, 540, 20);
            // Blue strokes are counted with more than 100 texels as the bar. Reddish stays at zero
            // until the autopainter is on.
            Assert.True(Count(board, c => c.b > 0.9f && c.r < 0.1f) > 100);
            Assert.Equal(0, Count(board, Reddish));

            // The autopainter is off the board's drawers until the menu switches it on.
            TurnAutopainterOn();
            Assert.True(Count(board, Reddish) > 0);
            Assert.StartsWith("100 (", Find("LockedInfo").GetComponent<Text>().text);
            Assert.NotEqual(Quaternion.identity, Find("Autopainter").transform.rotation);

            // Rotate is pressed twice, 15 frames apart. The angle is taken right after the second
            // press and must stay the same, to 2 decimal places, over 15 more frames.
            Transform boardTransform = Find("Board").transform;
            Driver.Press("Rotate");
            EngineHost.RunFrames(15);
            Driver.Press("Rotate");
            float turned = boardTransform.eulerAngles.y;
            Assert.True(turned > 10f);
            EngineHost.RunFrames(15);
            Assert.Equal(turned, boardTransform.eulerAngles.y, 2);

            Driver.Press("Back");
            Assert.Equal("ParentScene", SceneManager.GetActiveScene().name);

            // The autopainter of the scene left still held its draw id: the new one paints all the same.
            Driver.Press("DrawingExample");
            TurnAutopainterOn();
            Assert.True(Count(PaintedTexture("Board"), Reddish) > 0);
            // The handler is removed before the assertion, so a failing check still leaves no
            // subscriber behind.
            EngineHost.LogMessage -= onLog;
            Assert.Empty(errors);
        }

        [Fact]
        public void MenuPicksBrushColourDrawTypeOptionAndPainterOnOff()
        {
            StartScene("DrawingExample");
            Texture2D board = PaintedTexture("Board");

            // A red stamp is laid where the stroke starts, and not along it.
            Driver.Press("PaintStamp");
            // Drag start (700, 400) maps to texel (126, 74) and drag end (900, 400) maps to (226,
            // 74). Only the start is red.
            Driver.Press("ColorRed");
            Driver.Drag(700, 400, 900, 400, 5);
            AssertColor(Color.red, board.GetPixel(126, 74));
            AssertColor(Color.white, board.GetPixel(226, 74));

            // The fill paints the white region yellow around the stamp.
            Driver.Press("PaintBucket");
            // Tap (1300, 800) maps to texel (426, 274). The fill reaches (500, 280), i.e. screen
            // (1448, 812), but stops at the red stamp.
            Driver.Tap(1300, 800);
            AssertColor(Color.yellow, board.GetPixel(500, 280));
            AssertColor(Color.red, board.GetPixel(126, 74));

            // The draw-type button turns the pencil into a fill; the toggle lets it paint only empty pixels.
            Driver.Press("PaintPencil");
            Driver.Press("DrawFill");
            Assert.Equal(DrawingType.Fill, Find("Pencil").GetComponent<PaintProperties>().DrawingType);
            // x = 1800 lies right of the board's 1472 edge, so this tap paints nothing. The
            // assertion after it shows that the tap switched DrawOnEmpty on.
            Driver.Tap(1800, 420);
            Assert.True(Find("Pencil").GetComponent<PaintProperties>().DrawOnEmpty);
            // With DrawOnEmpty on, the yellow region is not empty, so the pencil fill leaves it
            // yellow.
            Driver.Tap(1300, 800);
            AssertColor(Color.yellow, board.GetPixel(500, 280));

            Driver.Press("DrawBrush");
            Driver.Tap(1800, 420);
            // With the toggle reading OFF, the tap on texel (426, 274) leaves it yellow. Once the
            // toggle is pressed again, the same tap paints it black.
            Driver.Press("PainterToggle");
            Assert.Equal("OFF", Find("PainterToggle").GetComponentInChildren<Text>().text);
            Driver.Tap(1300, 800);
            AssertColor(Color.yellow, board.GetPixel(426, 274));
            Driver.Press("PainterToggle");
            Driver.Tap(1300, 800);
            AssertColor(Color.black, board.GetPixel(426, 274));
        }

        [Fact]
        public void Drawing3DExampleMakesItsObjectsPaintableOnce()
        {
            StartScene("ParentScene");
            Driver.Press("Drawing3DExample");
            // The target point lies one unit toward -z from the cube's centre, projected through
            // the main camera.
            Vector3 cubeFace = Camera.main.WorldToScreenPoint(Find("Cube").transform.position + new Vector3(0f, 0f, -1f));
            Driver.Tap(cubeFace.x, cubeFace.y);
            // Before Activate, a tap on the cube creates no Painting component at all.
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<Painting>());

            // Activate adds exactly two Painting components and disables its own Button component.
            Driver.Press("Activate");
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Painting>().Length);
            Assert.False(Find("Activate").GetComponent<Button>().enabled);
            Texture2D cube = PaintedTexture("Cube", "_PaintingTex");
            // The cube's _PaintingTex starts clear and turns red only at the tapped texel. Block's
            // texture stays clear at the same texel.
            AssertColor(Color.clear, cube.GetPixel(64, 64));
            Driver.Tap(cubeFace.x, cubeFace.y);
            AssertColor(Color.red, cube.GetPixel(64, 64));
            AssertColor(Color.clear, PaintedTexture("Block", "_PaintingTex").GetPixel(64, 64));

            // Tapping again elsewhere leaves the count at two, so no further Painting components
            // are added.
            Driver.Tap(320, 80);
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Painting>().Length);
            Driver.Press("Back");
            Assert.Equal("ParentScene", SceneManager.GetActiveScene().name);
        }

        // ---- the rules ----

        private static Painting NewPainting(Texture2D texture)
        {
            // The renderer and its Standard material are set before AddComponent and Initialize.
            // Painted later reads the result back from that material's _MainTex.
            GameObject gameObject = new GameObject("Painted", typeof(MeshRenderer));
            gameObject.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            Painting painting = gameObject.AddComponent<Painting>();
            painting.Initialize(texture, IntPtr.Zero, false);
            return painting;
        }

        private static PaintProperties NewBrush(DrawingType type, float size, Color color, bool drawLine = true, bool alphaBlend = false, bool drawOnEmpty = false)
        {
            // drawLine and drawOnEmpty are set by name before Initialize, so the brush sees them
            // when it initializes.
            PaintProperties brush = PaintingScenes.Paint(null, "Brush", type, size, color, alphaBlend);
            SceneKit.Set(brush, "drawLine", drawLine);
            SceneKit.Set(brush, "drawOnEmpty", drawOnEmpty);
            brush.Initialize();
            return brush;
        }

        private static Texture2D Painted(Painting painting)
        {
            return (Texture2D)painting.GetComponent<Renderer>().material.GetTexture("_MainTex");
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DrawLineJoinsAStrokesPoints(bool drawLine)
        {
            // Texels that nothing painted read white in these tests.
            Painting painting = NewPainting(new Texture2D(64, 32));
            PaintProperties brush = NewBrush(DrawingType.Brush, 4f, Color.black, drawLine);
            painting.StartDrawing(0, new Vector2(10, 16), brush);
            // The midpoint (30, 16) lies between the two stroke points. It turns black only when
            // drawLine joins them, while the end point (50, 16) is black either way.
            painting.Draw(0, new Vector2(50, 16), brush);
            painting.StopDrawing(0);
            // A stopped stroke is not joined to.
            painting.Draw(0, new Vector2(50, 4), brush);

            AssertColor(Color.black, Painted(painting).GetPixel(50, 16));
            AssertColor(drawLine ? Color.black : Color.white, Painted(painting).GetPixel(30, 16));
            AssertColor(Color.white, Painted(painting).GetPixel(50, 10));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AlphaBlendLaysPaintOverWhatIsThereByItsAlpha(bool alphaBlend)
        {
            Painting painting = NewPainting(new Texture2D(16, 16));
            PaintProperties brush = NewBrush(DrawingType.Stamp, 4f, new Color(1f, 0f, 0f, 0.5f), alphaBlend: alphaBlend);
            painting.StartDrawing(0, new Vector2(8, 8), brush);

            // Half-alpha red over white blends per channel as src * 0.5 + dst * 0.5: r = 1, g =
            // 0.5, b = 0.5, with alpha 1. Without blending, the brush colour replaces the texel,
            // alpha 0.5 included.
            AssertColor(alphaBlend ? new Color(1f, 0.5f, 0.5f, 1f) : new Color(1f, 0f, 0f, 0.5f), Painted(painting).GetPixel(8, 8));
        }

        [Fact]
        public void FillStaysInItsRegionAndWithDrawOnEmptyOnlyFillsEmptyOnes()
        {
            // Column 12 is black, columns 24 and 25 are clear, and the rest stays white. This
            // gives a left region, a middle region and a clear strip.
            Texture2D texture = new Texture2D(32, 16);
            for (int y = 0; y < 16; y++)
            {
                texture.SetPixel(12, y, Color.black);
                texture.SetPixel(24, y, Color.clear);
                texture.SetPixel(25, y, Color.clear);
            }
            // Apply is required before Painting reads the texture, so that the SetPixel writes
            // take effect.
            texture.Apply();
            Painting painting = NewPainting(texture);

            // The fill from (3, 3) covers columns 0 to 11 up to (11, 15). It stops at the black
            // wall and leaves the middle region white.
            painting.StartDrawing(0, new Vector2(3, 3), NewBrush(DrawingType.Fill, 1f, Color.blue));
            AssertColor(Color.blue, Painted(painting).GetPixel(11, 15));
            AssertColor(Color.black, Painted(painting).GetPixel(12, 5));
            AssertColor(Color.white, Painted(painting).GetPixel(13, 5));

            PaintProperties onEmpty = NewBrush(DrawingType.Fill, 1f, Color.green, drawOnEmpty: true);
            // With drawOnEmpty set, a fill started on white does nothing. Started on the clear
            // strip, it covers both clear columns and stops at column 26.
            painting.StartDrawing(1, new Vector2(18, 3), onEmpty);
            AssertColor(Color.white, Painted(painting).GetPixel(18, 3));
            painting.StartDrawing(1, new Vector2(24, 3), onEmpty);
            AssertColor(Color.green, Painted(painting).GetPixel(25, 15));
            AssertColor(Color.white, Painted(painting).GetPixel(26, 15));
        }
    }
}
