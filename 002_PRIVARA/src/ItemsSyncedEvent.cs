/*
 * Carries no data, so only the event type itself tells subscribers anything.
 */
using PRIVARA.Common.EventSystem.Events;

public class ItemsSyncedEvent : BaseEvent
{
	public ItemsSyncedEvent()
	{
	}
}
