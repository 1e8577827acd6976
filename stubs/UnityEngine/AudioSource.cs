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
        private bool _playOnAwake = true;
        private bool _playing;
        private bool _paused;
        private float _startTime;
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

        public bool loop
        {
            get { return _loop; }
            set { _loop = value; }
        }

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
                // Example: a 1 s clip at pitch -2 lasts 0.5 s, so a non-looping source started at
                // Time.time 3 reports not playing from 3.5 onward.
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

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _oneShotEnd = -1f;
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
