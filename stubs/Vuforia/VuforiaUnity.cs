// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): the init error codes.
namespace Vuforia
{
    public static class VuforiaUnity
    {
        public enum InitError
        {
            INIT_NO_CAMERA_ACCESS = -3
        }
    }
}
