// Part of the engine stand-in (Unity is not rebuilt): the end-of-clip event. When a clip played by an
// Animation or a state played by an Animator ends, every MonoBehaviour of that GameObject that has a
// method `void AnimationFinished(string name)` (any visibility) gets it, like an animation event.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class AnimationEvents
    {
        public const string FinishedMethod = "AnimationFinished";

        private static readonly Dictionary<Type, MethodInfo> s_cache = new Dictionary<Type, MethodInfo>();

        internal static void RaiseFinished(GameObject go, string clipOrStateName)
        {
            if (go == null)
                return;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (mb == null)
                    continue;
                MethodInfo m = Find(mb.GetType());
                if (m == null)
                    continue;
                try
                {
                    m.Invoke(mb, new object[] { clipOrStateName });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }

        private static MethodInfo Find(Type type)
        {
            MethodInfo found;
            if (s_cache.TryGetValue(type, out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] p = m.GetParameters();
                    if (m.Name == FinishedMethod && p.Length == 1 && p[0].ParameterType == typeof(string))
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_cache[type] = found;
            return found;
        }
    }
}
