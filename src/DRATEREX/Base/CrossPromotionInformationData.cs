/*
 * Cross-promotion module descriptor: the shared base fields, an integer overlay mode and its fixed
 * module key.
 */
using System;
using UnityEngine;

namespace DRATEREX.Base
{
    [System.Serializable]
    public class CrossPromotionInformationData : ModuleInformationData
    {
        public int OverlayMode;

        public CrossPromotionInformationData()
        {
        }

        /// <summary>
        /// Constant key for this module; each sibling subclass returns its own.
        /// </summary>
        public override string ModuleKey
        {
            get
            {
                return "DPCrosspromotion";
            }
        }
    }
}
