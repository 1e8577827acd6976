/*
 * Abstract base for module descriptors: shared serialized fields plus a ModuleKey that each
 * subclass supplies.
 */
using System;
using UnityEngine;

namespace DRATEREX.Base
{
    [System.Serializable]
    public abstract class ModuleInformationData
    {
        public bool enabled;
        public string version;
        public string apiVersion;

        /// <summary>
        /// Null until assigned when created with new.
        /// </summary>
        public string[] dataFetchingArguments;

        /// <summary>
        /// Abstract and get-only, so every concrete module must supply a key.
        /// </summary>
        public abstract string ModuleKey
        {
            get;
        }

        protected ModuleInformationData()
        {
        }
    }
}
