// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): a data set of image targets; loading any
// named data set succeeds (its targets are the ImageTargetBehaviours that the scene holds).
namespace Vuforia
{
    public class DataSet
    {
        public string Name { get; private set; }

        internal bool IsLoaded { get; private set; }

        public bool Load(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            Name = name;
            IsLoaded = true;
            return true;
        }
    }
}
