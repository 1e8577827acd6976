// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): the initialized and background-texture-changed
// callbacks. In the first frame after a VuforiaBehaviour is enabled, Vuforia initialises (initialized callbacks,
// once) and its video background (re)starts; the background also restarts when the camera starts. Each restart calls
// the background-texture-changed callbacks in the next frame of an enabled VuforiaBehaviour.
using System;
using System.Collections.Generic;

namespace Vuforia
{
    public class VuforiaARController
    {
        private static VuforiaARController s_instance;

        private Action _initializedCallbacks;
        private Action _backgroundTextureChangedCallbacks;
        private readonly List<VuforiaBehaviour> _behaviours = new List<VuforiaBehaviour>();
        private bool _startPending;
        private bool _backgroundChangePending;

        public static VuforiaARController Instance
        {
            get { return s_instance ?? (s_instance = new VuforiaARController()); }
        }

        public void RegisterVuforiaInitializedCallback(Action callback)
        {
            _initializedCallbacks += callback;
        }

        public void UnregisterVuforiaInitializedCallback(Action callback)
        {
            _initializedCallbacks -= callback;
        }

        public void RegisterBackgroundTextureChangedCallback(Action callback)
        {
            _backgroundTextureChangedCallbacks += callback;
        }

        public void UnregisterBackgroundTextureChangedCallback(Action callback)
        {
            _backgroundTextureChangedCallbacks -= callback;
        }

        /// <summary>
        /// True while an enabled VuforiaBehaviour on an active object exists.
        /// </summary>
        internal bool IsRunning
        {
            get
            {
                _behaviours.RemoveAll(b => b == null);
                foreach (var behaviour in _behaviours)
                {
                    if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        internal void OnBehaviourEnabled(VuforiaBehaviour behaviour)
        {
            if (!_behaviours.Contains(behaviour))
            {
                _behaviours.Add(behaviour);
            }
            _startPending = true;
        }

        internal void OnVideoBackgroundRestarted()
        {
            _backgroundChangePending = true;
        }

        /// <summary>
        /// Called each frame by an enabled VuforiaBehaviour.
        /// </summary>
        internal void OnBehaviourUpdate()
        {
            if (_startPending)
            {
                _startPending = false;
                var runtime = VuforiaRuntime.Instance;
                if (!runtime.HasInitialized)
                {
                    runtime.MarkInitialized();
                    var initialized = _initializedCallbacks;
                    if (initialized != null)
                    {
                        initialized();
                    }
                }
                _backgroundChangePending = true;
            }

            if (_backgroundChangePending)
            {
                _backgroundChangePending = false;
                var changed = _backgroundTextureChangedCallbacks;
                if (changed != null)
                {
                    changed();
                }
            }
        }

        internal static void ResetInstance()
        {
            s_instance = null;
        }
    }
}
