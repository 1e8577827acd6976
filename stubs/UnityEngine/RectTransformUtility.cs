// Part of the engine stand-in (Unity is not rebuilt): screen-point tests against UI rectangles.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            Rect r;
            return rect != null && rect.TryGetScreenRect(out r) && r.Contains(screenPoint);
        }
    }
}
