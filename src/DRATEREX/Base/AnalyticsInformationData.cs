/*
 * Serializable record of analytics switches and per-service keys, kept as public fields so Unity
 * can store and edit them.
 */
using System;
using UnityEngine;

namespace DRATEREX.Base
{
    [System.Serializable]
    public class AnalyticsInformationData
    {
        public bool enabled;
        public bool flurryEnabled;
        public bool localyticsEnabled;
        public bool localyticsPushNotificationsEnabled;

        public string keyFlurry;
        public string keyLocalytics;

        public AnalyticsInformationData()
        {
        }
    }
}
