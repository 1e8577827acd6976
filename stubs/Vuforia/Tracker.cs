// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): a tracker that is started and stopped.
namespace Vuforia
{
    public abstract class Tracker
    {
        public bool IsActive { get; protected set; }

        public abstract bool Start();

        public abstract void Stop();
    }
}
