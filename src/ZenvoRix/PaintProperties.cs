using System;
using UnityEngine;

namespace ZenvoRix
{
    /// <summary>
    /// A brush: what a PaintingDrawer lays on a Painting. The stamp is StampWidth x StampHeight
    /// texture pixels; its shape and own colours come from brushTexture when one is set (each texel's
    /// alpha is the coverage), else it is an ellipse filling the stamp in brushColor. A custom colour
    /// replaces the brush's own colours and keeps the shape.
    /// </summary>
    public class PaintProperties : MonoBehaviour
    {
        [SerializeField]
        private DrawingType drawingType = DrawingType.Brush;
        [SerializeField]
        private float stampWidth = 16f;
        [SerializeField]
        private float stampHeight = 16f;
        [SerializeField]
        private Texture2D brushTexture;
        [SerializeField]
        private Color brushColor = Color.black;
        [SerializeField]
        private bool useCustomColor;
        [SerializeField]
        private Color customColor = Color.black;
        [SerializeField]
        private bool drawLine = true;
        [SerializeField]
        private bool alphaBlend;
        [SerializeField]
        private bool drawOnEmpty;

        private bool initialized;
        private int stampPixelWidth;
        private int stampPixelHeight;
        /// <summary>
        /// The brush's own colour per stamp pixel (row by row from the bottom); alpha is coverage.
        /// </summary>
        private Color[] stampPixels;

        public DrawingType DrawingType
        {
            get { return drawingType; }
            set { drawingType = value; }
        }

        public float StampWidth
        {
            get { return stampWidth; }
        }

        public float StampHeight
        {
            get { return stampHeight; }
        }

        public Color CustomColor
        {
            get { return customColor; }
        }

        public bool UseCustomColor
        {
            get { return useCustomColor; }
        }

        /// <summary>
        /// Strokes of the Brush type join their points with a line of stamps instead of one stamp
        /// per point.
        /// </summary>
        public bool DrawLine
        {
            get { return drawLine; }
            set { drawLine = value; }
        }

        /// <summary>
        /// Paint is laid over what is there by its alpha; without it a painted pixel takes the
        /// paint's colour and alpha as they are.
        /// </summary>
        public bool AlphaBlend
        {
            get { return alphaBlend; }
            set { alphaBlend = value; }
        }

        /// <summary>
        /// Paint only lands on empty (fully transparent) pixels, so what is already painted stays.
        /// </summary>
        public bool DrawOnEmpty
        {
            get { return drawOnEmpty; }
            set { drawOnEmpty = value; }
        }

        public bool Initialized
        {
            get { return initialized; }
        }

        /// <summary>
        /// The stamp's size in whole texture pixels (at least 1 x 1).
        /// </summary>
        internal int StampPixelWidth
        {
            get { return stampPixelWidth; }
        }

        internal int StampPixelHeight
        {
            get { return stampPixelHeight; }
        }

        /// <summary>
        /// The colour that a fill lays: the custom colour when set, else the brush colour.
        /// </summary>
        internal Color PaintColor
        {
            get { return useCustomColor ? customColor : brushColor; }
        }

        /// <summary>
        /// Builds the stamp from the brush texture or the ellipse. Called again, it rebuilds it.
        /// </summary>
        public void Initialize()
        {
            stampPixelWidth = Math.Max(1, (int)Math.Round(stampWidth));
            stampPixelHeight = Math.Max(1, (int)Math.Round(stampHeight));
            stampPixels = new Color[stampPixelWidth * stampPixelHeight];

            bool useTexture = brushTexture != null && brushTexture.width > 0 && brushTexture.height > 0;
            float radiusX = stampPixelWidth / 2f;
            float radiusY = stampPixelHeight / 2f;
            for (int y = 0; y < stampPixelHeight; y++)
            {
                for (int x = 0; x < stampPixelWidth; x++)
                {
                    Color pixel;
                    if (useTexture)
                    {
                        // Nearest texel of the brush texture scaled to the stamp.
                        int tx = Math.Min(brushTexture.width - 1, (int)((x + 0.5f) / stampPixelWidth * brushTexture.width));
                        int ty = Math.Min(brushTexture.height - 1, (int)((y + 0.5f) / stampPixelHeight * brushTexture.height));
                        pixel = brushTexture.GetPixel(tx, ty);
                    }
                    else
                    {
                        float dx = (x + 0.5f - radiusX) / radiusX;
                        float dy = (y + 0.5f - radiusY) / radiusY;
                        pixel = brushColor;
                        if (dx * dx + dy * dy > 1f)
                        {
                            pixel.a = 0f;
                        }
                    }
                    stampPixels[y * stampPixelWidth + x] = pixel;
                }
            }
            initialized = true;
        }

        /// <summary>
        /// Sets or clears the custom colour; without one the brush paints its own colours.
        /// </summary>
        public void SetCustomColor(bool useCustomColor, Color color = default(Color))
        {
            this.useCustomColor = useCustomColor;
            if (useCustomColor)
            {
                customColor = color;
            }
        }

        /// <summary>
        /// The paint for one stamp pixel (x, y from the stamp's bottom left): the brush's own colour,
        /// or the custom colour with its alpha scaled by the brush's coverage there.
        /// </summary>
        internal Color GetStampPixel(int x, int y)
        {
            Color pixel = stampPixels[y * stampPixelWidth + x];
            if (useCustomColor)
            {
                Color custom = customColor;
                custom.a *= pixel.a;
                return custom;
            }
            return pixel;
        }
    }
}
