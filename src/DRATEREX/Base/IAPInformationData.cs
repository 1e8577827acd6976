/*
 * In-app purchase module descriptor, adding only its fixed key to the shared base fields.
 */
using System;
using UnityEngine;

namespace DRATEREX.Base
{
    [System.Serializable]
    public class IAPInformationData : ModuleInformationData
    {
        public IAPInformationData()
        {
        }

        /// <summary>
        /// Constant that distinguishes this module from its siblings.
        /// </summary>
        public override string ModuleKey
        {
            get
            {
                return "DPIAP";
            }
        }
    }
}
