using System.Collections.Generic;
using UnityEngine;

namespace ZenvoRix
{
    /// <summary>
    /// Casts each new touch (DPInput.OnTouchDown) from the registered cameras and tells the
    /// DPRaycastReceiver hit. The camera registered last is tried first; the first camera whose ray
    /// reaches a receiver takes the touch. Cameras whose Camera is disabled are skipped. Raycasting
    /// is off while a scene loads.
    /// </summary>
    public static class DPRaycaster
    {
        private static readonly List<DPRaycastCamera> _cameras = new List<DPRaycastCamera>();
        private static bool _raycastEnabled = true;

        /// <summary>
        /// Adding a camera again makes it the first one tried.
        /// </summary>
        public static void AddRaycastCamera(DPRaycastCamera camera)
        {
            if (camera == null)
            {
                return;
            }
            _cameras.Remove(camera);
            _cameras.Add(camera);
            ListenToInput();
        }

        public static void RemoveRaycastCamera(DPRaycastCamera camera)
        {
            _cameras.Remove(camera);
        }

        public static void EnableRaycast()
        {
            _raycastEnabled = true;
            ListenToInput();
        }

        public static void DisableRaycast()
        {
            _raycastEnabled = false;
        }

        /// <summary>
        /// Subscribes (once) to the scene's DPInput, which changes with the scene and drops its
        /// listeners on CleanEvent.
        /// </summary>
        private static void ListenToInput()
        {
            DPInput input = DPInput.Instance;
            if (input != null)
            {
                input.OnTouchDown -= HandleOnTouchDown;
                input.OnTouchDown += HandleOnTouchDown;
            }
        }

        private static void HandleOnTouchDown(DPTouch touch)
        {
            if (!_raycastEnabled)
            {
                return;
            }
            _cameras.RemoveAll(c => c == null);
            // A snapshot, because receivers may add or remove cameras.
            DPRaycastCamera[] cameras = _cameras.ToArray();
            for (int i = cameras.Length - 1; i >= 0; i--)
            {
                DPRaycastCamera raycastCamera = cameras[i];
                if (raycastCamera == null || !raycastCamera.enabled || !raycastCamera.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Camera camera = raycastCamera.Camera;
                if (camera == null || !camera.enabled)
                {
                    continue;
                }
                DPRaycastReceiver receiver;
                Vector3 point;
                if (raycastCamera.TryRaycast(touch, out receiver, out point))
                {
                    receiver.ReceiveTouch(new DPRaycastHit(camera, touch, point));
                    return;
                }
            }
        }
    }
}
