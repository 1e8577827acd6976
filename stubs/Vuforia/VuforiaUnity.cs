// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): the init error codes.
namespace Vuforia
{
    public static class VuforiaUnity
    {
        public enum InitError
        {
            INIT_EXTERNAL_DEVICE_NOT_DETECTED = -10,
            INIT_LICENSE_ERROR_PRODUCT_TYPE_MISMATCH = -9,
            INIT_LICENSE_ERROR_CANCELED_KEY = -8,
            INIT_LICENSE_ERROR_NO_NETWORK_TRANSIENT = -7,
            INIT_LICENSE_ERROR_NO_NETWORK_PERMANENT = -6,
            INIT_LICENSE_ERROR_INVALID_KEY = -5,
            INIT_LICENSE_ERROR_MISSING_KEY = -4,
            INIT_NO_CAMERA_ACCESS = -3,
            INIT_DEVICE_NOT_SUPPORTED = -2,
            INIT_ERROR = -1
        }
    }
}
