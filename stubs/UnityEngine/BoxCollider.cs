// Part of the engine stand-in (Unity is not rebuilt): a box collider (center and size in local space).
namespace UnityEngine
{
    public sealed class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 _center = Vector3.zero;
        [SerializeField]
        private Vector3 _size = Vector3.one;

        public Vector3 center
        {
            get { return _center; }
            set { _center = value; }
        }

        public Vector3 size
        {
            get { return _size; }
            set { _size = value; }
        }

        public override Bounds bounds
        {
            get { return PhysicsGeometry.WorldBounds(transform, _center, _size); }
        }

        internal override bool RaycastInternal(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            return RaycastLocalBox(origin, direction, maxDistance, _center, _size, out hit);
        }
    }
}
