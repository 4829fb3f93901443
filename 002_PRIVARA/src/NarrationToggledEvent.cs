/*
 * Event carrying the narration on/off value that was given to its constructor, exposed as
 * CurrentValue.
 */
using PRIVARA.Common.EventSystem.Events;

public class NarrationToggledEvent : BaseEvent
{
	public NarrationToggledEvent(bool isNarrationEnabled)
	{
		this.CurrentValue = isNarrationEnabled;
	}

	public bool CurrentValue { get; set; }
}
