/*
 * Event carrying a Target property, which EventRouter itself never reads.
 */
namespace PRIVARA.Common.EventSystem.Events
{
    public class ObjectTargetedEvent : BaseEvent
    {
        public ObjectTargetedEvent() : base()
        {
        }

        public object Target { get; set; }
    }
}
