// Part of the engine stand-in (Unity is not rebuilt): a mesh collider, hit as the box of its mesh's
// bounds (the MeshFilter's mesh unless one is set).
namespace UnityEngine
{
    public sealed class MeshCollider : Collider
    {
        [SerializeField]
        private Mesh _sharedMesh;

        public Mesh sharedMesh
        {
            get
            {
                if (_sharedMesh == null)
                {
                    MeshFilter filter = GetComponent<MeshFilter>();
                    if (filter != null)
                        return filter.sharedMesh;
                }
                return _sharedMesh;
            }
            set { _sharedMesh = value; }
        }

        private Bounds LocalBounds
        {
            get
            {
                Mesh m = sharedMesh;
                return m == null ? new Bounds(Vector3.zero, Vector3.zero) : m.bounds;
            }
        }

        public override Bounds bounds
        {
            get
            {
                Bounds b = LocalBounds;
                return PhysicsGeometry.WorldBounds(transform, b.center, b.size);
            }
        }

        internal override bool RaycastInternal(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            if (sharedMesh == null)
            {
                hit = new RaycastHit();
                return false;
            }
            // Unity's MeshCollider tests the mesh's triangles. This box test also reports hits in
            // empty corners of the bounds.
            Bounds b = LocalBounds;
            return RaycastLocalBox(origin, direction, maxDistance, b.center, b.size, out hit);
        }
    }
}
