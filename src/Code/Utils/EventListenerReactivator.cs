using UnityEngine;
using UnityEngine.EventSystems;

namespace Code.Utils
{
    public class EventListenerReactivator : MonoBehaviour
    {

        /// <summary>
        /// This must sit on the EventSystem's GameObject. Otherwise GetComponent returns null and
        /// current stays null.
        /// </summary>
        void Update()
        {
            // Unity bug: sometimes the reference to the event system gets dropped
            if (EventSystem.current == null)
            {
                EventSystem.current = GetComponent<EventSystem>();
            }
        }
    }
}
