/*
 * Restores player movement on state entry by turning the avatar's floating joystick and its
 * mover's movement flag back on, then finishes at once.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Enables player movement.")]
	[ActionCategory("Movement")]
	public class EnablePlayerMovementAction : FsmStateAction
	{
		public override void OnEnter()
		{
			base.OnEnter();
			AvatarClient.Instance.GetComponent<FloatingJoystick>().IsJoystickEnabled = true;
            AvatarClient.Instance.Mover.MovementAllowed = true;
			Finish();
		}
	}
}
