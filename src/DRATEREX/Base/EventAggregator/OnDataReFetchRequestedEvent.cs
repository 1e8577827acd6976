/*
 * Payload-free aggregator event type for a request to fetch data again.
 */
using UnityEngine;

using DRATEREX.Base.EventAggregator;

namespace DRATEREX.Base.EventAggregator
{
    public class OnDataReFetchRequestedEvent : DPBaseEventBase
    {
        public OnDataReFetchRequestedEvent()
        {
        }
    }
}
