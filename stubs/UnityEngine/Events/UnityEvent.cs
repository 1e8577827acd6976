// Part of the engine stand-in (Unity is not rebuilt): UnityEvent and UnityAction (runtime listeners
// only; there are no persistent listeners from scene files).
using System;
using System.Collections.Generic;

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
        internal static void Call(Action a)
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
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized]
        private List<UnityAction> _listeners = new List<UnityAction>();

        private List<UnityAction> Listeners
        {
            get { return _listeners ?? (_listeners = new List<UnityAction>()); }
        }

        public void AddListener(UnityAction call)
        {
            if (call != null)
                Listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Listeners.Remove(call);
        }

        public override void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        public override int GetListenerCount()
        {
            return Listeners.Count;
        }

        public void Invoke()
        {
            foreach (UnityAction a in Listeners.ToArray())
                Call(() => a());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized]
        private List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        private List<UnityAction<T0>> Listeners
        {
            get { return _listeners ?? (_listeners = new List<UnityAction<T0>>()); }
        }

        public void AddListener(UnityAction<T0> call)
        {
            if (call != null)
                Listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Listeners.Remove(call);
        }

        public override void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        public override int GetListenerCount()
        {
            return Listeners.Count;
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in Listeners.ToArray())
                Call(() => a(arg0));
        }
    }
}
