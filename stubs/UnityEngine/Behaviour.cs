// Part of the engine stand-in (Unity is not rebuilt): a component that can be enabled and disabled,
// with the engine's lifecycle state (awake, enabled, started).
using System;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal bool _awoken;
        internal bool _enableCalled;
        internal bool _started;
        internal bool _pendingAwake;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                UpdateLifecycle();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && _enableCalled && !_destroyed; }
        }

        // Brings Awake/OnEnable/OnDisable in line with the object's active state and enabled flag.
        internal void UpdateLifecycle()
        {
            if (_destroyed || _pendingAwake || _gameObject == null || _gameObject._isAsset || _gameObject._destroyed)
                return;
            bool active = _gameObject.activeInHierarchy;
            if (active && !_awoken)
            {
                _awoken = true;
                SafeCall(OnEngineAwake);
                if (_destroyed || _gameObject._destroyed)
                    return;
                active = _gameObject.activeInHierarchy;
            }
            bool shouldBeEnabled = active && _enabled && _awoken;
            if (shouldBeEnabled && !_enableCalled)
            {
                _enableCalled = true;
                SafeCall(OnEngineEnable);
            }
            else if (!shouldBeEnabled && _enableCalled)
            {
                _enableCalled = false;
                SafeCall(OnEngineDisable);
                if (!active)
                    OnEngineDeactivated();
            }
        }

        // Used when the object is being destroyed: OnDisable if it was enabled.
        internal void ForceDisable()
        {
            if (_enableCalled)
            {
                _enableCalled = false;
                SafeCall(OnEngineDisable);
            }
            OnEngineDeactivated();
        }

        internal override void OnEngineDestroy()
        {
            if (_awoken)
                SafeCall(OnEngineDestroyMessage);
        }

        internal static void SafeCall(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Lifecycle hooks; MonoBehaviour turns them into the script messages. Stand-in behaviours may
        // override them (and call base).
        internal virtual void OnEngineAwake()
        {
        }

        internal virtual void OnEngineEnable()
        {
        }

        internal virtual void OnEngineDisable()
        {
        }

        internal virtual void OnEngineDestroyMessage()
        {
        }

        // The GameObject became inactive (or is being destroyed): coroutines stop.
        internal virtual void OnEngineDeactivated()
        {
        }
    }
}
