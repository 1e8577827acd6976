// Part of the engine stand-in (Unity is not rebuilt): an animation clip is a placeholder with a name and
// a length (AnimationClip.DefaultLength unless set); it animates nothing.
namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public sealed class AnimationClip : Object
    {
        // Length of every placeholder clip (and Animator state), in seconds.
        public static float DefaultLength = 1f;

        private float _length = DefaultLength;

        public AnimationClip()
        {
        }

        internal AnimationClip(string name, float length)
        {
            this.name = name;
            _length = length;
        }

        public float length
        {
            get { return _length; }
            set { _length = value < 0f ? 0f : value; }
        }

        public WrapMode wrapMode { get; set; }
    }
}
