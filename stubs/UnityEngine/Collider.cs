// Part of the engine stand-in (Unity is not rebuilt): base of the 3-D colliders (enabled, trigger,
// world bounds, raycast).
namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField]
        private bool _enabled = true;
        [SerializeField]
        private bool _isTrigger;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool isTrigger
        {
            get { return _isTrigger; }
            set { _isTrigger = value; }
        }

        // World-space axis-aligned bounds.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        // Ray with a normalized direction; distance is in world units.
        internal virtual bool RaycastInternal(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            return false;
        }

        // Raycast against a box given in this object's local space.
        internal bool RaycastLocalBox(Vector3 origin, Vector3 direction, float maxDistance, Vector3 center, Vector3 size, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Transform t = transform;
            Vector3 lo = t.InverseTransformPoint(origin);
            Vector3 ld = t.InverseTransformPoint(origin + direction) - lo;
            Vector3 e = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)) * 0.5f;
            Vector3 min = center - e;
            Vector3 max = center + e;
            float dist;
            int axis;
            float sign;
            if (!PhysicsGeometry.RayBox(lo, ld, min, max, out dist, out axis, out sign))
                return false;
            if (dist > maxDistance)
                return false;
            Vector3 localPoint = lo + ld * dist;
            hit._distance = dist;
            hit._point = origin + direction * dist;
            hit._normal = t.TransformDirection(PhysicsGeometry.Axis(axis, sign)).normalized;
            hit._collider = this;
            hit._textureCoord = PhysicsGeometry.FaceCoord(localPoint, min, max, axis);
            return true;
        }
    }
}
