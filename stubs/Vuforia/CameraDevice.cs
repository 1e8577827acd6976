// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): the device camera as state (initialised,
// started, direction, focus mode). Starting it restarts the video background (background-texture-changed callback).
namespace Vuforia
{
    public class CameraDevice
    {
        public enum CameraDirection
        {
            CAMERA_DEFAULT,
            CAMERA_BACK,
            CAMERA_FRONT
        }

        public enum FocusMode
        {
            FOCUS_MODE_NORMAL,
            FOCUS_MODE_TRIGGERAUTO,
            FOCUS_MODE_CONTINUOUSAUTO
        }

        private static CameraDevice s_instance;

        private bool _initialized;
        private bool _started;
        private CameraDirection _direction = CameraDirection.CAMERA_DEFAULT;

        public static CameraDevice Instance
        {
            get { return s_instance ?? (s_instance = new CameraDevice()); }
        }

        internal bool IsStarted
        {
            get { return _started; }
        }

        public bool Init(CameraDirection cameraDirection)
        {
            _direction = cameraDirection;
            _initialized = true;
            return true;
        }

        public bool Deinit()
        {
            Stop();
            _initialized = false;
            return true;
        }

        /// <summary>
        /// False when the camera was not initialised.
        /// </summary>
        public bool Start()
        {
            if (!_initialized)
            {
                return false;
            }
            _started = true;
            VuforiaARController.Instance.OnVideoBackgroundRestarted();
            return true;
        }

        public bool Stop()
        {
            if (!_started)
            {
                return false;
            }
            _started = false;
            return true;
        }

        public CameraDirection GetCameraDirection()
        {
            return _direction;
        }

        /// <summary>
        /// Every mode is supported while the camera is initialised; false otherwise.
        /// </summary>
        public bool SetFocusMode(FocusMode mode)
        {
            if (!_initialized)
            {
                return false;
            }
            return true;
        }

        internal static void ResetInstance()
        {
            s_instance = null;
        }
    }
}
