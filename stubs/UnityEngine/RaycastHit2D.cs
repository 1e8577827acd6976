// Part of the engine stand-in (Unity is not rebuilt): the result of a Physics2D raycast (converts to
// false when nothing was hit).
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        internal Collider2D _collider;
        internal Vector2 _point;
        internal Vector2 _normal;
        internal float _distance;
        internal float _fraction;

        public Collider2D collider
        {
            get { return _collider; }
        }

        public Transform transform
        {
            get { return _collider == null ? null : _collider.transform; }
        }

        public Rigidbody2D rigidbody
        {
            get { return _collider == null ? null : _collider.attachedRigidbody; }
        }

        public Vector2 point
        {
            get { return _point; }
            set { _point = value; }
        }

        public Vector2 normal
        {
            get { return _normal; }
            set { _normal = value; }
        }

        public float distance
        {
            get { return _distance; }
            set { _distance = value; }
        }

        public float fraction
        {
            get { return _fraction; }
            set { _fraction = value; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit._collider != null;
        }
    }
}
