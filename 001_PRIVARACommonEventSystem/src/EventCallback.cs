/*
 * Signature every listener has: the posting object, then the event.
 */
namespace PRIVARA.Common.EventSystem
{
    using PRIVARA.Common.EventSystem.Events;

    public delegate void EventCallback(object sender, BaseEvent receivedEvent);
}
