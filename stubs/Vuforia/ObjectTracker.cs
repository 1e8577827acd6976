// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): the image tracker with its data sets. A data
// set is activated only while the tracker is stopped, as in Vuforia.
using System.Collections.Generic;

namespace Vuforia
{
    public class ObjectTracker : Tracker
    {
        private readonly List<DataSet> _activeDataSets = new List<DataSet>();

        internal bool HasActiveDataSet
        {
            get { return _activeDataSets.Count > 0; }
        }

        public DataSet CreateDataSet()
        {
            return new DataSet();
        }

        public bool ActivateDataSet(DataSet dataSet)
        {
            if (dataSet == null || !dataSet.IsLoaded || IsActive)
            {
                return false;
            }
            if (!_activeDataSets.Contains(dataSet))
            {
                _activeDataSets.Add(dataSet);
            }
            return true;
        }

        public override bool Start()
        {
            IsActive = true;
            return true;
        }

        public override void Stop()
        {
            IsActive = false;
        }
    }
}
