// Part of the engine stand-in (Unity is not rebuilt): a sphere collider (center in local space, radius
// scaled by the largest axis of the object's scale).
namespace UnityEngine
{
    public sealed class SphereCollider : Collider
    {
        [SerializeField]
        private Vector3 _center = Vector3.zero;
        [SerializeField]
        private float _radius = 0.5f;

        private float WorldRadius
        {
            get { return Mathf.Abs(_radius) * PhysicsGeometry.MaxAbs(transform.lossyScale); }
        }

        public override Bounds bounds
        {
            get
            {
                float r = WorldRadius;
                return new Bounds(transform.TransformPoint(_center), new Vector3(r, r, r) * 2f);
            }
        }

        internal override bool RaycastInternal(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 c = transform.TransformPoint(_center);
            float r = WorldRadius;
            Vector3 oc = origin - c;
            float b = Vector3.Dot(oc, direction);
            float cc = Vector3.Dot(oc, oc) - r * r;
            // Starting inside is not a hit, as in Unity.
            if (cc <= 0f)
                return false;
            float disc = b * b - cc;
            if (disc < 0f)
                return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f || t > maxDistance)
                return false;
            hit._distance = t;
            hit._point = origin + direction * t;
            hit._normal = (hit._point - c).normalized;
            hit._collider = this;
            return true;
        }
    }
}
