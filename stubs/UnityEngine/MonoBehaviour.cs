// Part of the engine stand-in (Unity is not rebuilt): the script base class. Lifecycle messages
// (Awake, OnEnable, Start, Update, ...) are found by name through reflection, as Unity does;
// coroutines and Invoke run on the host-driven frame loop (see EngineHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methodCache =
            new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // ---- lifecycle messages ----

        internal override void OnEngineAwake()
        {
            CallMessage("Awake");
        }

        internal override void OnEngineEnable()
        {
            CallMessage("OnEnable");
        }

        internal override void OnEngineDisable()
        {
            CallMessage("OnDisable");
        }

        internal override void OnEngineDestroyMessage()
        {
            CallMessage("OnDestroy");
        }

        internal override void OnEngineDeactivated()
        {
            StopAllCoroutines();
        }

        internal override void OnEngineDestroy()
        {
            base.OnEngineDestroy();
            StopAllCoroutines();
            EngineHost.CancelInvokes(this, null);
        }

        // Calls a parameterless message if the script has it; a returned IEnumerator (Start as a
        // coroutine) is started as a coroutine. Exceptions are logged, as Unity does.
        internal void CallMessage(string name)
        {
            MethodInfo m = FindMethod(GetType(), name, 0);
            if (m == null)
                return;
            object result = InvokeLogged(m, null);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && !_destroyed)
                StartCoroutine(routine);
        }

        internal void CallMessage(string name, object arg)
        {
            MethodInfo m = FindMethod(GetType(), name, 1);
            if (m == null)
                return;
            InvokeLogged(m, new object[] { arg });
        }

        private object InvokeLogged(MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // Most derived instance method of that name and parameter count, any visibility.
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            Dictionary<string, MethodInfo> perType;
            lock (s_methodCache)
            {
                if (!s_methodCache.TryGetValue(type, out perType))
                {
                    perType = new Dictionary<string, MethodInfo>();
                    s_methodCache[type] = perType;
                }
                string key = name + "/" + paramCount;
                MethodInfo found;
                if (perType.TryGetValue(key, out found))
                    return found;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount)
                        {
                            found = m;
                            break;
                        }
                    }
                    if (found != null)
                        break;
                }
                perType[key] = found;
                return found;
            }
        }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutineInternal(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = FindMethod(GetType(), methodName, 1);
            object[] args = new object[] { value };
            if (m == null || value == null && FindMethod(GetType(), methodName, 0) != null)
            {
                m = FindMethod(GetType(), methodName, 0);
                args = null;
            }
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!CanStartCoroutine())
                return null;
            IEnumerator routine;
            try
            {
                routine = (IEnumerator)m.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            return StartCoroutineInternal(routine, methodName);
        }

        private bool CanStartCoroutine()
        {
            if (_destroyed || gameObject == null || gameObject._isAsset || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return false;
            }
            return true;
        }

        private Coroutine StartCoroutineInternal(IEnumerator routine, string methodName)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!CanStartCoroutine())
                return null;
            Coroutine c = new Coroutine(this, routine, methodName);
            EngineHost.AddCoroutine(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null)
                return;
            foreach (Coroutine c in EngineHost.CoroutinesOf(this))
            {
                if (c._routine == routine)
                    c.Stop();
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine._owner == this)
                routine.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in EngineHost.CoroutinesOf(this))
            {
                if (c._methodName == methodName)
                    c.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineHost.CoroutinesOf(this))
                c.Stop();
        }

        // ---- Invoke ----

        public void Invoke(string methodName, float time)
        {
            AddInvoke(methodName, time, -1f);
        }

        private void AddInvoke(string methodName, float time, float repeatRate)
        {
            if (FindMethod(GetType(), methodName, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            EngineHost.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            EngineHost.CancelInvokes(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.CancelInvokes(this, methodName);
        }
    }
}
