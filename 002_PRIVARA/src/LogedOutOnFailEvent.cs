/*
 * Event type with no data of its own, derived from BaseEvent.
 */
using PRIVARA.Common.EventSystem.Events;

public class LogedOutOnFailEvent: BaseEvent{}
