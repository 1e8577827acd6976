// Stand-in for the publisher SDK's event aggregator (not rebuilt): base of the events without payload.
namespace DRATEREX.Base.EventAggregator
{
    public abstract class DPBaseEventBase
    {
    }
}
