// Part of the engine stand-in (Unity is not rebuilt): a render target. Nothing is drawn, so it holds
// one colour: what a camera rendering into it cleared it to (transparent black at first).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Shadowmap = 3,
        RGB565 = 4,
        ARGB4444 = 5,
        ARGB1555 = 6,
        Default = 7,
        DefaultHDR = 9,
        ARGBFloat = 11,
        RFloat = 14
    }

    public class RenderTexture : Texture
    {
        private static RenderTexture s_active;
        private static readonly List<RenderTexture> s_temporary = new List<RenderTexture>();

        private bool _created;
        internal Color ContentColor = new Color(0f, 0f, 0f, 0f);

        static RenderTexture()
        {
            EngineHost.AfterReset += () =>
            {
                s_active = null;
                s_temporary.Clear();
            };
        }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public RenderTexture(RenderTexture other) : this(other.width, other.height, other.depth, other.format)
        {
        }

        public static RenderTexture active
        {
            get { return s_active; }
            set { s_active = value; }
        }

        public int depth { get; set; }

        public RenderTextureFormat format { get; set; }

        public int antiAliasing { get; set; } = 1;

        public bool useMipMap { get; set; }

        public bool Create()
        {
            _created = true;
            return true;
        }

        public void Release()
        {
            _created = false;
        }

        public bool IsCreated()
        {
            return _created;
        }

        public void DiscardContents()
        {
        }

        internal void Fill(Color c)
        {
            _created = true;
            ContentColor = c;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0,
            RenderTextureFormat format = RenderTextureFormat.Default)
        {
            RenderTexture rt = new RenderTexture(width, height, depthBuffer, format);
            rt.name = "TempBuffer";
            s_temporary.Add(rt);
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if ((object)temp == null)
                return;
            s_temporary.Remove(temp);
            temp.Release();
            if (s_active == (object)temp)
                s_active = null;
        }
    }
}
