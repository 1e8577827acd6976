// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): a target that belongs to a data set.
namespace Vuforia
{
    public abstract class DataSetTrackableBehaviour : TrackableBehaviour
    {
    }
}
