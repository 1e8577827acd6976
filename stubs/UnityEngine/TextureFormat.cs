// Part of the engine stand-in (Unity is not rebuilt): the pixel formats of Texture2D (every format keeps
// RGBA bytes here; formats without alpha read alpha as 1).
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        R16 = 9,
        DXT1 = 10,
        RFloat = 18,
        ETC_RGB4 = 34
    }
}
