// Working replacement for DOTween (DG.Tweening): the DOTween entry point (create, find, kill, play and
// restart tweens by target or id), the enums and delegates, and the hidden component that advances every
// tween on the engine stand-in's frames by Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Linear,
        InOutSine,
        OutQuad,
        OutQuart,
        // Follows an AnimationCurve (SetEase(AnimationCurve), DOTweenAnimation.easeCurve).
        INTERNAL_Custom
    }

    public enum LoopType
    {
        // Each loop starts again from the start value.
        Restart,
        // Odd loops go back from the end value to the start value.
        Yoyo,
        // Each loop goes on from where the previous one ended, by the same change.
        Incremental
    }

    public enum RotateMode
    {
        // Goes to the given euler angles the short way (at most 180 degrees on each axis).
        Fast,
        // Adds the given euler angles around the world axes (may turn beyond 360 degrees).
        WorldAxisAdd,
        // Adds the given euler angles around the object's own axes (may turn beyond 360 degrees).
        LocalAxisAdd
    }

    public enum LogBehaviour
    {
        // Warnings and errors.
        Default,
        ErrorsOnly
    }

    public static class DOTween
    {
        // Top-level tweens and sequences that are alive; tweens inside a sequence are driven by it.
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenRunner _runner;
        private static bool _initialized;

        internal static bool safeMode = true;
        internal static LogBehaviour logBehaviour = LogBehaviour.Default;

        /// <summary>
        /// Sets the options once; later calls have no effect. Tweens are never recycled: every tween is a
        /// new object, whatever recycleAllByDefault says. In safe mode (the default) an exception thrown
        /// while a tween sets its value kills that tween with a warning, and an exception thrown by a
        /// callback is logged as an error.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;
            if (useSafeMode.HasValue)
            {
                safeMode = useSafeMode.Value;
            }
            if (logBehaviour.HasValue)
            {
                DOTween.logBehaviour = logBehaviour.Value;
            }
        }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Register(s);
            return s;
        }

        /// <summary>Tweens a value from startValue to endValue and hands each step to setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            ValueTweener<float> t = new ValueTweener<float>(() => startValue, setter, endValue, duration, ValueOps.Float, false);
            // A setter that is a method of an engine object stops with that object.
            t.watched = setter != null ? setter.Target as UnityEngine.Object : null;
            Register(t);
            return t;
        }

        /// <summary>Kills the tweens whose target or id is targetOrId; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in Matching(targetOrId))
            {
                t.Kill(complete);
                count++;
            }
            return count;
        }

        public static int KillAll(bool complete = false)
        {
            int count = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                if (t.active && t.sequenceParent == null)
                {
                    t.Kill(complete);
                    count++;
                }
            }
            _tweens.RemoveAll(t => !t.active);
            return count;
        }

        /// <summary>Plays backwards the tweens whose target or id is targetOrId; returns how many.</summary>
        public static int PlayBackwards(object targetOrId)
        {
            int count = 0;
            foreach (Tween t in Matching(targetOrId))
            {
                if (t.PlayBackwardsInternal())
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>Restarts the tweens that have both this target and this id; returns how many.</summary>
        public static int Restart(object target, object id, bool includeDelay = true, float changeDelayTo = -1f)
        {
            int count = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                if (t.active && t.sequenceParent == null && ReferenceEquals(t.target, target) && Equals(t.id, id))
                {
                    t.RestartInternal(includeDelay, changeDelayTo);
                    count++;
                }
            }
            return count;
        }

        internal static int Play(object targetOrId)
        {
            int count = 0;
            foreach (Tween t in Matching(targetOrId))
            {
                if (t.PlayInternal())
                {
                    count++;
                }
            }
            return count;
        }

        internal static List<Tween> TweensByTarget(object target)
        {
            List<Tween> result = new List<Tween>();
            foreach (Tween t in _tweens)
            {
                if (t.active && t.sequenceParent == null && ReferenceEquals(t.target, target))
                {
                    result.Add(t);
                }
            }
            return result;
        }

        private static List<Tween> Matching(object targetOrId)
        {
            List<Tween> result = new List<Tween>();
            if (targetOrId == null)
            {
                return result;
            }
            foreach (Tween t in _tweens)
            {
                if (t.active && t.sequenceParent == null
                    && (ReferenceEquals(t.target, targetOrId) || (t.id != null && t.id.Equals(targetOrId))))
                {
                    result.Add(t);
                }
            }
            return result;
        }

        internal static void Register(Tween t)
        {
            _tweens.Add(t);
            if (_runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<DOTweenRunner>();
            }
        }

        // A tween put into a sequence is no longer top-level.
        internal static void Unregister(Tween t)
        {
            _tweens.Remove(t);
        }

        // One frame: advances every playing top-level tween. Tweens made meanwhile start next frame.
        internal static void Advance(float deltaTime)
        {
            Tween[] snapshot = _tweens.ToArray();
            for (int i = 0; i < snapshot.Length; i++)
            {
                Tween t = snapshot[i];
                if (t.active && t.sequenceParent == null)
                {
                    t.Update(deltaTime);
                }
            }
            _tweens.RemoveAll(t => !t.active || t.sequenceParent != null);
        }

        // The runner goes only when the whole world is reset: its tweens go with it, and the options too.
        internal static void RunnerDestroyed(DOTweenRunner runner)
        {
            if (!ReferenceEquals(_runner, runner))
            {
                return;
            }
            _runner = null;
            foreach (Tween t in _tweens.ToArray())
            {
                t.Kill(false);
            }
            _tweens.Clear();
            _initialized = false;
            safeMode = true;
            logBehaviour = LogBehaviour.Default;
        }

        internal static void Warn(string message)
        {
            if (logBehaviour != LogBehaviour.ErrorsOnly)
            {
                Debug.LogWarning("DOTween: " + message);
            }
        }

        internal static void Error(string message)
        {
            Debug.LogError("DOTween: " + message);
        }
    }

    // The hidden object's component: advances the tweens on each engine frame.
    internal sealed class DOTweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Advance(Time.deltaTime);
        }

        private void OnDestroy()
        {
            DOTween.RunnerDestroyed(this);
        }
    }
}
