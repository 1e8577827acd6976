// Part of the engine stand-in (Unity is not rebuilt): a video player that shows nothing. Play starts a
// placeholder video of VideoPlayer.PlaceholderLength seconds: `started` is raised at the first frame
// update after Play, `loopPointReached` when it reaches its end (then it stops, or starts over when
// looping).
using System.Collections.Generic;

namespace UnityEngine.Video
{
    /// <summary>
    /// Stands in for Unity's VideoPlayer without decoding anything: a static list of enabled
    /// players is ticked after each frame update, and a started player only advances a clock
    /// against PlaceholderLength, scaled by the playback speed.
    /// </summary>
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        // Length of the placeholder video, in seconds.
        public static float PlaceholderLength = 1f;

        private static readonly List<VideoPlayer> s_enabled = new List<VideoPlayer>();

        [SerializeField]
        private string _url = "";
        [SerializeField]
        private bool _playOnAwake = true;
        [SerializeField]
        private bool _isLooping;
        [SerializeField]
        private float _playbackSpeed = 1f;
        [SerializeField]
        private float _targetCameraAlpha = 1f;
        [SerializeField]
        private List<AudioSource> _audioTargets = new List<AudioSource>();
        private bool _playing;
        private bool _paused;
        private bool _startPending;
        private double _time;

        public event EventHandler started;
        public event EventHandler loopPointReached;

        static VideoPlayer()
        {
            EngineHost.AfterUpdate += TickAll;
            EngineHost.AfterReset += s_enabled.Clear;
        }

        public float targetCameraAlpha
        {
            get { return _targetCameraAlpha; }
            set { _targetCameraAlpha = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get { return _playing && !_paused; }
        }

        public AudioSource GetTargetAudioSource(ushort trackIndex)
        {
            return trackIndex < _audioTargets.Count ? _audioTargets[trackIndex] : null;
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
            List<AudioSource> next = new List<AudioSource>(_audioTargets);
            while (next.Count <= trackIndex)
                next.Add(null);
            next[trackIndex] = source;
            _audioTargets = next;
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
                return;
            if (_paused)
            {
                _paused = false;
                return;
            }
            if (_playing)
                return;
            _playing = true;
            _startPending = true;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _startPending = false;
            _time = 0;
        }

        internal override void OnEngineEnable()
        {
            base.OnEngineEnable();
            if (!s_enabled.Contains(this))
                s_enabled.Add(this);
            if (_playOnAwake && !string.IsNullOrEmpty(_url))
                Play();
        }

        internal override void OnEngineDisable()
        {
            s_enabled.Remove(this);
            Stop();
            base.OnEngineDisable();
        }

        private static void TickAll()
        {
            foreach (VideoPlayer v in s_enabled.ToArray())
            {
                if (!v._destroyed && v.isActiveAndEnabled)
                    v.Tick(Time.deltaTime);
            }
        }

        private void Tick(float dt)
        {
            if (!_playing || _paused)
                return;
            // Unlike Unity, which raises started once prepared playback begins, the stub raises it
            // on the first tick after Play, and that tick does not advance the time.
            if (_startPending)
            {
                _startPending = false;
                if (started != null)
                    started(this);
                return;
            }
            _time += dt * _playbackSpeed;
            if (_time < PlaceholderLength)
                return;
            if (_isLooping)
                _time = PlaceholderLength > 0f ? _time % PlaceholderLength : 0;
            else
                Stop();
            if (loopPointReached != null)
                loopPointReached(this);
        }
    }
}
