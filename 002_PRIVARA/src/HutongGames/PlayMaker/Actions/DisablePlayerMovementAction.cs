/*
 * Stops player movement on state entry by turning off the avatar's floating joystick and its
 * mover's movement flag, then finishes at once.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Disables player movement.")]
	[ActionCategory("Movement")]
	public class DisablePlayerMovementAction : FsmStateAction
	{
		public override void OnEnter()
		{
			base.OnEnter();
			AvatarClient.Instance.GetComponent<FloatingJoystick>().IsJoystickEnabled = false;
            AvatarClient.Instance.Mover.MovementAllowed = false;
			Finish();
		}
	}
}
