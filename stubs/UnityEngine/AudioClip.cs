// Part of the engine stand-in (Unity is not rebuilt): an audio clip is a placeholder with a name and a
// length (AudioClip.DefaultLength unless set); it holds no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Length of every placeholder clip, in seconds.
        public static float DefaultLength = 1f;

        private float _length = DefaultLength;

        public AudioClip()
        {
        }

        public float length
        {
            get { return _length; }
            set { _length = value < 0f ? 0f : value; }
        }
    }
}
