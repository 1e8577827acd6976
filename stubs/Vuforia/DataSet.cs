// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): a data set of image targets; loading any
// named data set succeeds (its targets are the ImageTargetBehaviours that the scene holds).
namespace Vuforia
{
    public class DataSet
    {
        internal bool IsLoaded { get; private set; }

        public bool Load(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            IsLoaded = true;
            return true;
        }
    }
}
