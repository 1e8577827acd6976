// Part of the engine stand-in (Unity is not rebuilt): a sprite (a rect of a texture with a pivot and a
// pixels-per-unit scale). A placeholder sprite is 100 x 100 pixels of a blank texture.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Texture2D _texture;
        private Rect _rect;
        private Vector2 _pivot;
        private float _pixelsPerUnit;

        public Sprite()
        {
            _rect = new Rect(0f, 0f, 100f, 100f);
            _pivot = new Vector2(50f, 50f);
            _pixelsPerUnit = 100f;
        }

        private Sprite(Texture2D texture, Rect rect, Vector2 pivotPixels, float pixelsPerUnit)
        {
            _texture = texture;
            _rect = rect;
            _pivot = pivotPixels;
            _pixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f;
        }

        // pivot is normalized (0..1) over the rect, as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite s = new Sprite(texture, rect, new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit);
            if (texture != null)
                s.name = texture.name;
            return s;
        }

        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    _texture = new Texture2D(Mathf.Max(1, (int)_rect.width), Mathf.Max(1, (int)_rect.height));
                    _texture.name = name;
                }
                return _texture;
            }
        }

        public Rect rect
        {
            get { return _rect; }
        }

        public Rect textureRect
        {
            get { return _rect; }
        }

        // In pixels from the rect's bottom-left corner.
        public Vector2 pivot
        {
            get { return _pivot; }
        }

        public float pixelsPerUnit
        {
            get { return _pixelsPerUnit; }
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
