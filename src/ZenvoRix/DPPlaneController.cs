using System.Collections.Generic;
using UnityEngine;

namespace ZenvoRix
{
    /// <summary>
    /// A rectangular dragging surface: the plane through plane's position, facing plane.forward,
    /// width along plane.right and height along plane.up, centred on the position. A dragged
    /// object associated with it keeps its own distance in front of the surface.
    /// </summary>
    public class DPPlaneController : MonoBehaviour
    {
        public Transform plane;
        public float width = 1f;
        public float height = 1f;

        /// <summary>
        /// How far from its surface a point still counts as on it.
        /// </summary>
        [SerializeField]
        private float surfaceTolerance = 0.05f;

        private readonly Dictionary<DPDragOnPlane, float> _surfaceOffsets = new Dictionary<DPDragOnPlane, float>();

        public void Init()
        {
            if (plane == null)
            {
                plane = transform;
            }
        }

        /// <summary>
        /// The surface is read from the plane's transform on every query, so a moved plane needs
        /// only its transform set.
        /// </summary>
        public void Refresh()
        {
            Init();
        }

        public void AssociateDraggedObjectWithSurface(DPDragOnPlane drag)
        {
            Init();
            _surfaceOffsets[drag] = GetSignedDistance(drag.transform.position);
        }

        public void DisassociateDraggedObjectFromSurface(DPDragOnPlane drag)
        {
            _surfaceOffsets.Remove(drag);
        }

        /// <summary>
        /// An associated object takes its current distance from the plane as its surface.
        /// </summary>
        public void RefreshDraggedObjectOffsetPlane(DPDragOnPlane drag)
        {
            if (_surfaceOffsets.ContainsKey(drag))
            {
                Init();
                _surfaceOffsets[drag] = GetSignedDistance(drag.transform.position);
            }
        }

        /// <summary>
        /// Where the touch's ray meets the drag's surface; null when it runs parallel or points
        /// away, or, with checkOnlyIntoPlaneBounds, when the point lies outside the rectangle.
        /// </summary>
        public Vector3? RaycastTouchPointOnSurface(Vector2 touchPosition, Camera camera, DPDragOnPlane drag, bool checkOnlyIntoPlaneBounds)
        {
            Init();
            Ray ray = camera.ScreenPointToRay(touchPosition);
            Vector3 normal = plane.forward;
            Vector3 surfacePoint = plane.position + normal * GetSurfaceOffset(drag);

            float alignment = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(alignment) < 1e-6f)
            {
                return null;
            }
            float distance = Vector3.Dot(surfacePoint - ray.origin, normal) / alignment;
            if (distance < 0f)
            {
                return null;
            }
            Vector3 point = ray.origin + ray.direction * distance;
            if (checkOnlyIntoPlaneBounds && !CheckPointIntoPlaneBounds(point, drag))
            {
                return null;
            }
            return point;
        }

        /// <summary>
        /// Whether the point, seen along the plane's normal, falls inside the rectangle.
        /// </summary>
        public bool CheckPointIntoPlaneBounds(Vector3 point, DPDragOnPlane drag)
        {
            Init();
            Vector3 local = point - plane.position;
            float x = Vector3.Dot(local, plane.right);
            float y = Vector3.Dot(local, plane.up);
            return Mathf.Abs(x) <= width * 0.5f && Mathf.Abs(y) <= height * 0.5f;
        }

        /// <summary>
        /// The point moved into the rectangle along the plane, keeping its distance from it.
        /// </summary>
        public Vector3 SetIntoBounds(Vector3 point, DPDragOnPlane drag)
        {
            Init();
            Vector3 local = point - plane.position;
            float x = Mathf.Clamp(Vector3.Dot(local, plane.right), -width * 0.5f, width * 0.5f);
            float y = Mathf.Clamp(Vector3.Dot(local, plane.up), -height * 0.5f, height * 0.5f);
            float z = Vector3.Dot(local, plane.forward);
            return plane.position + plane.right * x + plane.up * y + plane.forward * z;
        }

        /// <summary>
        /// Whether the point lies on the drag's surface.
        /// </summary>
        public bool InSurface(Vector3 point, DPDragOnPlane drag)
        {
            Init();
            return Mathf.Abs(GetSignedDistance(point) - GetSurfaceOffset(drag)) <= surfaceTolerance;
        }

        private float GetSurfaceOffset(DPDragOnPlane drag)
        {
            float offset;
            if (drag != null && _surfaceOffsets.TryGetValue(drag, out offset))
            {
                return offset;
            }
            return 0f;
        }

        private float GetSignedDistance(Vector3 point)
        {
            return Vector3.Dot(point - plane.position, plane.forward);
        }
    }
}
