/*
 * PlayMaker action that sets the avatar's Success bool to true and finishes at once. It does not
 * stop the animation or clear IsInActionAnimation.
 */
using HutongGames.PlayMaker;
using PRIVARA.Avatar;

namespace PRIVARA.Gardening.Action
{
	[ActionCategory("Avatar - Animation")]
	[Tooltip("Mark the current animation as complete for the Player's Avatar.")]
	public class AvatarSetAnimationCompleteAction : FsmStateAction {

		public override void OnEnter()
		{
			// mark the animation as successfully finished.
			AvatarClient.Instance.AnimationControllerClient.AnimateSuccessState(true);
			
			Finish();
		}
	}
}
