// Part of the engine stand-in (Unity is not rebuilt): a 2-D box (size and offset in local space, turned
// and scaled by the transform).
namespace UnityEngine
{
    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField]
        private Vector2 _size = Vector2.one;

        public Vector2 size
        {
            get { return _size; }
            set { _size = value; }
        }

        private Vector2[] WorldCorners()
        {
            Vector2 h = _size * 0.5f;
            Vector2 o = offset;
            Transform t = transform;
            return new Vector2[]
            {
                (Vector2)t.TransformPoint(new Vector3(o.x - h.x, o.y - h.y, 0f)),
                (Vector2)t.TransformPoint(new Vector3(o.x + h.x, o.y - h.y, 0f)),
                (Vector2)t.TransformPoint(new Vector3(o.x + h.x, o.y + h.y, 0f)),
                (Vector2)t.TransformPoint(new Vector3(o.x - h.x, o.y + h.y, 0f))
            };
        }

        internal override bool ContainsPoint(Vector2 p)
        {
            Vector2[] c = WorldCorners();
            bool hasPos = false;
            bool hasNeg = false;
            for (int i = 0; i < 4; i++)
            {
                Vector2 a = c[i];
                Vector2 b = c[(i + 1) % 4];
                float cross = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
                if (cross > 1e-7f)
                    hasPos = true;
                else if (cross < -1e-7f)
                    hasNeg = true;
            }
            return !(hasPos && hasNeg);
        }

        /// <summary>
        /// A ray that starts inside the box hits the far edge here. Unity, with
        /// queriesStartInColliders on (the default), reports a hit at distance 0 instead.
        /// </summary>
        internal override bool RayEnter(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal)
        {
            distance = float.PositiveInfinity;
            normal = Vector2.zero;
            Vector2[] c = WorldCorners();
            Vector2 centre = (c[0] + c[2]) * 0.5f;
            for (int i = 0; i < 4; i++)
            {
                Vector2 a = c[i];
                Vector2 e = c[(i + 1) % 4] - a;
                float denom = direction.x * e.y - direction.y * e.x;
                if (Mathf.Abs(denom) < 1e-12f)
                    continue;
                Vector2 ao = a - origin;
                float t = (ao.x * e.y - ao.y * e.x) / denom;
                float s = (ao.x * direction.y - ao.y * direction.x) / denom;
                if (t < 0f || s < 0f || s > 1f || t >= distance)
                    continue;
                distance = t;
                Vector2 n = new Vector2(e.y, -e.x).normalized;
                if (Vector2.Dot(n, a - centre) < 0f)
                    n = -n;
                normal = n;
            }
            return !float.IsPositiveInfinity(distance);
        }
    }
}
