// Part of the engine stand-in (Unity is not rebuilt): a video player that shows nothing. Play starts a
// placeholder video of VideoPlayer.PlaceholderLength seconds: `started` is raised at the first frame
// update after Play, `loopPointReached` when it reaches its end (then it stops, or starts over when
// looping).
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public enum VideoRenderMode
    {
        CameraFarPlane = 0,
        CameraNearPlane = 1,
        RenderTexture = 2,
        MaterialOverride = 3,
        APIOnly = 4
    }

    public enum VideoAudioOutputMode
    {
        None = 0,
        AudioSource = 1,
        Direct = 2,
        APIOnly = 3
    }

    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        // Length of the placeholder video, in seconds.
        public static float PlaceholderLength = 1f;

        private static readonly List<VideoPlayer> s_enabled = new List<VideoPlayer>();

        [SerializeField]
        private string _url = "";
        [SerializeField]
        private VideoSource _source = VideoSource.VideoClip;
        [SerializeField]
        private bool _playOnAwake = true;
        [SerializeField]
        private bool _isLooping;
        [SerializeField]
        private float _playbackSpeed = 1f;
        [SerializeField]
        private float _targetCameraAlpha = 1f;
        [SerializeField]
        private Camera _targetCamera;
        [SerializeField]
        private RenderTexture _targetTexture;
        [SerializeField]
        private VideoRenderMode _renderMode = VideoRenderMode.CameraFarPlane;
        [SerializeField]
        private VideoAudioOutputMode _audioOutputMode = VideoAudioOutputMode.AudioSource;
        [SerializeField]
        private List<AudioSource> _audioTargets = new List<AudioSource>();
        private bool _playing;
        private bool _paused;
        private bool _startPending;
        private double _time;

        public event EventHandler started;
        public event EventHandler loopPointReached;
        public event EventHandler prepareCompleted;

        static VideoPlayer()
        {
            EngineHost.AfterUpdate += TickAll;
            EngineHost.AfterReset += s_enabled.Clear;
        }

        public string url
        {
            get { return _url; }
            set { _url = value ?? ""; }
        }

        public VideoSource source
        {
            get { return _source; }
            set { _source = value; }
        }

        public bool playOnAwake
        {
            get { return _playOnAwake; }
            set { _playOnAwake = value; }
        }

        public bool isLooping
        {
            get { return _isLooping; }
            set { _isLooping = value; }
        }

        public float playbackSpeed
        {
            get { return _playbackSpeed; }
            set { _playbackSpeed = value; }
        }

        public float targetCameraAlpha
        {
            get { return _targetCameraAlpha; }
            set { _targetCameraAlpha = Mathf.Clamp01(value); }
        }

        public Camera targetCamera
        {
            get { return _targetCamera; }
            set { _targetCamera = value; }
        }

        public RenderTexture targetTexture
        {
            get { return _targetTexture; }
            set { _targetTexture = value; }
        }

        public VideoRenderMode renderMode
        {
            get { return _renderMode; }
            set { _renderMode = value; }
        }

        public VideoAudioOutputMode audioOutputMode
        {
            get { return _audioOutputMode; }
            set { _audioOutputMode = value; }
        }

        public bool isPlaying
        {
            get { return _playing && !_paused; }
        }

        public bool isPaused
        {
            get { return _paused; }
        }

        public bool isPrepared
        {
            get { return true; }
        }

        public double time
        {
            get { return _time; }
            set { _time = value < 0 ? 0 : value; }
        }

        public double length
        {
            get { return PlaceholderLength; }
        }

        public ulong frameCount
        {
            get { return (ulong)(PlaceholderLength * 30f); }
        }

        public float frameRate
        {
            get { return 30f; }
        }

        public long frame
        {
            get { return (long)(_time * 30.0); }
        }

        public ushort audioTrackCount
        {
            get { return 1; }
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

        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
        }

        public void Prepare()
        {
            if (prepareCompleted != null)
                prepareCompleted(this);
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

        public void Pause()
        {
            if (_playing)
                _paused = true;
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
