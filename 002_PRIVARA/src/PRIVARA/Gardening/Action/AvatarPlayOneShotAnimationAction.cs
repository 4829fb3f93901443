/*
 * PlayMaker action that starts the chosen animation as a one-shot with Success true, leaves the
 * controller's 0.3 s timer to stop it, and finishes at once.
 */
using System;
using HutongGames.PlayMaker;

namespace PRIVARA.Gardening.Action
{
	[ActionCategory("Avatar - Animation")]
	[Tooltip("Perform an animation with the Player Avatar once.")]
	public class AvatarPlayOneShotAnimationAction : FsmStateAction {

		[Tooltip("Animation name to play.")]
		public AnimationType animation;
		
		private AnimationControllerClient _animationController;
		
		public override void OnEnter()
		{
			_animationController = AvatarClient.Instance.AnimationControllerClient;
			
			DoAnimation();
			Finish();
		}
		
		void DoAnimation()
		{
			String anim = AnimationConstants.GetAnimation(animation);
			// Ignored while an action animation is in progress.
			_animationController.PlayOneShotAnimation(anim, true);
		}
	}
}
