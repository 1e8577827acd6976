// Stand-in for NatCam (a device camera plug-in, not rebuilt): the active camera, the rear camera unless the host
// sets another (or null for a device without camera).
namespace NatCamU.Core
{
    public static class NatCam
    {
        private static DeviceCamera s_camera = new DeviceCamera(false);

        public static DeviceCamera Camera
        {
            get { return s_camera; }
            set { s_camera = value; }
        }
    }
}
