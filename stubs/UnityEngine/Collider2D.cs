// Part of the engine stand-in (Unity is not rebuilt): base of the 2-D colliders (shapes in the XY plane
// of the world).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField]
        private bool _isTrigger;
        [SerializeField]
        private Vector2 _offset = Vector2.zero;

        public bool isTrigger
        {
            get { return _isTrigger; }
            set { _isTrigger = value; }
        }

        public Vector2 offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        internal virtual bool ContainsPoint(Vector2 p)
        {
            return false;
        }

        // Distance along a normalized direction to where the ray enters the shape (the origin is
        // outside). Returns false when it does not.
        internal virtual bool RayEnter(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal)
        {
            distance = 0f;
            normal = Vector2.zero;
            return false;
        }
    }
}
