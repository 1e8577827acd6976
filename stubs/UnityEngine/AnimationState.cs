// Part of the engine stand-in (Unity is not rebuilt): the play state of one clip in an Animation.
using System;

namespace UnityEngine
{
    // Serializable so that Instantiate gives a copy its own states.
    [Serializable]
    public sealed class AnimationState
    {
        private string _name;
        private AnimationClip _clip;
        internal bool _finishedRaised;

        private AnimationState()
        {
        }

        internal AnimationState(string name, AnimationClip clip)
        {
            _name = name;
            _clip = clip;
            speed = 1f;
        }

        public string name
        {
            get { return _name; }
        }

        public AnimationClip clip
        {
            get { return _clip; }
            internal set { _clip = value; }
        }

        public float length
        {
            get { return _clip == null ? 0f : _clip.length; }
        }

        public float time { get; set; }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public float speed { get; set; }

        public bool enabled { get; set; }

        public WrapMode wrapMode { get; set; }

        public int layer { get; set; }
    }
}
