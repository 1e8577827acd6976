// Part of the engine stand-in (Unity is not rebuilt): the result of a Physics raycast.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Vector3 _point;
        internal Vector3 _normal;
        internal float _distance;
        internal Collider _collider;
        internal Vector2 _textureCoord;

        public Vector3 point
        {
            get { return _point; }
            set { _point = value; }
        }

        public Vector3 normal
        {
            get { return _normal; }
            set { _normal = value; }
        }

        public float distance
        {
            get { return _distance; }
            set { _distance = value; }
        }

        public Collider collider
        {
            get { return _collider; }
        }

        public Transform transform
        {
            get { return _collider == null ? null : _collider.transform; }
        }

        // Texture coordinate of the hit point: the hit face of the collider's box mapped to 0..1.
        public Vector2 textureCoord
        {
            get { return _textureCoord; }
        }
    }
}
