// Working replacement for DOTween (DG.Tweening): the shortcuts that tween a Transform or a Material, the
// settings chained on a tween (ease, delay, loops, callbacks, sequence building) and its controls.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, ValueOps<T> ops, bool snapping)
        {
            ValueTweener<T> t = new ValueTweener<T>(getter, setter, endValue, duration, ops, snapping);
            t.target = target;
            DOTween.Register(t);
            return t;
        }

        private static Tweener MakeRotation(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            RotationTweener t = local
                ? new RotationTweener(() => target.localRotation, r => target.localRotation = r, endValue, duration, mode)
                : new RotationTweener(() => target.rotation, r => target.rotation = r, endValue, duration, mode);
            t.target = target;
            DOTween.Register(t);
            return t;
        }

        private static Tweener MakeShake(Transform target, Func<DOSetter<Vector3>> bind, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            ShakeTweener t = new ShakeTweener(bind, duration, strength, vibrato, randomness, fadeOut);
            t.target = target;
            DOTween.Register(t);
            return t;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.position, v => target.position = v, endValue, duration, ValueOps.Vec3, snapping);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.position.x, x =>
            {
                Vector3 p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration, ValueOps.Float, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration, ValueOps.Float, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, ValueOps.Vec3, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration, ValueOps.Float, snapping);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return MakeRotation(target, false, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return MakeRotation(target, true, endValue, duration, mode);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, ValueOps.Vec3, false);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale.x, x =>
            {
                Vector3 s = target.localScale;
                s.x = x;
                target.localScale = s;
            }, endValue, duration, ValueOps.Float, false);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                s.y = y;
                target.localScale = s;
            }, endValue, duration, ValueOps.Float, false);
        }

        /// <summary>Shakes localPosition around where it is at the start and ends back there.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return MakeShake(target, () =>
            {
                Vector3 start = target.localPosition;
                return offset => target.localPosition = snapping ? ValueOps.Vec3.Snap(start + offset) : start + offset;
            }, duration, strength, vibrato, randomness, fadeOut);
        }

        /// <summary>Shakes localRotation (strength in degrees) around where it is at the start and ends back there.</summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return MakeShake(target, () =>
            {
                Quaternion start = target.localRotation;
                return offset => target.localRotation = start * Quaternion.Euler(offset);
            }, duration, strength, vibrato, randomness, fadeOut);
        }

        /// <summary>Tweens the material's colour property of that name.</summary>
        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            // A material that lacks the named property still gets a tween in this stub, unlike
            // DOTween, which logs the missing property and returns null without creating a tween.
            return Make(target, () => target.GetColor(property), c => target.SetColor(property, c), endValue, duration, ValueOps.Col, false);
        }

        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        private static bool CanSet(Tween t)
        {
            return t != null && t.active;
        }

        // Settings read when the tween starts: fixed from then on.
        private static bool CanSetBeforeStart(Tween t)
        {
            return CanSet(t) && !t.startupDone;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (CanSet(t))
            {
                t.ease = ease;
                t.easeCurve = null;
            }
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (CanSet(t))
            {
                t.ease = Ease.INTERNAL_Custom;
                t.easeCurve = animCurve;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (CanSetBeforeStart(t) && t.sequenceParent == null)
            {
                t.delay = delay;
            }
            return t;
        }

        /// <summary>loops: how many times it plays (-1: forever).</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (CanSetBeforeStart(t) && t.sequenceParent == null)
            {
                t.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
                t.loopType = loopType;
            }
            return t;
        }

        /// <summary>The end value is added to the value at the start.</summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (CanSetBeforeStart(t))
            {
                t.isRelative = isRelative;
            }
            return t;
        }

        /// <summary>The duration given is a speed in units per second; the duration becomes distance / speed.</summary>
        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            if (CanSetBeforeStart(t))
            {
                t.isSpeedBased = true;
            }
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (CanSet(t))
            {
                t.autoKill = autoKillOnCompletion;
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (CanSet(t))
            {
                t.onStart = action;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (CanSet(t))
            {
                t.onComplete = action;
            }
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (CanSet(t))
            {
                t.onStepComplete = action;
            }
            return t;
        }

        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween
        {
            if (CanSet(t))
            {
                t.onRewind = action;
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && t != null && s.CanAdd(t, "Append"))
            {
                s.Insert(s.duration, t);
            }
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null && t != null && s.CanAdd(t, "Join"))
            {
                s.Insert(s.LastStart, t);
            }
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && callback != null && s.CanAdd(null, "AppendCallback"))
            {
                s.InsertCallback(s.duration, callback);
            }
            return s;
        }
    }

    /// <summary>Controls. Each accepts a null or killed tween and then does nothing.</summary>
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.PlayInternal();
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.Pause();
            }
            return t;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying;
        }

        public static void PlayForward(this Tween t)
        {
            if (t != null)
            {
                t.PlayForwardInternal();
            }
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t != null)
            {
                t.PlayBackwardsInternal();
            }
        }

        /// <summary>Back to the start values, paused; OnRewind if the tween had moved.</summary>
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t != null)
            {
                t.Rewind(includeDelay);
            }
        }

        /// <summary>Sends the tween to 'to' seconds (delay excluded, loops included) without callbacks.</summary>
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t != null)
            {
                t.GotoInternal(to, andPlay);
            }
        }

        /// <summary>Kills the tween; with complete, it first goes to its end and calls OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.Kill(complete);
            }
        }
    }
}
