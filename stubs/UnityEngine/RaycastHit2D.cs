// Part of the engine stand-in (Unity is not rebuilt): the result of a Physics2D raycast (converts to
// false when nothing was hit).
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        internal Collider2D _collider;
        internal float _distance;

        public Transform transform
        {
            get { return _collider == null ? null : _collider.transform; }
        }

        public float distance
        {
            get { return _distance; }
            set { _distance = value; }
        }
    }
}
