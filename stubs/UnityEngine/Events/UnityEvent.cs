// Part of the engine stand-in (Unity is not rebuilt): UnityEvent and UnityAction (runtime listeners
// only; there are no persistent listeners from scene files, and Instantiate does not copy listeners).
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        public abstract void RemoveAllListeners();

        public abstract int GetListenerCount();

        // Listener exceptions are logged and the other listeners still run, as in Unity.
        internal static void InvokeEach(Delegate calls, Action<Delegate> invoke)
        {
            if (calls == null)
                return;
            foreach (Delegate d in calls.GetInvocationList())
            {
                try
                {
                    invoke(d);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        // A delegate field: the engine's copy of a component leaves it out, so copies start with none.
        private UnityAction _calls;

        public void AddListener(UnityAction call)
        {
            _calls += call;
        }

        public void RemoveListener(UnityAction call)
        {
            _calls -= call;
        }

        public override void RemoveAllListeners()
        {
            _calls = null;
        }

        public override int GetListenerCount()
        {
            return _calls == null ? 0 : _calls.GetInvocationList().Length;
        }

        public void Invoke()
        {
            InvokeEach(_calls, d => ((UnityAction)d)());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        // A delegate field: the engine's copy of a component leaves it out, so copies start with none.
        private UnityAction<T0> _calls;

        public void AddListener(UnityAction<T0> call)
        {
            _calls += call;
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            _calls -= call;
        }

        public override void RemoveAllListeners()
        {
            _calls = null;
        }

        public override int GetListenerCount()
        {
            return _calls == null ? 0 : _calls.GetInvocationList().Length;
        }

        public void Invoke(T0 arg0)
        {
            InvokeEach(_calls, d => ((UnityAction<T0>)d)(arg0));
        }
    }
}
