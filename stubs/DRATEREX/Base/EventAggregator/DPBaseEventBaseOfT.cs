// Stand-in for the publisher SDK's event aggregator (not rebuilt): base of the events carrying a payload of type T.
namespace DRATEREX.Base.EventAggregator
{
    public abstract class DPBaseEventBase<T> : DPBaseEventBase
    {
    }
}
