using UnityEngine;

namespace Example
{
    public static class ScanParts
    {
        /// <summary>Adds the scanning, spelling and card parts of a house scene under its root.</summary>
        public static void AddTo(GameObject sceneRoot)
        {
        }
    }
}
