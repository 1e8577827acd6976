// Part of the engine stand-in (Unity is not rebuilt): a particle system that keeps its play state only
// (no particles). Play/Stop/Pause reach the child systems too unless told otherwise.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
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

        public bool isPaused
        {
            get { return _paused; }
        }

        public bool isStopped
        {
            get { return !_playing; }
        }

        public bool isEmitting
        {
            get { return isPlaying; }
        }

        public int particleCount
        {
            get { return 0; }
        }

        public float time { get; set; }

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
                ps.time = 0f;
            }
        }

        public void Pause()
        {
            Pause(true);
        }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                if (ps._playing)
                    ps._paused = true;
            }
        }

        public void Clear()
        {
            Clear(true);
        }

        public void Clear(bool withChildren)
        {
        }

        public void Emit(int count)
        {
        }

        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
                ps.time = restart ? t : ps.time + t;
        }

        public bool IsAlive()
        {
            return IsAlive(true);
        }

        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                if (ps._playing)
                    return true;
            }
            return false;
        }

        private ParticleSystem[] Targets(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }
    }
}
