/*
 * Event carrying the sound on/off value that was given to its constructor.
 */
using PRIVARA.Common.EventSystem.Events;

public class SoundToggledEvent : BaseEvent
{
	public SoundToggledEvent(bool isSoundEnabled)
	{
		this.CurrentValue = isSoundEnabled;
	}

	public bool CurrentValue { get; set; }
}
