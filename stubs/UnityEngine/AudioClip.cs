// Part of the engine stand-in (Unity is not rebuilt): an audio clip is a placeholder with a name and a
// length (AudioClip.DefaultLength unless set); it holds no samples.
namespace UnityEngine
{
    public enum AudioDataLoadState
    {
        Unloaded = 0,
        Loading = 1,
        Loaded = 2,
        Failed = 3
    }

    public sealed class AudioClip : Object
    {
        // Length of every placeholder clip, in seconds.
        public static float DefaultLength = 1f;

        private float _length = DefaultLength;

        public AudioClip()
        {
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip._length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            clip.frequency = frequency;
            clip.channels = channels;
            return clip;
        }

        public float length
        {
            get { return _length; }
            set { _length = value < 0f ? 0f : value; }
        }

        public int frequency { get; private set; } = 44100;

        public int channels { get; private set; } = 2;

        public int samples
        {
            get { return (int)(_length * frequency); }
        }

        public AudioDataLoadState loadState
        {
            get { return AudioDataLoadState.Loaded; }
        }

        public bool LoadAudioData()
        {
            return true;
        }

        public bool UnloadAudioData()
        {
            return true;
        }
    }
}
