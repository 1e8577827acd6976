// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): the engine's initialisation state and its
// init-error callbacks. Vuforia initialises in the first frame of an enabled VuforiaBehaviour; the host raises an
// init error with VuforiaHost.TriggerInitError.
using System;

namespace Vuforia
{
    public class VuforiaRuntime
    {
        private static VuforiaRuntime s_instance;

        private Action<VuforiaUnity.InitError> _initErrorCallbacks;

        public static VuforiaRuntime Instance
        {
            get { return s_instance ?? (s_instance = new VuforiaRuntime()); }
        }

        public bool HasInitialized { get; private set; }

        public void RegisterVuforiaInitErrorCallback(Action<VuforiaUnity.InitError> callback)
        {
            _initErrorCallbacks += callback;
        }

        public void UnregisterVuforiaInitErrorCallback(Action<VuforiaUnity.InitError> callback)
        {
            _initErrorCallbacks -= callback;
        }

        internal void MarkInitialized()
        {
            HasInitialized = true;
        }

        internal void RaiseInitError(VuforiaUnity.InitError error)
        {
            var callbacks = _initErrorCallbacks;
            if (callbacks != null)
            {
                callbacks(error);
            }
        }

        internal static void ResetInstance()
        {
            s_instance = null;
        }
    }
}
