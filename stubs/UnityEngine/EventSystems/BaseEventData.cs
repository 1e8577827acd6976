// Part of the engine stand-in (Unity is not rebuilt): the data passed with UI events.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
        public virtual void Reset()
        {
        }
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
