// Part of the engine stand-in (Unity is not rebuilt): UnityEvent and UnityAction. Runtime listeners
// (AddListener) are not copied by Instantiate; the persistent listeners of a scene or prefab file (a target
// object and a method name, added by UnityEditor.Events.UnityEventTools) are serialized, so a copy calls the
// copy of its target.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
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

    // A listener set in the editor: the method (no parameter) of the target object.
    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;

        internal void Invoke()
        {
            if (Object.IsNull(target))
                return;
            MethodInfo method = target.GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method == null)
            {
                Debug.LogError("No method " + methodName + " on " + target.name);
                return;
            }
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        // A delegate field: the engine's copy of a component leaves it out, so copies start with none.
        private UnityAction _calls;

        [SerializeField]
        private List<PersistentCall> _persistentCalls = new List<PersistentCall>();

        internal void AddPersistentCall(Object target, string methodName)
        {
            _persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        public void AddListener(UnityAction call)
        {
            _calls += call;
        }

        // The persistent listeners first, then the runtime ones, as in Unity.
        public void Invoke()
        {
            foreach (PersistentCall call in _persistentCalls.ToArray())
                call.Invoke();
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

        public void Invoke(T0 arg0)
        {
            InvokeEach(_calls, d => ((UnityAction<T0>)d)(arg0));
        }
    }
}
