// Part of the engine stand-in (Unity is not rebuilt): a texture with a real RGBA pixel buffer (row 0 at
// the bottom, as in Unity). PNG and JPG go through SkiaSharp; ReadPixels reads the clear colour of the
// active render texture or the screen (nothing is drawn); PackTextures builds a real atlas.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SkiaSharp;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        // Size of the placeholders made for missing art.
        public const int PlaceholderSize = 64;

        private byte[] _pixels;
        private TextureFormat _format;
        private bool _mipChain;

        public Texture2D() : this(PlaceholderSize, PlaceholderSize)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Init(width, height, textureFormat, mipChain);
            Fill(Color.white);
        }

        private void Init(int w, int h, TextureFormat format, bool mipChain)
        {
            if (w < 1)
                w = 1;
            if (h < 1)
                h = 1;
            base.width = w;
            base.height = h;
            _format = format;
            _mipChain = mipChain;
            _pixels = new byte[w * h * 4];
        }

        public override int width
        {
            get { return base.width; }
            set { throw new NotSupportedException("Texture2D width is read-only; use Resize."); }
        }

        public override int height
        {
            get { return base.height; }
            set { throw new NotSupportedException("Texture2D height is read-only; use Resize."); }
        }

        private bool HasAlpha
        {
            get { return _format != TextureFormat.RGB24 && _format != TextureFormat.RGB565 && _format != TextureFormat.DXT1 && _format != TextureFormat.ETC_RGB4 && _format != TextureFormat.R16 && _format != TextureFormat.RFloat; }
        }

        // ---- pixels ----

        private int Wrap(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Clamp)
                return v < 0 ? 0 : (v >= size ? size - 1 : v);
            int m = v % size;
            return m < 0 ? m + size : m;
        }

        private static byte ToByte(float f)
        {
            if (float.IsNaN(f) || f <= 0f)
                return 0;
            if (f >= 1f)
                return 255;
            return (byte)Math.Round(f * 255f);
        }

        private void Write(int index, Color c)
        {
            _pixels[index] = ToByte(c.r);
            _pixels[index + 1] = ToByte(c.g);
            _pixels[index + 2] = ToByte(c.b);
            _pixels[index + 3] = HasAlpha ? ToByte(c.a) : (byte)255;
        }

        private Color Read(int index)
        {
            return new Color(_pixels[index] / 255f, _pixels[index + 1] / 255f, _pixels[index + 2] / 255f,
                HasAlpha ? _pixels[index + 3] / 255f : 1f);
        }

        internal void Fill(Color c)
        {
            for (int i = 0; i < _pixels.Length; i += 4)
                Write(i, c);
        }

        public Color GetPixel(int x, int y)
        {
            return Read((Wrap(y, height) * width + Wrap(x, width)) * 4);
        }

        public void SetPixel(int x, int y, Color color)
        {
            Write((Wrap(y, height) * width + Wrap(x, width)) * 4, color);
        }

        public void Apply()
        {
            Apply(true, false);
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false)
        {
        }

        // Copies the active render texture (or the screen) into this texture at (destX, destY). Nothing
        // is drawn, so the source holds its clear colour.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture rt = RenderTexture.active;
            Color c = rt != null ? rt.ContentColor : Camera.ScreenColor;
            float srcW = rt != null ? rt.width : Screen.width;
            float srcH = rt != null ? rt.height : Screen.height;
            int x0 = (int)Math.Max(0f, source.x);
            int y0 = (int)Math.Max(0f, source.y);
            int x1 = (int)Math.Min(srcW, source.x + source.width);
            int y1 = (int)Math.Min(srcH, source.y + source.height);
            for (int y = y0; y < y1; y++)
            {
                int dy = destY + (y - y0);
                if (dy < 0 || dy >= height)
                    continue;
                for (int x = x0; x < x1; x++)
                {
                    int dx = destX + (x - x0);
                    if (dx < 0 || dx >= width)
                        continue;
                    Write((dy * width + dx) * 4, c);
                }
            }
        }

        // ---- encoding ----

        public byte[] EncodeToPNG()
        {
            return Encode(SKEncodedImageFormat.Png, 100);
        }

        public byte[] EncodeToJPG()
        {
            return EncodeToJPG(75);
        }

        public byte[] EncodeToJPG(int quality)
        {
            return Encode(SKEncodedImageFormat.Jpeg, Mathf.Clamp(quality, 1, 100));
        }

        private byte[] Encode(SKEncodedImageFormat format, int quality)
        {
            bool opaque = format == SKEncodedImageFormat.Jpeg || !HasAlpha;
            SKImageInfo info = new SKImageInfo(width, height, SKColorType.Rgba8888, opaque ? SKAlphaType.Opaque : SKAlphaType.Unpremul);
            using (SKBitmap bitmap = new SKBitmap(info))
            {
                IntPtr dst = bitmap.GetPixels();
                int rowBytes = bitmap.RowBytes;
                byte[] row = new byte[width * 4];
                for (int y = 0; y < height; y++)
                {
                    // Skia rows run top-down; Unity's bottom-up.
                    Buffer.BlockCopy(_pixels, (height - 1 - y) * width * 4, row, 0, row.Length);
                    if (opaque)
                    {
                        for (int i = 3; i < row.Length; i += 4)
                            row[i] = 255;
                    }
                    Marshal.Copy(row, 0, dst + y * rowBytes, row.Length);
                }
                using (SKImage image = SKImage.FromBitmap(bitmap))
                using (SKData data = image.Encode(format, quality))
                {
                    return data == null ? null : data.ToArray();
                }
            }
        }

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0)
                return false;
            try
            {
                using (SKData skData = SKData.CreateCopy(data))
                using (SKCodec codec = SKCodec.Create(skData))
                {
                    if (codec == null)
                        return false;
                    int w = codec.Info.Width;
                    int h = codec.Info.Height;
                    SKImageInfo info = new SKImageInfo(w, h, SKColorType.Rgba8888, SKAlphaType.Unpremul);
                    using (SKBitmap bitmap = SKBitmap.Decode(codec, info))
                    {
                        if (bitmap == null)
                            return false;
                        bool png = codec.EncodedFormat == SKEncodedImageFormat.Png;
                        Init(w, h, png ? TextureFormat.ARGB32 : TextureFormat.RGB24, _mipChain);
                        IntPtr src = bitmap.GetPixels();
                        int rowBytes = bitmap.RowBytes;
                        for (int y = 0; y < h; y++)
                            Marshal.Copy(src + y * rowBytes, _pixels, (h - 1 - y) * w * 4, w * 4);
                        if (!HasAlpha)
                        {
                            for (int i = 3; i < _pixels.Length; i += 4)
                                _pixels[i] = 255;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Texture2D.LoadImage: " + e.Message);
                return false;
            }
            return true;
        }

        // ---- atlas ----

        // Packs the textures into this one (shelf packing in the smallest power-of-two size that fits,
        // scaled down by halves when even maximumAtlasSize is too small). Returns each texture's rect in
        // 0..1 atlas space, in input order; a null texture gets an empty rect.
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize = 2048, bool makeNoLongerReadable = false)
        {
            int n = textures == null ? 0 : textures.Length;
            Rect[] result = new Rect[n];
            if (maximumAtlasSize < 1)
                maximumAtlasSize = 1;
            int[] px = new int[n];
            int[] py = new int[n];
            int scale = 1;
            int atlasW = 1;
            int atlasH = 1;
            while (!FindAtlasSize(textures, padding, maximumAtlasSize, scale, px, py, out atlasW, out atlasH) && scale < (1 << 20))
                scale *= 2;
            Init(atlasW, atlasH, _format, _mipChain);
            Fill(new Color(0f, 0f, 0f, 0f));
            for (int i = 0; i < n; i++)
            {
                Texture2D t = textures[i];
                if (t == null)
                    continue;
                int w = Math.Max(1, t.width / scale);
                int h = Math.Max(1, t.height / scale);
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        int sx = Math.Min(t.width - 1, x * scale);
                        int sy = Math.Min(t.height - 1, y * scale);
                        Write(((py[i] + y) * atlasW + px[i] + x) * 4, t.Read((sy * t.width + sx) * 4));
                    }
                }
                result[i] = new Rect((float)px[i] / atlasW, (float)py[i] / atlasH, (float)w / atlasW, (float)h / atlasH);
            }
            return result;
        }

        // Tries power-of-two sizes by growing area (squarest first) up to max x max.
        private static bool FindAtlasSize(Texture2D[] textures, int padding, int max, int scale, int[] px, int[] py, out int atlasW, out int atlasH)
        {
            int maxExp = 0;
            while ((2 << maxExp) <= max)
                maxExp++;
            for (int sum = 0; sum <= 2 * maxExp; sum++)
            {
                for (int ew = (sum + 1) / 2; ew <= sum; ew++)
                {
                    int eh = sum - ew;
                    if (ew > maxExp || eh > maxExp)
                        continue;
                    if (Pack(textures, padding, scale, 1 << ew, 1 << eh, px, py))
                    {
                        atlasW = 1 << ew;
                        atlasH = 1 << eh;
                        return true;
                    }
                }
            }
            atlasW = atlasH = 1 << maxExp;
            return false;
        }

        // Shelf packing, tallest first; true when everything fits in w x h.
        private static bool Pack(Texture2D[] textures, int padding, int scale, int w, int h, int[] px, int[] py)
        {
            int n = textures == null ? 0 : textures.Length;
            List<int> order = new List<int>();
            for (int i = 0; i < n; i++)
            {
                if (textures[i] != null)
                    order.Add(i);
            }
            order.Sort((a, b) =>
            {
                int ha = textures[a].height;
                int hb = textures[b].height;
                return ha != hb ? hb.CompareTo(ha) : a.CompareTo(b);
            });
            int x = 0;
            int y = 0;
            int shelf = 0;
            foreach (int i in order)
            {
                int tw = Math.Max(1, textures[i].width / scale);
                int th = Math.Max(1, textures[i].height / scale);
                if (tw > w || th > h)
                    return false;
                if (x + tw > w)
                {
                    x = 0;
                    y += shelf + padding;
                    shelf = 0;
                }
                if (y + th > h)
                    return false;
                px[i] = x;
                py[i] = y;
                x += tw + padding;
                if (th > shelf)
                    shelf = th;
            }
            return true;
        }

        internal override Object CloneAsset()
        {
            Texture2D copy = (Texture2D)base.CloneAsset();
            copy._pixels = (byte[])_pixels.Clone();
            return copy;
        }
    }
}
