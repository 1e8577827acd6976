using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace ZenvoRix
{
    /// <summary>
    /// Makes its renderer paintable: it puts a writable copy of a texture on the renderer's
    /// material and paints strokes into it, one stroke per touch or draw id, at points given in
    /// texture pixels (UV times TextureDimensions, as PaintingDrawer sends them). Only the drawers
    /// listed in PaintingDrawers may paint it; their order is their lock priority
    /// (PaintingDrawerManager), the first one the strongest.
    /// </summary>
    public class Painting : MonoBehaviour
    {
        private const string DefaultTextureProperty = "_MainTex";
        /// <summary>
        /// Size of the white canvas used when neither a texture nor the material gives one.
        /// </summary>
        private const int BlankCanvasSize = 256;
        /// <summary>
        /// Alpha at or below which a pixel counts as empty (less than one 8-bit step).
        /// </summary>
        private const float EmptyAlpha = 0.5f / 255f;
        /// <summary>
        /// Largest channel difference at which two pixels are the same colour for a fill.
        /// </summary>
        private const float SameColorTolerance = 0.5f / 255f;

        [SerializeField]
        private List<PaintingDrawer> paintingDrawers = new List<PaintingDrawer>();
        /// <summary>
        /// The texture to paint on when initialized on awake; when unset, the material's texture
        /// under textureProperty (no texture at all: no initialize on awake).
        /// </summary>
        [SerializeField]
        private Texture2D texture;
        [SerializeField]
        private string textureProperty = DefaultTextureProperty;
        [SerializeField]
        private bool initializeOnAwake = true;
        /// <summary>
        /// On initialize on awake: also accept every drawer in the scene (see Initialize).
        /// </summary>
        [SerializeField]
        private bool addSceneDrawers;

        private bool isInitialized;
        private Texture2D paintTexture;
        private Color[] pixels;
        private int width;
        private int height;
        /// <summary>
        /// Last point of each stroke in progress, by touch id, for lines of stamps.
        /// </summary>
        private Dictionary<int, Vector2> lastPoints = new Dictionary<int, Vector2>();

        // Pixels changed since the last Apply.
        private bool dirty;
        private int dirtyMinX;
        private int dirtyMinY;
        private int dirtyMaxX;
        private int dirtyMaxY;

        /// <summary>
        /// What PreloadTexture keeps behind its handle.
        /// </summary>
        private class PreloadedPixels
        {
            public int width;
            public int height;
            public Color[] pixels;
        }

        public List<PaintingDrawer> PaintingDrawers
        {
            get
            {
                if (paintingDrawers == null)
                {
                    paintingDrawers = new List<PaintingDrawer>();
                }
                return paintingDrawers;
            }
        }

        /// <summary>
        /// Width and height of the painted texture in pixels (zero before Initialize).
        /// </summary>
        public Vector2 TextureDimensions
        {
            get { return new Vector2(width, height); }
        }

        public bool IsInitialized
        {
            get { return isInitialized; }
        }

        /// <summary>
        /// Initializes with the serialized texture, or the material's own one, when there is one;
        /// otherwise the painting waits for Initialize (as when added from code).
        /// </summary>
        private void Awake()
        {
            if (!initializeOnAwake || isInitialized)
            {
                return;
            }
            Renderer paintedRenderer = GetComponent<Renderer>();
            if (paintedRenderer == null)
            {
                return;
            }
            Material material = paintedRenderer.sharedMaterial;
            string property = string.IsNullOrEmpty(textureProperty) ? DefaultTextureProperty : textureProperty;
            if (texture != null || (material != null && material.GetTexture(property) is Texture2D))
            {
                Initialize(texture, IntPtr.Zero, addSceneDrawers, property);
            }
        }

        /// <summary>
        /// Reads a texture's pixels ahead of time, so that a later Initialize need not read them.
        /// The handle holds a copy of the pixels; Initialize consumes it, so each painting needs a
        /// handle of its own.
        /// </summary>
        public static IntPtr PreloadTexture(Texture2D texture)
        {
            if (texture == null)
            {
                return IntPtr.Zero;
            }
            PreloadedPixels preloaded = new PreloadedPixels();
            preloaded.width = texture.width;
            preloaded.height = texture.height;
            preloaded.pixels = ReadPixels(texture);
            return GCHandle.ToIntPtr(GCHandle.Alloc(preloaded));
        }

        /// <summary>
        /// Puts a writable copy of texture on the renderer's material under textureProperty
        /// (default "_MainTex") and makes the painting ready. The copy's pixels come from
        /// preloadedTexture when it is a PreloadTexture handle (consumed here), else from texture;
        /// a null texture means the material's own texture under that property, or a white canvas
        /// when it has none. addSceneDrawers lets every PaintingDrawer now in the scene paint it,
        /// after those already listed. Initializing again starts over from the given texture.
        /// </summary>
        public void Initialize(Texture2D texture, IntPtr preloadedTexture, bool addSceneDrawers, string textureProperty = DefaultTextureProperty)
        {
            if (string.IsNullOrEmpty(textureProperty))
            {
                textureProperty = DefaultTextureProperty;
            }
            this.textureProperty = textureProperty;

            Renderer paintedRenderer = GetComponent<Renderer>();
            if (paintedRenderer == null)
            {
                Debug.LogError("No renderer to paint on : " + gameObject.name);
                FreePreloaded(preloadedTexture);
                return;
            }
            Material material = paintedRenderer.material;
            if (material == null)
            {
                // A renderer without a material gets one to show the painting on.
                material = new Material(Shader.Find("Standard"));
                paintedRenderer.material = material;
            }

            PreloadedPixels preloaded = TakePreloaded(preloadedTexture);
            if (texture == null)
            {
                texture = material.GetTexture(textureProperty) as Texture2D;
            }

            if (preloaded != null && (texture == null || (preloaded.width == texture.width && preloaded.height == texture.height)))
            {
                width = preloaded.width;
                height = preloaded.height;
                pixels = (Color[])preloaded.pixels.Clone();
            }
            else if (texture != null)
            {
                width = texture.width;
                height = texture.height;
                pixels = ReadPixels(texture);
            }
            else
            {
                width = BlankCanvasSize;
                height = BlankCanvasSize;
                pixels = new Color[width * height];
                for (int i = 0; i < pixels.Length; i++)
                {
                    pixels[i] = Color.white;
                }
            }

            paintTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
            paintTexture.name = (texture != null ? texture.name : "Canvas") + " (Painting)";
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    paintTexture.SetPixel(x, y, pixels[y * width + x]);
                }
            }
            paintTexture.Apply();
            material.SetTexture(textureProperty, paintTexture);

            if (addSceneDrawers)
            {
                foreach (PaintingDrawer drawer in FindObjectsOfType<PaintingDrawer>())
                {
                    if (!PaintingDrawers.Contains(drawer))
                    {
                        PaintingDrawers.Add(drawer);
                    }
                }
            }

            lastPoints.Clear();
            dirty = false;
            isInitialized = true;
        }

        /// <summary>
        /// Begins the stroke of touchId at point (texture pixels): one stamp there, or for Fill a
        /// flood fill of the region under it.
        /// </summary>
        public void StartDrawing(int touchId, Vector2 uv, PaintProperties paintProperties)
        {
            if (!isInitialized || paintProperties == null)
            {
                return;
            }
            if (!paintProperties.Initialized)
            {
                paintProperties.Initialize();
            }

            lastPoints[touchId] = uv;
            if (paintProperties.DrawingType == DrawingType.Fill)
            {
                FloodFill(uv, paintProperties);
            }
            else
            {
                Stamp(uv, paintProperties);
            }
            ApplyChanges();
        }

        /// <summary>
        /// Goes on with the stroke of touchId to point. A Brush stroke lays a line of stamps from
        /// its last point when DrawLine is set, else one stamp at the point; Stamp and Fill act only
        /// when the stroke starts.
        /// </summary>
        public void Draw(int touchId, Vector2 uv, PaintProperties paintProperties)
        {
            if (!isInitialized || paintProperties == null)
            {
                return;
            }
            if (!paintProperties.Initialized)
            {
                paintProperties.Initialize();
            }

            Vector2 lastPoint;
            bool hasLastPoint = lastPoints.TryGetValue(touchId, out lastPoint);
            lastPoints[touchId] = uv;
            if (paintProperties.DrawingType != DrawingType.Brush)
            {
                return;
            }

            if (paintProperties.DrawLine && hasLastPoint)
            {
                StampLine(lastPoint, uv, paintProperties);
            }
            else
            {
                Stamp(uv, paintProperties);
            }
            ApplyChanges();
        }

        /// <summary>
        /// Ends the stroke of touchId; its next start begins a new line.
        /// </summary>
        public void StopDrawing(int touchId)
        {
            lastPoints.Remove(touchId);
        }

        /// <summary>
        /// Stamps from (excluded, it is already painted) to to, at most a quarter stamp apart, so
        /// the stamps join into a line.
        /// </summary>
        private void StampLine(Vector2 from, Vector2 to, PaintProperties paintProperties)
        {
            float dx = to.x - from.x;
            float dy = to.y - from.y;
            float distance = (float)Math.Sqrt(dx * dx + dy * dy);
            if (distance <= 0f)
            {
                return;
            }
            float spacing = Math.Max(1f, Math.Min(paintProperties.StampPixelWidth, paintProperties.StampPixelHeight) / 4f);
            int steps = (int)Math.Ceiling(distance / spacing);
            for (int i = 1; i <= steps; i++)
            {
                float t = (float)i / steps;
                Stamp(new Vector2(from.x + dx * t, from.y + dy * t), paintProperties);
            }
        }

        /// <summary>
        /// Lays the brush's stamp centred on point; the parts outside the texture are dropped.
        /// </summary>
        private void Stamp(Vector2 point, PaintProperties paintProperties)
        {
            int stampWidth = paintProperties.StampPixelWidth;
            int stampHeight = paintProperties.StampPixelHeight;
            int left = (int)Math.Round(point.x - stampWidth / 2f);
            int bottom = (int)Math.Round(point.y - stampHeight / 2f);

            for (int sy = 0; sy < stampHeight; sy++)
            {
                int y = bottom + sy;
                if (y < 0 || y >= height)
                {
                    continue;
                }
                for (int sx = 0; sx < stampWidth; sx++)
                {
                    int x = left + sx;
                    if (x < 0 || x >= width)
                    {
                        continue;
                    }
                    Color paint = paintProperties.GetStampPixel(sx, sy);
                    if (paint.a <= 0f)
                    {
                        continue;
                    }
                    PaintPixel(x, y, paint, paintProperties);
                }
            }
        }

        /// <summary>
        /// Paints the 4-connected region of pixels of the colour under point (empty regions only
        /// with DrawOnEmpty) with the brush's paint colour.
        /// </summary>
        private void FloodFill(Vector2 point, PaintProperties paintProperties)
        {
            int startX = (int)Math.Floor(point.x);
            int startY = (int)Math.Floor(point.y);
            startX = Math.Max(0, Math.Min(width - 1, startX));
            startY = Math.Max(0, Math.Min(height - 1, startY));

            Color target = pixels[startY * width + startX];
            Color paint = paintProperties.PaintColor;
            if (paintProperties.DrawOnEmpty && target.a > EmptyAlpha)
            {
                return;
            }
            if (!paintProperties.AlphaBlend && SameColor(target, paint))
            {
                return;
            }

            // The region is found first and painted after, so painting cannot change what is found.
            bool[] inRegion = new bool[pixels.Length];
            List<int> region = new List<int>();
            Stack<int> open = new Stack<int>();
            int start = startY * width + startX;
            inRegion[start] = true;
            open.Push(start);
            while (open.Count > 0)
            {
                int index = open.Pop();
                region.Add(index);
                int x = index % width;
                int y = index / width;
                TryAddToRegion(x - 1, y, target, inRegion, open);
                TryAddToRegion(x + 1, y, target, inRegion, open);
                TryAddToRegion(x, y - 1, target, inRegion, open);
                TryAddToRegion(x, y + 1, target, inRegion, open);
            }

            foreach (int index in region)
            {
                PaintPixel(index % width, index / width, paint, paintProperties);
            }
        }

        private void TryAddToRegion(int x, int y, Color target, bool[] inRegion, Stack<int> open)
        {
            if (x < 0 || x >= width || y < 0 || y >= height)
            {
                return;
            }
            int index = y * width + x;
            if (!inRegion[index] && SameColor(pixels[index], target))
            {
                inRegion[index] = true;
                open.Push(index);
            }
        }

        /// <summary>
        /// Lays paint on one pixel: over it by the paint's alpha with AlphaBlend, else in its place;
        /// with DrawOnEmpty only when the pixel is empty.
        /// </summary>
        private void PaintPixel(int x, int y, Color paint, PaintProperties paintProperties)
        {
            int index = y * width + x;
            Color current = pixels[index];
            if (paintProperties.DrawOnEmpty && current.a > EmptyAlpha)
            {
                return;
            }
            pixels[index] = paintProperties.AlphaBlend ? BlendOver(paint, current) : paint;
            MarkDirty(x, y);
        }

        /// <summary>
        /// Source-over compositing: paint with alpha a covers a of the pixel below.
        /// </summary>
        private static Color BlendOver(Color paint, Color below)
        {
            float alpha = paint.a + below.a * (1f - paint.a);
            if (alpha <= 0f)
            {
                return new Color(0f, 0f, 0f, 0f);
            }
            float belowWeight = below.a * (1f - paint.a);
            return new Color(
                (paint.r * paint.a + below.r * belowWeight) / alpha,
                (paint.g * paint.a + below.g * belowWeight) / alpha,
                (paint.b * paint.a + below.b * belowWeight) / alpha,
                alpha);
        }

        private static bool SameColor(Color a, Color b)
        {
            return Math.Abs(a.r - b.r) <= SameColorTolerance
                && Math.Abs(a.g - b.g) <= SameColorTolerance
                && Math.Abs(a.b - b.b) <= SameColorTolerance
                && Math.Abs(a.a - b.a) <= SameColorTolerance;
        }

        private void MarkDirty(int x, int y)
        {
            if (!dirty)
            {
                dirty = true;
                dirtyMinX = dirtyMaxX = x;
                dirtyMinY = dirtyMaxY = y;
                return;
            }
            dirtyMinX = Math.Min(dirtyMinX, x);
            dirtyMaxX = Math.Max(dirtyMaxX, x);
            dirtyMinY = Math.Min(dirtyMinY, y);
            dirtyMaxY = Math.Max(dirtyMaxY, y);
        }

        /// <summary>
        /// Writes the changed pixels into the texture and applies it.
        /// </summary>
        private void ApplyChanges()
        {
            if (!dirty)
            {
                return;
            }
            for (int y = dirtyMinY; y <= dirtyMaxY; y++)
            {
                for (int x = dirtyMinX; x <= dirtyMaxX; x++)
                {
                    paintTexture.SetPixel(x, y, pixels[y * width + x]);
                }
            }
            paintTexture.Apply();
            dirty = false;
        }

        private static Color[] ReadPixels(Texture2D source)
        {
            int sourceWidth = source.width;
            int sourceHeight = source.height;
            Color[] read = new Color[sourceWidth * sourceHeight];
            for (int y = 0; y < sourceHeight; y++)
            {
                for (int x = 0; x < sourceWidth; x++)
                {
                    read[y * sourceWidth + x] = source.GetPixel(x, y);
                }
            }
            return read;
        }

        /// <summary>
        /// The pixels behind a PreloadTexture handle, freeing the handle; null for no handle.
        /// </summary>
        private static PreloadedPixels TakePreloaded(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                return null;
            }
            GCHandle gcHandle = GCHandle.FromIntPtr(handle);
            PreloadedPixels preloaded = gcHandle.Target as PreloadedPixels;
            gcHandle.Free();
            return preloaded;
        }

        private static void FreePreloaded(IntPtr handle)
        {
            TakePreloaded(handle);
        }
    }
}
