// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): what the host (example or test) does in place
// of a real camera: show or hide a card, raise an init error, reset Vuforia's state between runs.
using System;
using System.Collections.Generic;

namespace Vuforia
{
    public static class VuforiaHost
    {
        private static readonly HashSet<string> s_shownTargets = new HashSet<string>(StringComparer.Ordinal);

        /// <summary>
        /// The card with this trackable name is in front of the camera from now on; its targets turn TRACKED in their
        /// next frame while IsTracking.
        /// </summary>
        public static void ShowTarget(string trackableName)
        {
            s_shownTargets.Add(trackableName);
        }

        /// <summary>
        /// The card leaves the camera; its tracked targets turn NO_POSE in their next frame.
        /// </summary>
        public static void HideTarget(string trackableName)
        {
            s_shownTargets.Remove(trackableName);
        }

        public static bool IsShown(string trackableName)
        {
            return trackableName != null && s_shownTargets.Contains(trackableName);
        }

        /// <summary>
        /// Vuforia sees cards only while it is initialised and running (an enabled VuforiaBehaviour), the camera is
        /// started, and the ObjectTracker is started with an active data set.
        /// </summary>
        public static bool IsTracking
        {
            get
            {
                var tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
                return VuforiaRuntime.Instance.HasInitialized
                    && VuforiaARController.Instance.IsRunning
                    && CameraDevice.Instance.IsStarted
                    && tracker.IsActive
                    && tracker.HasActiveDataSet;
            }
        }

        public static bool CameraStarted
        {
            get { return CameraDevice.Instance.IsStarted; }
        }

        /// <summary>
        /// Calls the registered init-error callbacks at once.
        /// </summary>
        public static void TriggerInitError(VuforiaUnity.InitError error)
        {
            VuforiaRuntime.Instance.RaiseInitError(error);
        }

        /// <summary>
        /// Forgets every card, callback and state (uninitialised, camera and tracker stopped).
        /// </summary>
        public static void Reset()
        {
            s_shownTargets.Clear();
            VuforiaRuntime.ResetInstance();
            VuforiaARController.ResetInstance();
            CameraDevice.ResetInstance();
            TrackerManager.ResetInstance();
            VuforiaRenderer.ResetInstance();
        }
    }
}
