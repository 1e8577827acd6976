// Part of the engine stand-in (Unity is not rebuilt): a 2-D circle (radius scaled by the larger of the
// transform's x and y scale).
namespace UnityEngine
{
    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField]
        private float _radius = 0.5f;

        private Vector2 WorldCenter
        {
            get { return transform.TransformPoint(new Vector3(offset.x, offset.y, 0f)); }
        }

        private float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return Mathf.Abs(_radius) * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        internal override bool ContainsPoint(Vector2 p)
        {
            float r = WorldRadius;
            return (p - WorldCenter).sqrMagnitude <= r * r;
        }

        internal override bool RayEnter(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal)
        {
            distance = 0f;
            normal = Vector2.zero;
            Vector2 c = WorldCenter;
            float r = WorldRadius;
            Vector2 oc = origin - c;
            float b = Vector2.Dot(oc, direction);
            float cc = Vector2.Dot(oc, oc) - r * r;
            float disc = b * b - cc;
            if (disc < 0f)
                return false;
            // With the origin inside the circle t comes out negative and no hit is reported,
            // whereas Unity's Physics2D raycasts by default report a collider they start inside at
            // distance 0.
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0f)
                return false;
            distance = t;
            normal = (origin + direction * t - c).normalized;
            return true;
        }
    }
}
