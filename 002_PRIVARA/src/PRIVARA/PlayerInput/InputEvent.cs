/*
 * An input event with no data of its own; ToString returns a fixed label.
 */
namespace PRIVARA.PlayerInput
{
	using UnityEngine;

	public class InputEvent : PRIVARA.Common.EventSystem.Events.BaseEvent
	{
		public InputEvent ()
		{
		}

		public override string ToString()
		{
			return string.Format("InputEvent()");
		}

	}
}
