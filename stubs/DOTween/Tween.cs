// Working replacement for DOTween (DG.Tweening): the tween, its time line (delay, loops, direction,
// callbacks), the eases, and the sequence that plays tweens and callbacks on one time line.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Something that can sit on a sequence's time line: a tween or a callback.</summary>
    public abstract class ABSSequentiable
    {
        // Start time inside the owning sequence.
        internal float sequencedPosition;

        internal ABSSequentiable()
        {
        }
    }

    /// <summary>
    /// A tween's time line: after its delay, the playhead runs from 0 to duration once per loop
    /// (loops -1: forever), forwards or backwards. Callbacks come in this order: OnStart (first play,
    /// after the delay), OnStepComplete (each loop's end), OnComplete (the last loop's end, then the
    /// tween is killed if autoKill), OnRewind (back at the start, by Rewind or by playing backwards).
    /// A killed tween does nothing and calls nothing; a tween whose engine object is destroyed is killed.
    /// </summary>
    public abstract class Tween : ABSSequentiable
    {
        public object id;

        // Settings.
        internal object target;
        internal UnityEngine.Object watched;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.Linear;
        internal AnimationCurve easeCurve;
        internal bool autoKill = true;
        internal bool isRelative;
        internal bool isSpeedBased;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;
        internal TweenCallback onStepComplete;
        internal TweenCallback onRewind;

        // State.
        internal bool active = true;
        internal Sequence sequenceParent;
        internal bool isPlaying = true;
        internal bool isBackwards;
        internal bool isComplete;
        internal bool startupDone;
        internal bool playedOnce;
        internal float elapsedDelay;
        // Playhead without the delay: 0 .. duration * loops.
        internal float position;
        internal int completedLoops;
        // Inside a sequence: the local time the sequence last gave (-1: not reached yet).
        internal float sequenceLocal = -1f;
        // Bumped by every control that moves the playhead, so a callback that restarts, rewinds or kills
        // the tween stops the move that called it.
        private int _version;

        internal Tween()
        {
        }

        // Zero-length tweens cannot loop forever.
        internal int EffectiveLoops
        {
            get { return loops < 0 && duration <= 0f ? 1 : loops; }
        }

        // Length on a sequence's time line.
        internal float SequenceLength
        {
            get { return delay + duration * Math.Max(1, loops); }
        }

        // Reads the start values (at the first play after the delay, or at the first control).
        internal abstract void Startup();

        // Applies the value at pos (0 .. duration) of loop 'cycle'.
        internal abstract void ApplyCycle(float pos, int cycle, bool callbacks, bool backwards);

        // Distance between start and end values, for speed-based tweens.
        internal virtual float Distance()
        {
            return 0f;
        }

        internal bool IsTargetGone()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            if ((object)o != null && o == null)
            {
                return true;
            }
            return (object)watched != null && watched == null;
        }

        private bool Alive(int version)
        {
            return active && _version == version;
        }

        internal bool DoStartup()
        {
            if (IsTargetGone())
            {
                Kill(false);
                return false;
            }
            startupDone = true;
            try
            {
                Startup();
            }
            catch (Exception e)
            {
                if (!DOTween.safeMode)
                {
                    throw;
                }
                DOTween.Warn("a tween could not read its start value and was killed: " + e.Message);
                Kill(false);
                return false;
            }
            if (isSpeedBased && sequenceParent == null)
            {
                // The duration given was a speed (units per second).
                float speed = duration;
                duration = speed > 0f ? Distance() / speed : 0f;
            }
            return true;
        }

        internal void Fire(TweenCallback callback)
        {
            if (callback == null || !active)
            {
                return;
            }
            if (!DOTween.safeMode)
            {
                callback();
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                DOTween.Error("exception in a tween callback: " + e);
            }
        }

        /// <summary>
        /// Moves the playhead to 'to' (clamped to the time line), applying the values of each loop it
        /// passes; fires OnStepComplete/OnComplete when 'callbacks'. Returns false if the tween was
        /// killed or moved by a callback meanwhile.
        /// </summary>
        internal bool MoveTo(float to, bool backwards, bool callbacks)
        {
            if (!active)
            {
                return false;
            }
            if (IsTargetGone())
            {
                Kill(false);
                return false;
            }
            if (!startupDone && !DoStartup())
            {
                return false;
            }
            int version = _version;
            int loopCount = EffectiveLoops;
            float total = loopCount < 0 ? float.PositiveInfinity : duration * loopCount;
            if (to < 0f)
            {
                to = 0f;
            }
            if (to > total)
            {
                to = total;
            }
            if (!backwards)
            {
                if (isComplete)
                {
                    return true;
                }
                while ((loopCount < 0 || completedLoops < loopCount) && (completedLoops + 1) * duration <= to)
                {
                    ApplyCycle(duration, completedLoops, callbacks, false);
                    if (!Alive(version))
                    {
                        return false;
                    }
                    completedLoops++;
                    position = completedLoops * duration;
                    bool last = loopCount >= 0 && completedLoops >= loopCount;
                    if (last)
                    {
                        position = total;
                        isComplete = true;
                        if (sequenceParent == null)
                        {
                            isPlaying = false;
                        }
                    }
                    if (callbacks)
                    {
                        Fire(onStepComplete);
                        if (!Alive(version))
                        {
                            return false;
                        }
                    }
                    if (last)
                    {
                        if (callbacks)
                        {
                            Fire(onComplete);
                            if (!Alive(version))
                            {
                                return false;
                            }
                        }
                        if (autoKill && sequenceParent == null && callbacks)
                        {
                            Kill(false);
                            return false;
                        }
                        return true;
                    }
                    // The next loop begins at its start.
                    ApplyCycle(0f, completedLoops, callbacks, true);
                    if (!Alive(version))
                    {
                        return false;
                    }
                }
                position = to;
                ApplyCycle(to - completedLoops * duration, completedLoops, callbacks, false);
                return Alive(version);
            }

            if (isComplete)
            {
                // Leaving the end: back inside the last loop.
                isComplete = false;
                completedLoops = Math.Max(0, loopCount - 1);
            }
            while (completedLoops > 0 && to < completedLoops * duration)
            {
                ApplyCycle(0f, completedLoops, callbacks, true);
                if (!Alive(version))
                {
                    return false;
                }
                completedLoops--;
                ApplyCycle(duration, completedLoops, callbacks, false);
                if (!Alive(version))
                {
                    return false;
                }
            }
            position = to;
            ApplyCycle(to - completedLoops * duration, completedLoops, callbacks, true);
            return Alive(version);
        }

        // One frame of a top-level tween.
        internal void Update(float deltaTime)
        {
            if (!active || !isPlaying)
            {
                return;
            }
            if (IsTargetGone())
            {
                Kill(false);
                return;
            }
            if (!isBackwards && elapsedDelay < delay)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay)
                {
                    return;
                }
                deltaTime = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            if (!startupDone && !DoStartup())
            {
                return;
            }
            if (!playedOnce)
            {
                playedOnce = true;
                int version = _version;
                Fire(onStart);
                if (!Alive(version) || !isPlaying)
                {
                    return;
                }
            }
            if (isBackwards)
            {
                if (!MoveTo(position - deltaTime, true, true))
                {
                    return;
                }
                if (position <= 0f && isBackwards)
                {
                    isPlaying = false;
                    Fire(onRewind);
                }
            }
            else
            {
                MoveTo(position + deltaTime, false, true);
            }
        }

        // Inside a sequence: goes to local time 'local' of its slot (delay included).
        internal void MoveNested(float local, bool backwards, bool callbacks)
        {
            sequenceLocal = local;
            if (backwards && !startupDone)
            {
                return;
            }
            if (!backwards && local < delay)
            {
                return;
            }
            if (!backwards && !playedOnce)
            {
                if (!startupDone && !DoStartup())
                {
                    return;
                }
                playedOnce = true;
                if (callbacks)
                {
                    Fire(onStart);
                }
            }
            MoveTo(local - delay, backwards, callbacks);
        }

        internal void Kill(bool complete)
        {
            if (!active)
            {
                return;
            }
            if (complete)
            {
                Complete();
                if (!active)
                {
                    return;
                }
            }
            active = false;
            isPlaying = false;
            _version++;
            onStart = null;
            onComplete = null;
            onStepComplete = null;
            onRewind = null;
            OnKilled();
        }

        internal virtual void OnKilled()
        {
        }

        // Goes to the end, firing the end callbacks (a tween that loops forever ends its current loop).
        private void Complete()
        {
            if (!startupDone && !DoStartup())
            {
                return;
            }
            elapsedDelay = delay;
            if (EffectiveLoops >= 0)
            {
                MoveTo(duration * EffectiveLoops, false, true);
                return;
            }
            _version++;
            int version = _version;
            ApplyCycle(duration, completedLoops, true, false);
            if (Alive(version))
            {
                Fire(onStepComplete);
            }
            if (Alive(version))
            {
                Fire(onComplete);
            }
        }

        internal bool PlayInternal()
        {
            if (!active || sequenceParent != null)
            {
                return false;
            }
            bool canMove = isBackwards ? (position > 0f || completedLoops > 0 || isComplete) : !isComplete;
            bool changed = canMove && !isPlaying;
            isPlaying = canMove;
            return changed;
        }

        internal void Pause()
        {
            if (active && sequenceParent == null)
            {
                isPlaying = false;
            }
        }

        internal bool PlayForwardInternal()
        {
            if (!active || sequenceParent != null)
            {
                return false;
            }
            bool turned = isBackwards;
            isBackwards = false;
            bool started = PlayInternal();
            return started || (turned && isPlaying);
        }

        internal bool PlayBackwardsInternal()
        {
            if (!active || sequenceParent != null)
            {
                return false;
            }
            bool turned = !isBackwards;
            isBackwards = true;
            bool started = PlayInternal();
            return started || (turned && isPlaying);
        }

        // Back to the start values and paused; OnRewind only if the tween had moved.
        internal void Rewind(bool includeDelay)
        {
            if (!active || sequenceParent != null)
            {
                return;
            }
            _version++;
            bool moved = position > 0f || completedLoops > 0 || isComplete;
            isPlaying = false;
            isBackwards = false;
            if (includeDelay)
            {
                elapsedDelay = 0f;
            }
            if (!MoveTo(0f, true, false))
            {
                return;
            }
            if (moved)
            {
                Fire(onRewind);
            }
        }

        // Back to the start values (read at the first start, not again) and playing forwards.
        internal void RestartInternal(bool includeDelay, float changeDelayTo)
        {
            if (!active || sequenceParent != null)
            {
                return;
            }
            _version++;
            if (changeDelayTo >= 0f)
            {
                delay = changeDelayTo;
            }
            isBackwards = false;
            if (!MoveTo(0f, true, false))
            {
                return;
            }
            elapsedDelay = includeDelay ? 0f : delay;
            isPlaying = true;
        }

        // Sends the playhead to 'to' seconds (delay skipped) without callbacks; plays on if andPlay.
        internal void GotoInternal(float to, bool andPlay)
        {
            if (!active || sequenceParent != null)
            {
                return;
            }
            _version++;
            if (!startupDone && !DoStartup())
            {
                return;
            }
            elapsedDelay = delay;
            bool backwards = to < position || (isComplete && to < duration * EffectiveLoops);
            if (!MoveTo(to, backwards, false))
            {
                return;
            }
            isPlaying = false;
            if (andPlay)
            {
                PlayInternal();
            }
        }

        // Rewinds the values without changing the play state (after a new start value).
        internal void RewindKeepingState()
        {
            bool playing = isPlaying;
            _version++;
            MoveTo(0f, true, false);
            isPlaying = playing && active;
        }

        internal static float Evaluate(Ease ease, AnimationCurve curve, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutSine:
                    return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.OutQuart:
                {
                    float u = 1f - t;
                    return 1f - u * u * u * u;
                }
                // DOTween scales t by the time of the curve's last key, so a curve whose keys end
                // at 2 is read over 0..2 there; this stub reads any curve over 0..1 only.
                case Ease.INTERNAL_Custom:
                {
                    // The curve's time runs from 0 to 1.
                    return curve != null ? curve.Evaluate(t) : t;
                }
                // Every ease not listed above plays linear in this stub, whereas DOTween gives
                // each ease its own curve, such as InQuad, OutBack or OutBounce.
                default:
                    return t;
            }
        }
    }

    /// <summary>A tween that moves one value (or a rotation, or a shake) from a start to an end.</summary>
    public abstract class Tweener : Tween
    {
        internal bool isFrom;

        internal Tweener()
        {
            ease = Ease.OutQuad;
        }

        /// <summary>
        /// Sets a new start value (and duration if given) and rewinds the tween without pausing it. A
        /// relative tween keeps its change; an absolute one keeps its end value. No effect inside a sequence.
        /// </summary>
        public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1f);

        internal abstract void Apply(float eased, int increments);

        internal override void ApplyCycle(float pos, int cycle, bool callbacks, bool backwards)
        {
            float t = duration > 0f ? pos / duration : 1f;
            if (loopType == LoopType.Yoyo && (cycle & 1) == 1)
            {
                t = 1f - t;
            }
            float eased = Evaluate(ease, easeCurve, t);
            int increments = loopType == LoopType.Incremental ? cycle : 0;
            if (!DOTween.safeMode)
            {
                Apply(eased, increments);
                return;
            }
            try
            {
                Apply(eased, increments);
            }
            catch (Exception e)
            {
                DOTween.Warn("a tween could not set its value and was killed: " + e.Message);
                Kill(false);
            }
        }

        // Makes this a "from" tween: it goes from the given value to the current one, and jumps to the
        // given value at once.
        internal void MakeFrom()
        {
            if (startupDone)
            {
                return;
            }
            isFrom = true;
            if (DoStartup())
            {
                ApplyCycle(0f, 0, false, true);
            }
        }

        internal bool CanChangeStart()
        {
            return active && sequenceParent == null;
        }

        internal void AfterStartChanged(float newDuration)
        {
            startupDone = true;
            if (newDuration > 0f)
            {
                duration = newDuration;
            }
            RewindKeepingState();
        }
    }

    // Arithmetic for the value types that tweens move.
    internal sealed class ValueOps<T>
    {
        internal Func<T, T, T> Add;
        internal Func<T, T, T> Sub;
        internal Func<T, float, T> Scale;
        internal Func<T, T, float> Distance;
        internal Func<T, T> Snap;
    }

    internal static class ValueOps
    {
        internal static readonly ValueOps<float> Float = new ValueOps<float>
        {
            Add = (a, b) => a + b,
            Sub = (a, b) => a - b,
            Scale = (a, s) => a * s,
            Distance = (a, b) => Math.Abs(b - a),
            Snap = a => (float)Math.Round(a)
        };

        internal static readonly ValueOps<Vector3> Vec3 = new ValueOps<Vector3>
        {
            Add = (a, b) => a + b,
            Sub = (a, b) => a - b,
            Scale = (a, s) => a * s,
            Distance = (a, b) => (b - a).magnitude,
            Snap = a => new Vector3((float)Math.Round(a.x), (float)Math.Round(a.y), (float)Math.Round(a.z))
        };

        internal static readonly ValueOps<Color> Col = new ValueOps<Color>
        {
            Add = (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a),
            Sub = (a, b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a),
            Scale = (a, s) => new Color(a.r * s, a.g * s, a.b * s, a.a * s),
            Distance = (a, b) => (float)Math.Sqrt((b.r - a.r) * (b.r - a.r) + (b.g - a.g) * (b.g - a.g)
                + (b.b - a.b) * (b.b - a.b) + (b.a - a.a) * (b.a - a.a)),
            Snap = a => a
        };
    }

    // Moves a float, Vector3 or Color read by a getter and written by a setter.
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> _getter;
        private readonly DOSetter<T> _setter;
        private readonly ValueOps<T> _ops;
        private readonly T _given;
        private readonly bool _snapping;
        private T _start;
        private T _end;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, ValueOps<T> ops, bool snapping)
        {
            _getter = getter;
            _setter = setter;
            _given = endValue;
            _ops = ops;
            _snapping = snapping;
            this.duration = duration;
        }

        internal override void Startup()
        {
            T current = _getter();
            T other = isRelative ? _ops.Add(current, _given) : _given;
            _start = isFrom ? other : current;
            _end = isFrom ? current : other;
        }

        internal override float Distance()
        {
            return _ops.Distance(_start, _end);
        }

        internal override void Apply(float eased, int increments)
        {
            T change = _ops.Sub(_end, _start);
            T value = _ops.Add(_start, _ops.Scale(change, eased + increments));
            if (_snapping)
            {
                value = _ops.Snap(value);
            }
            _setter(value);
        }

        public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1f)
        {
            if (!CanChangeStart())
            {
                return this;
            }
            if (!(newStartValue is T))
            {
                DOTween.Warn("ChangeStartValue: " + (newStartValue == null ? "null" : newStartValue.GetType().Name)
                    + " given to a tween of " + typeof(T).Name);
                return this;
            }
            if (!startupDone && !DoStartup())
            {
                return this;
            }
            _start = (T)newStartValue;
            if (!isFrom)
            {
                _end = isRelative ? _ops.Add(_start, _given) : _given;
            }
            AfterStartChanged(newDuration);
            return this;
        }
    }

    // Turns a rotation read by a getter and written by a setter.
    internal sealed class RotationTweener : Tweener
    {
        private readonly DOGetter<Quaternion> _getter;
        private readonly DOSetter<Quaternion> _setter;
        private readonly Vector3 _given;
        private readonly RotateMode _mode;
        private Vector3 _startEuler;
        private Quaternion _startRotation;
        private Vector3 _change;

        internal RotationTweener(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            _getter = getter;
            _setter = setter;
            _given = endValue;
            _mode = mode;
            this.duration = duration;
        }

        internal override void Startup()
        {
            Quaternion current = _getter();
            if (_mode == RotateMode.Fast)
            {
                Vector3 currentEuler = current.eulerAngles;
                Vector3 other = isRelative ? currentEuler + _given : _given;
                SetFastStart(isFrom ? other : currentEuler, isFrom ? currentEuler : other);
            }
            else
            {
                _change = isFrom ? _given * -1f : _given;
                _startRotation = isFrom ? AddAngles(current, _given) : current;
            }
        }

        private void SetFastStart(Vector3 from, Vector3 to)
        {
            _startEuler = from;
            Vector3 change = to - from;
            if (!isRelative)
            {
                change = new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
            }
            _change = change;
        }

        private static float Shortest(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }
            return angle;
        }

        private Quaternion AddAngles(Quaternion rotation, Vector3 angles)
        {
            return _mode == RotateMode.WorldAxisAdd
                ? Quaternion.Euler(angles) * rotation
                : rotation * Quaternion.Euler(angles);
        }

        internal override float Distance()
        {
            return _change.magnitude;
        }

        internal override void Apply(float eased, int increments)
        {
            float k = eased + increments;
            if (_mode == RotateMode.Fast)
            {
                _setter(Quaternion.Euler(_startEuler + _change * k));
            }
            else
            {
                _setter(AddAngles(_startRotation, _change * k));
            }
        }

        public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1f)
        {
            if (!CanChangeStart())
            {
                return this;
            }
            Quaternion start;
            if (newStartValue is Vector3)
            {
                start = Quaternion.Euler((Vector3)newStartValue);
            }
            else if (newStartValue is Quaternion)
            {
                start = (Quaternion)newStartValue;
            }
            else
            {
                DOTween.Warn("ChangeStartValue: a rotation tween takes euler angles (Vector3) or a Quaternion");
                return this;
            }
            if (!startupDone && !DoStartup())
            {
                return this;
            }
            if (_mode == RotateMode.Fast)
            {
                Vector3 startEuler = newStartValue is Vector3 ? (Vector3)newStartValue : start.eulerAngles;
                SetFastStart(startEuler, isRelative ? startEuler + _given : _given);
            }
            else
            {
                _startRotation = start;
            }
            AfterStartChanged(newDuration);
            return this;
        }
    }

    // Shakes around the start state: random offsets at even times (vibrato per second), each turned
    // from the opposite of the previous one by at most 'randomness' degrees, shrinking if fadeOut, and
    // back to no offset at the end.
    internal sealed class ShakeTweener : Tweener
    {
        // Reads the start state and gives back the setter that applies an offset to it.
        private readonly Func<DOSetter<Vector3>> _bind;
        private readonly float _strength;
        private readonly int _vibrato;
        private readonly float _randomness;
        private readonly bool _fadeOut;
        private DOSetter<Vector3> _applyOffset;
        private Vector3[] _points;

        internal ShakeTweener(Func<DOSetter<Vector3>> bind, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            _bind = bind;
            _strength = strength;
            _vibrato = vibrato;
            _randomness = randomness;
            _fadeOut = fadeOut;
            this.duration = duration;
            ease = Ease.Linear;
        }

        internal override void Startup()
        {
            _applyOffset = _bind();
            int shakes = Math.Max(2, (int)Math.Round(_vibrato * duration));
            _points = new Vector3[shakes + 1];
            Vector3 direction = RandomDirection();
            for (int i = 1; i < shakes; i++)
            {
                if (i > 1)
                {
                    // Roughly the opposite way, turned more the larger the randomness (degrees, 90 and more:
                    // any way).
                    float turn = Math.Min(1f, Math.Abs(_randomness) / 90f);
                    Vector3 next = RandomDirection() * turn - direction;
                    direction = next.magnitude > 0.001f ? next * (1f / next.magnitude) : direction * -1f;
                }
                float fade = _fadeOut ? 1f - (float)i / shakes : 1f;
                _points[i] = direction * (_strength * fade);
            }
        }

        private static Vector3 RandomDirection()
        {
            for (int attempt = 0; attempt < 16; attempt++)
            {
                Vector3 v = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
                float m = v.magnitude;
                if (m > 0.01f && m <= 1f)
                {
                    return v * (1f / m);
                }
            }
            return Vector3.up;
        }

        internal override void Apply(float eased, int increments)
        {
            float f = Math.Max(0f, Math.Min(1f, eased)) * (_points.Length - 1);
            int i = Math.Min((int)f, _points.Length - 2);
            Vector3 a = _points[i];
            Vector3 b = _points[i + 1];
            _applyOffset(a + (b - a) * (f - i));
        }

        public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1f)
        {
            DOTween.Warn("ChangeStartValue has no effect on a shake");
            return this;
        }
    }

    // A callback on a sequence's time line.
    internal sealed class SequenceCallback : ABSSequentiable
    {
        internal TweenCallback callback;
        internal bool fired;
    }

    /// <summary>
    /// Plays tweens and callbacks on one time line: Append puts a tween after everything, Join puts it
    /// beside the last appended or joined one, AppendCallback calls back at the current end. Its own
    /// settings (loops, ease, callbacks) apply to the whole. Items can be added until it starts playing;
    /// a tween refused then plays on its own.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<ABSSequentiable> _items = new List<ABSSequentiable>();
        private float _lastStart;
        // Time on the line last set.
        private float _time;

        internal Sequence()
        {
        }

        internal bool CanAdd(Tween t, string what)
        {
            if (!active)
            {
                DOTween.Warn(what + " on a killed sequence is ignored");
                return false;
            }
            if (startupDone)
            {
                DOTween.Warn(what + " on a sequence that has started is ignored");
                return false;
            }
            if (t == null)
            {
                return true;
            }
            if (!t.active || t.sequenceParent != null || t.startupDone || ReferenceEquals(t, this))
            {
                DOTween.Warn(what + ": the tween is killed, started or in a sequence already; ignored");
                return false;
            }
            return true;
        }

        internal void Insert(float at, Tween t)
        {
            t.sequenceParent = this;
            t.isPlaying = false;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            DOTween.Unregister(t);
            t.sequencedPosition = at;
            _lastStart = at;
            AddItem(t);
            duration = Math.Max(duration, at + t.SequenceLength);
        }

        internal void InsertCallback(float at, TweenCallback callback)
        {
            SequenceCallback c = new SequenceCallback();
            c.callback = callback;
            c.sequencedPosition = at;
            AddItem(c);
        }

        internal float LastStart
        {
            get { return _lastStart; }
        }

        // Kept in start order; equal starts keep the order they were added in.
        private void AddItem(ABSSequentiable item)
        {
            int i = _items.Count;
            while (i > 0 && _items[i - 1].sequencedPosition > item.sequencedPosition)
            {
                i--;
            }
            _items.Insert(i, item);
        }

        internal override void Startup()
        {
        }

        internal override void ApplyCycle(float pos, int cycle, bool callbacks, bool backwards)
        {
            float t = duration > 0f ? pos / duration : 1f;
            if (loopType == LoopType.Yoyo && (cycle & 1) == 1)
            {
                t = 1f - t;
            }
            float time = Evaluate(ease, easeCurve, t) * duration;
            bool forward = time > _time || (time == _time && !backwards);
            _time = time;
            if (forward)
            {
                MoveItemsForward(time, callbacks);
            }
            else
            {
                MoveItemsBackward(time, callbacks);
            }
        }

        private void MoveItemsForward(float time, bool callbacks)
        {
            for (int i = 0; i < _items.Count && active; i++)
            {
                SequenceCallback c = _items[i] as SequenceCallback;
                if (c != null)
                {
                    if (!c.fired && c.sequencedPosition <= time)
                    {
                        if (callbacks)
                        {
                            c.fired = true;
                            Fire(c.callback);
                        }
                        else if (c.sequencedPosition < time)
                        {
                            c.fired = true;
                        }
                    }
                    continue;
                }
                Tween tween = (Tween)_items[i];
                if (!tween.active)
                {
                    continue;
                }
                float length = tween.SequenceLength;
                float local = time - tween.sequencedPosition;
                if (local < 0f || (local == 0f && length > 0f))
                {
                    continue;
                }
                if (local > length)
                {
                    local = length;
                }
                if (tween.sequenceLocal == local && (length > 0f || tween.isComplete))
                {
                    continue;
                }
                tween.MoveNested(local, false, callbacks);
            }
        }

        private void MoveItemsBackward(float time, bool callbacks)
        {
            for (int i = _items.Count - 1; i >= 0 && active; i--)
            {
                SequenceCallback c = _items[i] as SequenceCallback;
                if (c != null)
                {
                    if (c.sequencedPosition > time || time <= 0f)
                    {
                        c.fired = false;
                    }
                    continue;
                }
                Tween tween = (Tween)_items[i];
                if (!tween.active || !tween.startupDone)
                {
                    continue;
                }
                float length = tween.SequenceLength;
                float local = time - tween.sequencedPosition;
                if (local <= 0f)
                {
                    if (tween.position > 0f || tween.completedLoops > 0 || tween.isComplete || tween.sequenceLocal > 0f)
                    {
                        tween.MoveNested(0f, true, callbacks);
                    }
                    continue;
                }
                if (local > length)
                {
                    local = length;
                }
                if (tween.sequenceLocal == local)
                {
                    continue;
                }
                tween.MoveNested(local, true, callbacks);
            }
        }

        internal override void OnKilled()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                Tween tween = _items[i] as Tween;
                if (tween != null)
                {
                    tween.Kill(false);
                }
            }
        }
    }
}
