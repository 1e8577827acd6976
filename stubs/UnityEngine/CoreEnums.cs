// Part of the engine stand-in (Unity is not rebuilt): small engine enums shared by several parts.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        MiddleCenter = 4
    }
}
