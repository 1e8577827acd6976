// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): a target in the scene. Once per frame while
// enabled (a disabled target gets no updates, as in Vuforia) it becomes TRACKED when the host shows its card
// (VuforiaHost.ShowTarget) and Vuforia is tracking (see VuforiaHost.IsTracking), NO_POSE otherwise; each change
// calls the registered ITrackableEventHandlers with the old and the new status.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public abstract class TrackableBehaviour : MonoBehaviour
    {
        public enum Status
        {
            DETECTED,
            TRACKED,
            EXTENDED_TRACKED,
            NO_POSE
        }

        [SerializeField]
        protected string mTrackableName = "";

        private Status _status = Status.NO_POSE;
        private readonly List<ITrackableEventHandler> _handlers = new List<ITrackableEventHandler>();

        public string TrackableName
        {
            get { return mTrackableName; }
        }

        /// <summary>
        /// Set by the scene builder: the name of the card in the data set.
        /// </summary>
        public void SetTrackableName(string trackableName)
        {
            mTrackableName = trackableName ?? "";
        }

        public void RegisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler)
        {
            if (trackableEventHandler != null && !_handlers.Contains(trackableEventHandler))
            {
                _handlers.Add(trackableEventHandler);
            }
        }

        public bool UnregisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler)
        {
            return _handlers.Remove(trackableEventHandler);
        }

        /// <summary>
        /// Sets the status at once; when it changes, the registered handlers are called with the old and new one.
        /// </summary>
        public void SetStatus(Status newStatus)
        {
            var previousStatus = _status;
            if (previousStatus == newStatus)
            {
                return;
            }
            _status = newStatus;
            foreach (var handler in _handlers.ToArray())
            {
                handler.OnTrackableStateChanged(previousStatus, newStatus);
            }
        }

        protected virtual void Update()
        {
            bool seen = VuforiaHost.IsTracking && VuforiaHost.IsShown(mTrackableName);
            SetStatus(seen ? Status.TRACKED : Status.NO_POSE);
        }
    }
}
