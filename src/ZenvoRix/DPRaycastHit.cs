using UnityEngine;

namespace ZenvoRix
{
    /// <summary>
    /// A touch that hit a DPRaycastReceiver: the camera that cast the ray, the touch, and the
    /// world point hit.
    /// </summary>
    public struct DPRaycastHit
    {
        public Camera camera;
        public DPTouch touch;
        public Vector3 point;

        public DPRaycastHit(Camera camera, DPTouch touch, Vector3 point)
        {
            this.camera = camera;
            this.touch = touch;
            this.point = point;
        }
    }
}
