/*
 * Root of all posted events; listeners on it receive every event.
 */
namespace PRIVARA.Common.EventSystem.Events
{
    public class BaseEvent
    {
        public BaseEvent()
        {
        }

        public override string ToString()
        {
            return string.Format("BaseEvent()");
        }
    }
}
