using System;
using UnityEngine;

namespace ZenvoRix
{
    /// <summary>
    /// Put beside a collider to receive the touches that DPRaycaster casts onto it.
    /// </summary>
    public class DPRaycastReceiver : MonoBehaviour
    {
        public event Action<DPRaycastHit> OnTouch;

        /// <summary>
        /// Called by DPRaycaster when a new touch hits this receiver's collider.
        /// </summary>
        public void ReceiveTouch(DPRaycastHit hit)
        {
            if (OnTouch != null)
            {
                OnTouch(hit);
            }
        }
    }
}
