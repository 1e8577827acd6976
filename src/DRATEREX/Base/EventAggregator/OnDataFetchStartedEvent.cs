/*
 * Payload-free aggregator event type marking that a data fetch started.
 */
using UnityEngine;

using DRATEREX.Base.EventAggregator;

namespace DRATEREX.Base.EventAggregator
{
    public class OnDataFetchStartedEvent : DPBaseEventBase
    {
        public OnDataFetchStartedEvent()
        {
        }
    }
}
