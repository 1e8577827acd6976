// Part of the engine stand-in (Unity is not rebuilt): a render target. Nothing is drawn, so it holds
// one colour: what a camera rendering into it cleared it to (transparent black at first).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        Default = 7    }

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

        public static RenderTexture active
        {
            get { return s_active; }
            set { s_active = value; }
        }

        public int depth { get; set; }

        public RenderTextureFormat format { get; set; }

        internal void Fill(Color c)
        {
            _created = true;
            ContentColor = c;
        }
    }
}
