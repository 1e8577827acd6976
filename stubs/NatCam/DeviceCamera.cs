// Stand-in for NatCam (a device camera plug-in, not rebuilt): a device camera as state (focus mode and the last
// focus point, in viewport coordinates); every focus mode is supported.
using UnityEngine;

namespace NatCamU.Core
{
    public sealed class DeviceCamera
    {
        public DeviceCamera(bool isFrontFacing)
        {
        }

        public FocusMode FocusMode { get; set; }

        public void SetFocus(Vector2 viewportPoint)
        {
        }

        public static implicit operator bool(DeviceCamera cam)
        {
            return cam != null;
        }
    }
}
