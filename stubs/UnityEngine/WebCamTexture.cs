// Part of the engine stand-in (Unity is not rebuilt): the device cameras as a list the host sets (one
// back camera by default) and a webcam texture of the requested size.
namespace UnityEngine
{
    public struct WebCamDevice
    {
        private readonly bool _isFrontFacing;

        public WebCamDevice(string name, bool isFrontFacing)
        {
            _isFrontFacing = isFrontFacing;
        }

        public bool isFrontFacing
        {
            get { return _isFrontFacing; }
        }
    }

    public sealed class WebCamTexture : Texture
    {
        private static WebCamDevice[] s_devices = DefaultDevices();

        public WebCamTexture() : this("", 640, 480)
        {
        }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
        {
            width = requestedWidth > 0 ? requestedWidth : 640;
            height = requestedHeight > 0 ? requestedHeight : 480;
        }

        public static WebCamDevice[] devices
        {
            get { return (WebCamDevice[])s_devices.Clone(); }
        }

        // Host call: the cameras the device has.
        public static void SetDevices(params WebCamDevice[] devices)
        {
            s_devices = devices == null ? new WebCamDevice[0] : (WebCamDevice[])devices.Clone();
        }

        private static WebCamDevice[] DefaultDevices()
        {
            return new WebCamDevice[] { new WebCamDevice("Back Camera", false) };
        }
    }
}
