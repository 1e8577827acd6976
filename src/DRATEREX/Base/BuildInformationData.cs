/*
 * Serializable record of build metadata, stored as public text fields for Unity serialization and
 * inspection.
 */
using System;
using UnityEngine;


namespace DRATEREX.Base
{
    [System.Serializable]
    public class BuildInformationData
    {
        public string commitID;
        /// <summary>
        /// String and string name the same type, so the mix changes nothing.
        /// </summary>
        public String platform;
        public String planName;
        public String bundleIdentifier;
        public String bundleVersion;
        public string bundleVersionCode;
        public string unityVerison;

        public BuildInformationData ()
        {
        }
    }
}
