/*
 * Module-initialized event carrying a string payload through DPBaseEventBase<string>.
 */
using UnityEngine;

using DRATEREX.Base.EventAggregator;

namespace DRATEREX.Base.EventAggregator
{
    public class OnModuleInitializedEvent : DPBaseEventBase<string>
    {
        public OnModuleInitializedEvent()
        {
        }
    }
}
