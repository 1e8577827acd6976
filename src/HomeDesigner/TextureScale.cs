/*
 * Resamples a texture to a new size by copying its pixels into a flat array, then building each
 * output pixel by blending the four nearest source pixels.
 */
using UnityEngine;

namespace HomeDesigner
{
    /// <summary>
    /// Texture resizing.
    /// </summary>
    public static class TextureScale
    {
        /// <summary>
        /// A new texture of the given size whose pixels are bilinear samples of tex (pixel centres
        /// mapped onto pixel centres). The source is left as it is.
        /// </summary>
        public static Texture2D BilinearScale(Texture2D tex, int newWidth, int newHeight)
        {
            // Sizes below 1 become 1, so the ratios below never divide by zero.
            newWidth = Mathf.Max(1, newWidth);
            newHeight = Mathf.Max(1, newHeight);
            int width = tex.width;
            int height = tex.height;

            // Flat row-major copy (index y * width + x), so each source pixel is read once rather
            // than up to four times per output pixel.
            Color[] source = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    source[y * width + x] = tex.GetPixel(x, y);
                }
            }

            Texture2D result = new Texture2D(newWidth, newHeight, TextureFormat.ARGB32, false);
            float ratioX = (float)width / newWidth;
            float ratioY = (float)height / newHeight;
            for (int y = 0; y < newHeight; y++)
            {
                // Maps the output pixel centre into source rows. Shrinking 4 rows to 2 gives ratio
                // 2, so row 0 samples 0.5 and row 1 samples 2.5. Clamping keeps edge rows inside
                // the source.
                float sourceY = Mathf.Clamp((y + 0.5f) * ratioY - 0.5f, 0f, height - 1);
                int y0 = Mathf.FloorToInt(sourceY);
                // On the last row y1 equals y0, so that row is used alone instead of reading past
                // the edge.
                int y1 = Mathf.Min(y0 + 1, height - 1);
                float ty = sourceY - y0;
                for (int x = 0; x < newWidth; x++)
                {
                    float sourceX = Mathf.Clamp((x + 0.5f) * ratioX - 0.5f, 0f, width - 1);
                    int x0 = Mathf.FloorToInt(sourceX);
                    int x1 = Mathf.Min(x0 + 1, width - 1);
                    float tx = sourceX - x0;

                    // Blends along x on both rows, then between the rows by ty.
                    Color bottom = Color.Lerp(source[y0 * width + x0], source[y0 * width + x1], tx);
                    Color top = Color.Lerp(source[y1 * width + x0], source[y1 * width + x1], tx);
                    result.SetPixel(x, y, Color.Lerp(bottom, top, ty));
                }
            }
            // Uploads the SetPixel changes; without Apply, drawing would not show them.
            result.Apply();
            return result;
        }
    }
}
