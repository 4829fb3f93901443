/*
 * An event type with no data beyond what BaseEvent provides.
 */
using PRIVARA.Common.EventSystem.Events;

public class NoTextRevealsAvailable : BaseEvent
{
}
