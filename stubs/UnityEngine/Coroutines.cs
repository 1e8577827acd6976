// Part of the engine stand-in (Unity is not rebuilt): coroutines and the yield instructions they wait on.
// The frame loop in EngineHost resumes them; a coroutine runs at once up to its first yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float _waitUntil = -1f;

        /// <summary>
        /// Unity's WaitForSecondsRealtime takes its time in a constructor; this stub has none, so
        /// waitTime starts at 0 and has to be set through this property.
        /// </summary>
        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (_waitUntil < 0f)
                    _waitUntil = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup + 1e-5f < _waitUntil;
                if (!wait)
                    _waitUntil = -1f;
                return wait;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        /// <summary>
        /// Unlike Unity's WaitUntil, which is built with its predicate, this stub has no
        /// constructor, so _predicate stays null and reading keepWaiting throws
        /// NullReferenceException.
        /// </summary>
        private readonly Func<bool> _predicate;

        public override bool keepWaiting
        {
            get { return !_predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        /// <summary>
        /// As with WaitUntil here, no constructor sets _predicate, unlike Unity's
        /// WaitWhile(Func&lt;bool&gt;), so keepWaiting throws NullReferenceException.
        /// </summary>
        private readonly Func<bool> _predicate;

        public override bool keepWaiting
        {
            get { return _predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool _isDone;
        /// <summary>
        /// No completed event exposes this field, so it stays null and Complete notifies no one,
        /// unlike Unity's AsyncOperation, whose public completed event is raised when the operation
        /// finishes.
        /// </summary>
        private Action<AsyncOperation> _completed;

        public bool isDone
        {
            get { return _isDone; }
        }

        internal static AsyncOperation Done()
        {
            AsyncOperation op = new AsyncOperation();
            op._isDone = true;
            return op;
        }

        internal void Complete()
        {
            if (_isDone)
                return;
            _isDone = true;
            if (_completed != null)
                _completed(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind
        {
            Frame,
            Seconds,
            EndOfFrame,
            FixedUpdate,
            OtherCoroutine,
            Async
        }

        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _routine;
        internal readonly string _methodName;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _finished;
        internal WaitKind _waitKind;
        private int _readyFrame;
        private double _resumeTime;
        private Coroutine _waitCoroutine;
        private AsyncOperation _waitAsync;
        private bool _running;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            _owner = owner;
            _routine = routine;
            _methodName = methodName;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            _finished = true;
            _stack.Clear();
        }

        internal bool IsReady(EngineHost.CoroutinePhase phase)
        {
            if (_finished || _running)
                return false;
            switch (_waitKind)
            {
                case WaitKind.Frame:
                    return phase == EngineHost.CoroutinePhase.Update && Time.frameCount >= _readyFrame;
                case WaitKind.Seconds:
                    return phase == EngineHost.CoroutinePhase.Update && Time.frameCount >= _readyFrame
                        && Time.s_time + 1e-5 >= _resumeTime;
                case WaitKind.EndOfFrame:
                    return phase == EngineHost.CoroutinePhase.EndOfFrame;
                case WaitKind.FixedUpdate:
                    // Needing the next frame means a coroutine waiting here resumes at most once
                    // per frame, even when the frame runs several fixed steps, while Unity resumes
                    // it after each fixed step.
                    return phase == EngineHost.CoroutinePhase.FixedUpdate && Time.frameCount >= _readyFrame;
                case WaitKind.OtherCoroutine:
                    return phase == EngineHost.CoroutinePhase.Update && (_waitCoroutine == null || _waitCoroutine._finished);
                case WaitKind.Async:
                    return phase == EngineHost.CoroutinePhase.Update && (_waitAsync == null || _waitAsync.isDone);
            }
            return false;
        }

        // Runs the coroutine up to its next yield (nested enumerators run inside it).
        internal void Step()
        {
            if (_running)
                return;
            _running = true;
            try
            {
                StepInner();
            }
            finally
            {
                _running = false;
            }
        }

        private void StepInner()
        {
            while (!_finished)
            {
                if (_stack.Count == 0)
                {
                    _finished = true;
                    return;
                }
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (_finished)
                    return;
                if (!moved)
                {
                    _stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y == null)
                {
                    Wait(WaitKind.Frame);
                    return;
                }
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null)
                {
                    Wait(WaitKind.Seconds);
                    _resumeTime = Time.s_time + ws.m_Seconds;
                    return;
                }
                if (y is WaitForEndOfFrame)
                {
                    Wait(WaitKind.EndOfFrame);
                    return;
                }
                if (y is WaitForFixedUpdate)
                {
                    Wait(WaitKind.FixedUpdate);
                    return;
                }
                Coroutine other = y as Coroutine;
                if (other != null)
                {
                    if (other._finished)
                        continue;
                    Wait(WaitKind.OtherCoroutine);
                    _waitCoroutine = other;
                    return;
                }
                AsyncOperation op = y as AsyncOperation;
                if (op != null)
                {
                    if (op.isDone)
                        continue;
                    Wait(WaitKind.Async);
                    _waitAsync = op;
                    return;
                }
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    _stack.Push(nested);
                    continue;
                }
                Wait(WaitKind.Frame);
                return;
            }
        }

        private void Wait(WaitKind kind)
        {
            _waitKind = kind;
            _readyFrame = Time.frameCount + 1;
            _waitCoroutine = null;
            _waitAsync = null;
        }
    }
}
