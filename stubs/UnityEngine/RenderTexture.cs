// Part of the engine stand-in (Unity is not rebuilt): a render target. Nothing is drawn, so it holds
// one colour: what a camera rendering into it cleared it to (transparent black at first).

namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        Default = 7
    }

    public class RenderTexture : Texture
    {
        private static RenderTexture s_active;
        internal Color ContentColor = new Color(0f, 0f, 0f, 0f);

        static RenderTexture()
        {
            EngineHost.AfterReset += () =>
            {
                s_active = null;
            };
        }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active
        {
            get { return s_active; }
            set { s_active = value; }
        }

        internal void Fill(Color c)
        {
            ContentColor = c;
        }
    }
}
