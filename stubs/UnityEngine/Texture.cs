// Part of the engine stand-in (Unity is not rebuilt): base of the textures (size, wrap mode).
namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Clamp = 1
    }

    public class Texture : Object
    {
        private int _width;
        private int _height;

        public virtual int width
        {
            get { return _width; }
            set { _width = value; }
        }

        public virtual int height
        {
            get { return _height; }
            set { _height = value; }
        }

        public TextureWrapMode wrapMode { get; set; }
    }
}
