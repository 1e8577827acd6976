// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): gives the one ObjectTracker.
namespace Vuforia
{
    public class TrackerManager
    {
        private static TrackerManager s_instance;

        private readonly ObjectTracker _objectTracker = new ObjectTracker();

        public static TrackerManager Instance
        {
            get { return s_instance ?? (s_instance = new TrackerManager()); }
        }

        /// <summary>
        /// The ObjectTracker; null for any other tracker type.
        /// </summary>
        public T GetTracker<T>() where T : Tracker
        {
            return _objectTracker as T;
        }

        internal static void ResetInstance()
        {
            s_instance = null;
        }
    }
}
