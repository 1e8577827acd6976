// Part of the engine stand-in (Unity is not rebuilt): a sprite (a rect of a texture with a pivot and a
// pixels-per-unit scale). A placeholder sprite is 100 x 100 pixels of a blank texture.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Rect _rect;
        private Vector2 _pivot;
        private float _pixelsPerUnit;

        public Sprite()
        {
            _rect = new Rect(0f, 0f, 100f, 100f);
            _pivot = new Vector2(50f, 50f);
            _pixelsPerUnit = 100f;
        }

        // Local bounds in world units around the pivot.
        public Bounds bounds
        {
            get
            {
                Vector2 size = new Vector2(_rect.width, _rect.height) / _pixelsPerUnit;
                Vector2 centre = (new Vector2(_rect.width, _rect.height) * 0.5f - _pivot) / _pixelsPerUnit;
                return new Bounds(new Vector3(centre.x, centre.y, 0f), new Vector3(size.x, size.y, 0f));
            }
        }
    }
}
