// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): the listener of a trackable's status.
namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }
}
