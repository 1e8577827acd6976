// Part of the engine stand-in (Unity is not rebuilt): an audio source that keeps its play state: it
// plays for its clip's length (divided by |pitch|) unless it loops, and stops when its object or
// component is disabled. No sound is made.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip _clip;
        [SerializeField]
        private float _volume = 1f;
        [SerializeField]
        private float _pitch = 1f;
        [SerializeField]
        private bool _loop;
        [SerializeField]
        private bool _mute;
        [SerializeField]
        private bool _playOnAwake = true;
        [SerializeField]
        private float _spatialBlend;
        [SerializeField]
        private int _priority = 128;
        private bool _playing;
        private bool _paused;
        private float _startTime;
        private float _pausedAt;
        private float _oneShotEnd = -1f;

        public AudioClip clip
        {
            get { return _clip; }
            set { _clip = value; }
        }

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return _pitch; }
            set { _pitch = value; }
        }

        public bool loop
        {
            get { return _loop; }
            set { _loop = value; }
        }

        public bool mute
        {
            get { return _mute; }
            set { _mute = value; }
        }

        public bool playOnAwake
        {
            get { return _playOnAwake; }
            set { _playOnAwake = value; }
        }

        public float spatialBlend
        {
            get { return _spatialBlend; }
            set { _spatialBlend = Mathf.Clamp01(value); }
        }

        public int priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        public bool ignoreListenerPause { get; set; }

        public bool ignoreListenerVolume { get; set; }

        private float Duration
        {
            get
            {
                if (_clip == null)
                    return 0f;
                float p = Mathf.Abs(_pitch);
                return p < 1e-6f ? float.PositiveInfinity : _clip.length / p;
            }
        }

        // Seconds of the clip played so far.
        public float time
        {
            get
            {
                if (!_playing)
                    return 0f;
                float elapsed = (_paused ? _pausedAt : Time.time) - _startTime;
                float played = elapsed * Mathf.Abs(_pitch);
                if (_clip == null)
                    return 0f;
                return _loop && _clip.length > 0f ? Mathf.Repeat(played, _clip.length) : Mathf.Min(played, _clip.length);
            }
            set
            {
                float p = Mathf.Abs(_pitch);
                _startTime = (_paused ? _pausedAt : Time.time) - (p < 1e-6f ? 0f : value / p);
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled)
                {
                    _playing = false;
                    _oneShotEnd = -1f;
                    return false;
                }
                if (_oneShotEnd >= 0f && Time.time < _oneShotEnd)
                    return true;
                if (!_playing || _paused)
                    return false;
                if (!_loop && Time.time - _startTime >= Duration)
                {
                    _playing = false;
                    return false;
                }
                return true;
            }
        }

        public void Play()
        {
            if (_clip == null || !isActiveAndEnabled)
                return;
            _playing = true;
            _paused = false;
            _startTime = Time.time;
        }

        public void Play(ulong delay)
        {
            Play();
        }

        public void PlayDelayed(float delay)
        {
            Play();
            _startTime += delay;
        }

        // Plays the clip over whatever plays; isPlaying is true until it ends.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !isActiveAndEnabled)
                return;
            float p = Mathf.Abs(_pitch);
            float end = Time.time + (p < 1e-6f ? 0f : clip.length / p);
            if (end > _oneShotEnd)
                _oneShotEnd = end;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _oneShotEnd = -1f;
        }

        public void Pause()
        {
            if (_playing && !_paused)
            {
                _paused = true;
                _pausedAt = Time.time;
            }
        }

        public void UnPause()
        {
            if (_paused)
            {
                _paused = false;
                _startTime += Time.time - _pausedAt;
            }
        }

        internal override void OnEngineEnable()
        {
            base.OnEngineEnable();
            if (_playOnAwake && _clip != null)
                Play();
        }

        internal override void OnEngineDisable()
        {
            Stop();
            base.OnEngineDisable();
        }
    }
}
