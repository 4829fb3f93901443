using PRIVARA.Common.EventSystem.Events;

namespace PRIVARA.Events
{
	/// <summary>
	/// Asks the avatar's animation controller to set the weight of an Animator layer.
	/// </summary>
	public class SetLayerWeightEvent : BaseEvent
	{
		public AnimationConstants.Layers Layer { get; set; }

		public float Value { get; set; }
	}
}
