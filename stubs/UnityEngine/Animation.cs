// Part of the engine stand-in (Unity is not rebuilt): the legacy Animation component. Its clips are
// placeholders (a name and a length; a name it has never seen gets a clip of AnimationClip.DefaultLength);
// playing advances time each frame, and when a clip ends the GameObject's scripts get
// AnimationFinished(clipName) (see AnimationEvents).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        private static readonly List<Animation> s_enabled = new List<Animation>();

        [SerializeField]
        private AnimationClip _clip;
        [SerializeField]
        private List<AnimationClip> _clips = new List<AnimationClip>();
        [SerializeField]
        private bool _playAutomatically = true;
        [SerializeField]
        private WrapMode _wrapMode = WrapMode.Default;
        private List<AnimationState> _states;

        static Animation()
        {
            EngineHost.AfterUpdate += TickAll;
            EngineHost.AfterReset += s_enabled.Clear;
        }

        public AnimationClip clip
        {
            get { return _clip; }
            set
            {
                _clip = value;
                if (value != null)
                    StateFor(value.name, value);
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in States)
                {
                    if (s.enabled)
                        return true;
                }
                return false;
            }
        }

        // The state of the named clip; a name never seen gets a placeholder clip.
        public AnimationState this[string name]
        {
            // Unity gives null here for a name that has no state, whereas this class adds a state
            // for the name and returns it.
            get { return StateFor(name, null); }
        }

        public AnimationClip GetClip(string name)
        {
            // Unity's GetClip returns null for an unknown name, whereas this one returns the
            // placeholder clip that it creates for that name.
            return StateFor(name, null).clip;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
                return;
            AnimationClip named = clip.name == newName ? clip : new AnimationClip(newName, clip.length);
            _clips = new List<AnimationClip>(_clips);
            _clips.Add(named);
            AnimationState s = FindState(newName);
            if (s != null)
                s.clip = named;
            else
                StateFor(newName, named);
        }

        public bool Play()
        {
            return Play(PlayMode.StopSameLayer);
        }

        public bool Play(PlayMode mode)
        {
            string name = DefaultClipName();
            return name != null && Play(name, mode);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        // Stops the other clips and plays this one from where its time stands (Stop rewinds).
        public bool Play(string animation, PlayMode mode)
        {
            if (animation == null)
                return false;
            // An unknown name gets a placeholder clip and plays, so the call returns true, whereas
            // Unity reports that the state cannot be found and returns false.
            AnimationState target = StateFor(animation, null);
            foreach (AnimationState s in States)
            {
                if (s != target && s.enabled && (mode == PlayMode.StopAll || s.layer == target.layer))
                    StopState(s);
            }
            if (!target.enabled)
                target._finishedRaised = false;
            target.enabled = true;
            return true;
        }

        // No blending is seen, so a cross-fade switches at once.
        public void CrossFade(string animation)
        {
            CrossFade(animation, 0.3f, PlayMode.StopSameLayer);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            CrossFade(animation, fadeLength, PlayMode.StopSameLayer);
        }

        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            Play(animation, mode);
        }

        public void Stop()
        {
            foreach (AnimationState s in States)
                StopState(s);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(States).GetEnumerator();
        }

        // ---- state ----

        private List<AnimationState> States
        {
            get
            {
                if (_states == null)
                {
                    _states = new List<AnimationState>();
                    if (_clips != null)
                    {
                        foreach (AnimationClip c in _clips)
                        {
                            if (c != null && FindState(c.name) == null)
                                _states.Add(NewState(c.name, c));
                        }
                    }
                    if (_clip != null && FindState(_clip.name) == null)
                        _states.Add(NewState(_clip.name, _clip));
                }
                return _states;
            }
        }

        private AnimationState NewState(string name, AnimationClip clip)
        {
            AnimationState s = new AnimationState(name, clip);
            s.wrapMode = _wrapMode != WrapMode.Default ? _wrapMode : clip.wrapMode;
            return s;
        }

        private AnimationState FindState(string name)
        {
            if (_states == null)
                return States.Find(s => s.name == name);
            return _states.Find(s => s.name == name);
        }

        private AnimationState StateFor(string name, AnimationClip clip)
        {
            AnimationState s = FindState(name);
            if (s != null)
                return s;
            if (clip == null)
                clip = new AnimationClip(name, AnimationClip.DefaultLength);
            s = NewState(name, clip);
            States.Add(s);
            return s;
        }

        private string DefaultClipName()
        {
            if (_clip != null)
                return _clip.name;
            // No default clip set: the first clip stands in for it.
            return States.Count > 0 ? States[0].name : null;
        }

        private static void StopState(AnimationState s)
        {
            s.enabled = false;
            s.time = 0f;
        }

        // ---- frames ----

        internal override void OnEngineEnable()
        {
            base.OnEngineEnable();
            if (!s_enabled.Contains(this))
                s_enabled.Add(this);
            if (_playAutomatically && _clip != null && !isPlaying)
                Play();
        }

        internal override void OnEngineDisable()
        {
            s_enabled.Remove(this);
            base.OnEngineDisable();
        }

        private static void TickAll()
        {
            float dt = Time.deltaTime;
            foreach (Animation a in s_enabled.ToArray())
            {
                if (!a._destroyed && a.isActiveAndEnabled)
                    a.Tick(dt);
            }
        }

        private void Tick(float dt)
        {
            List<string> finished = null;
            foreach (AnimationState s in States.ToArray())
            {
                if (!s.enabled || s.speed == 0f)
                    continue;
                float length = s.length;
                s.time += dt * s.speed;
                bool atEnd = s.speed > 0f ? s.time >= length : s.time <= 0f;
                if (!atEnd)
                    continue;
                WrapMode mode = s.wrapMode == WrapMode.Default ? WrapMode.Once : s.wrapMode;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
                {
                    // PingPong wraps the same way as Loop here, so the clip restarts from time 0
                    // instead of running backward as it does in Unity; for example, length 1 and
                    // time 1.25 become 0.25.
                    s.time = length > 0f ? Mathf.Repeat(s.time, length) : 0f;
                }
                else if (mode == WrapMode.ClampForever)
                {
                    s.time = s.speed > 0f ? length : 0f;
                    if (s._finishedRaised)
                        continue;
                    s._finishedRaised = true;
                }
                else
                {
                    StopState(s);
                }
                if (finished == null)
                    finished = new List<string>();
                finished.Add(s.name);
            }
            if (finished == null)
                return;
            foreach (string name in finished)
            {
                if (_destroyed)
                    return;
                AnimationEvents.RaiseFinished(gameObject, name);
            }
        }
    }
}
