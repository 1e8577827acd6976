// Part of the engine stand-in (Unity is not rebuilt): a graphic that a mask can clip (no clipping here).
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
