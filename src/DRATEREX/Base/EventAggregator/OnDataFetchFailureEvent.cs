/*
 * Payload-free aggregator event type for data fetch failure.
 */
using UnityEngine;

namespace DRATEREX.Base.EventAggregator
{
    public class OnDataFetchFailureEvent : DPBaseEventBase
    {
        public OnDataFetchFailureEvent()
        {
        }
    }
}
