// Part of the engine stand-in (Unity is not rebuilt): a particle system that keeps its play state only
// (no particles). Play/Stop/Pause reach the child systems too unless told otherwise.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmitting = 1
    }

    public sealed class ParticleSystem : Component
    {
        private bool _playing;
        private bool _paused;

        public bool isPlaying
        {
            get { return _playing && !_paused; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps._playing = true;
                ps._paused = false;
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                ps._playing = false;
                ps._paused = false;
            }
        }

        private ParticleSystem[] Targets(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }
    }
}
