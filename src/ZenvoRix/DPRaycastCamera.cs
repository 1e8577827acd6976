using System.Collections.Generic;
using UnityEngine;

namespace ZenvoRix
{
    /// <summary>
    /// Put on a camera so that DPRaycaster casts touches from it; it registers itself while
    /// enabled. A 3D camera hits colliders (Physics); a DPRaycastCamera2d hits 2D colliders
    /// (Physics2D), sorted by the receivers' layers when it is layered.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class DPRaycastCamera : MonoBehaviour
    {
        private Camera _camera;

        public Camera Camera
        {
            get
            {
                if (_camera == null)
                {
                    _camera = GetComponent<Camera>();
                }
                return _camera;
            }
        }

        protected void OnEnable()
        {
            DPRaycaster.AddRaycastCamera(this);
        }

        protected void OnDisable()
        {
            DPRaycaster.RemoveRaycastCamera(this);
        }

        /// <summary>
        /// Casts the touch from this camera; true with the receiver hit.
        /// </summary>
        internal bool TryRaycast(DPTouch touch, out DPRaycastReceiver receiver, out Vector3 point)
        {
            DPRaycastCamera2d camera2d = this as DPRaycastCamera2d;
            if (camera2d != null)
            {
                return TryRaycast2d(touch, camera2d.Is2dLayered, out receiver, out point);
            }
            return TryRaycast3d(touch, out receiver, out point);
        }

        private bool TryRaycast3d(DPTouch touch, out DPRaycastReceiver receiver, out Vector3 point)
        {
            receiver = null;
            point = Vector3.zero;
            Ray ray = Camera.ScreenPointToRay(touch.touchPosition);
            RaycastHit hit;
            if (!Physics.Raycast(ray, out hit))
            {
                return false;
            }
            receiver = FindReceiver(hit.collider.transform);
            point = hit.point;
            return receiver != null;
        }

        private bool TryRaycast2d(DPTouch touch, bool layered, out DPRaycastReceiver receiver, out Vector3 point)
        {
            receiver = null;
            point = Camera.ScreenToWorldPoint(touch.touchPosition);
            Vector2 origin = point;
            // A zero-length cast finds the 2D colliders under the point, except those on Ignore Raycast.
            int layerMask = ~(1 << LayerMask.NameToLayer("Ignore Raycast"));
            RaycastHit2D[] hits = Physics2D.RaycastAll(origin, Vector2.zero, float.PositiveInfinity, layerMask);
            List<DPRaycastReceiver> receivers = new List<DPRaycastReceiver>();
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].transform == null)
                {
                    continue;
                }
                DPRaycastReceiver hitReceiver = FindReceiver(hits[i].transform);
                if (hitReceiver != null && !receivers.Contains(hitReceiver))
                {
                    receivers.Add(hitReceiver);
                }
            }
            if (receivers.Count == 0)
            {
                return false;
            }

            receiver = receivers[0];
            if (layered)
            {
                // The receiver drawn on top: highest sorting layer, then highest order in it.
                for (int i = 1; i < receivers.Count; i++)
                {
                    if (CompareLayers(receivers[i], receiver) > 0)
                    {
                        receiver = receivers[i];
                    }
                }
            }
            return true;
        }

        private static int CompareLayers(DPRaycastReceiver a, DPRaycastReceiver b)
        {
            IDPRaycastReceiver2dLayerProxy proxyA = GetLayerProxy(a);
            IDPRaycastReceiver2dLayerProxy proxyB = GetLayerProxy(b);
            int layerA = proxyA != null ? proxyA.GetSortingLayerValue() : 0;
            int layerB = proxyB != null ? proxyB.GetSortingLayerValue() : 0;
            if (layerA != layerB)
            {
                return layerA.CompareTo(layerB);
            }
            int orderA = proxyA != null ? proxyA.GetOrderInLayer() : 0;
            int orderB = proxyB != null ? proxyB.GetOrderInLayer() : 0;
            return orderA.CompareTo(orderB);
        }

        private static IDPRaycastReceiver2dLayerProxy GetLayerProxy(DPRaycastReceiver receiver)
        {
            DPRaycastReceiver2d receiver2d = receiver as DPRaycastReceiver2d;
            if (receiver2d != null && receiver2d.sortingLayerProxy != null)
            {
                return receiver2d.sortingLayerProxy;
            }
            return receiver as IDPRaycastReceiver2dLayerProxy;
        }

        /// <summary>
        /// The enabled receiver on the hit object, else on its nearest parent that has one.
        /// </summary>
        private static DPRaycastReceiver FindReceiver(Transform hitTransform)
        {
            for (Transform current = hitTransform; current != null; current = current.parent)
            {
                DPRaycastReceiver found = current.GetComponent<DPRaycastReceiver>();
                if (found != null && found.enabled)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
