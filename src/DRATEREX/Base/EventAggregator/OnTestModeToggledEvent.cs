/*
 * Test-mode toggle event carrying a bool payload via DPBaseEventBase<bool>.
 */
namespace DRATEREX.Base.EventAggregator
{
    public class OnTestModeToggledEvent : DPBaseEventBase<bool>
    {
        public OnTestModeToggledEvent()
        {
        }
    }
}
