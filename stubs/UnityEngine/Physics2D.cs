// Part of the engine stand-in (Unity is not rebuilt): 2-D raycasts against the enabled box and circle
// colliders of active objects, nearest first. A ray that starts inside a shape hits it at distance 0;
// a zero direction (a 3-D ray along z) tests only the shapes under the origin.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool queriesHitTriggers = true;
        public static bool queriesStartInColliders = true;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = Cast(origin, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, distance, layerMask).ToArray();
        }

        private static List<Collider2D> Candidates(int layerMask)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.isActiveAndEnabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                if (c.isTrigger && !queriesHitTriggers)
                    continue;
                list.Add(c);
            }
            return list;
        }

        private static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            bool hasDirection = direction.sqrMagnitude > 1e-12f;
            Vector2 dir = hasDirection ? direction.normalized : Vector2.zero;
            if (distance < 0f)
                distance = 0f;
            foreach (Collider2D c in Candidates(layerMask))
            {
                RaycastHit2D hit = new RaycastHit2D();
                if (queriesStartInColliders && c.ContainsPoint(origin))
                {
                    hit._collider = c;
                    hit._distance = 0f;
                    hits.Add(hit);
                    continue;
                }
                if (!hasDirection)
                    continue;
                float d;
                Vector2 n;
                // This code sets only the collider and distance on the hit and drops the entry
                // normal n. A hit from Unity's Physics2D also carries the hit point, the normal
                // and the fraction along the ray.
                if (!c.RayEnter(origin, dir, out d, out n) || d > distance)
                    continue;
                hit._collider = c;
                hit._distance = d;
                hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }
    }
}
