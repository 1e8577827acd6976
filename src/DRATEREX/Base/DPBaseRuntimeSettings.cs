/*
 * Unity component that holds only a private runtime core-data reference.
 */
using System;
using UnityEngine;

namespace DRATEREX.Base
{
    [System.Serializable]
    public class DPBaseRuntimeSettings : MonoBehaviour
    {
        private DPBaseRuntimeCoreData runtimeCoreData;

        public DPBaseRuntimeSettings()
        {
        }
    }
}
