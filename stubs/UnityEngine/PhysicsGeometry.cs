// Part of the engine stand-in (Unity is not rebuilt): the small geometry that the raycasts, colliders
// and bounds share.
namespace UnityEngine
{
    internal static class PhysicsGeometry
    {
        // Ray (origin o, direction d, any length) against the box [min, max]. t is in units of d; the
        // ray must start outside the box. axis/sign name the face that was entered.
        internal static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t, out int axis, out float sign)
        {
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            axis = -1;
            sign = 0f;
            t = 0f;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(o, i);
                float di = Get(d, i);
                float lo = Get(min, i);
                float hi = Get(max, i);
                if (Mathf.Abs(di) < 1e-12f)
                {
                    if (oi < lo || oi > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - oi) / di;
                float t2 = (hi - oi) / di;
                float s = -1f;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                    s = 1f;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axis = i;
                    sign = s;
                }
                if (t2 < tMax)
                    tMax = t2;
                if (tMin > tMax)
                    return false;
            }
            // Starting inside (or on no face at all) is not a hit, as in Unity.
            if (axis < 0 || tMin < 0f)
                return false;
            t = tMin;
            return true;
        }

        internal static float Get(Vector3 v, int i)
        {
            return i == 0 ? v.x : (i == 1 ? v.y : v.z);
        }

        internal static Vector3 Axis(int i, float sign)
        {
            return new Vector3(i == 0 ? sign : 0f, i == 1 ? sign : 0f, i == 2 ? sign : 0f);
        }

        // The hit face of a box mapped to 0..1 (u, v): x/y on the z faces, z/y on the x faces, x/z on
        // the y faces, as a quad or plane lays out its texture.
        internal static Vector2 FaceCoord(Vector3 p, Vector3 min, Vector3 max, int axis)
        {
            int ua = axis == 0 ? 2 : 0;
            int va = axis == 1 ? 2 : 1;
            return new Vector2(Ratio(Get(p, ua), Get(min, ua), Get(max, ua)), Ratio(Get(p, va), Get(min, va), Get(max, va)));
        }

        private static float Ratio(float value, float lo, float hi)
        {
            float size = hi - lo;
            if (size <= 1e-12f)
                return 0f;
            return Mathf.Clamp01((value - lo) / size);
        }

        internal static float MaxAbs(Vector3 v)
        {
            return Mathf.Max(Mathf.Abs(v.x), Mathf.Max(Mathf.Abs(v.y), Mathf.Abs(v.z)));
        }

        // World axis-aligned bounds of a local box under a transform.
        internal static Bounds WorldBounds(Transform t, Vector3 localCenter, Vector3 localSize)
        {
            Vector3 e = localSize * 0.5f;
            Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            Vector3 max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(
                    localCenter.x + ((i & 1) == 0 ? -e.x : e.x),
                    localCenter.y + ((i & 2) == 0 ? -e.y : e.y),
                    localCenter.z + ((i & 4) == 0 ? -e.z : e.z));
                Vector3 w = t == null ? corner : t.TransformPoint(corner);
                min = Vector3.Min(min, w);
                max = Vector3.Max(max, w);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
