/*
 * PlayMaker action that, on entering its state, maps the chosen AnimationType to a name, stops
 * that animation on the avatar's controller and finishes in the same frame. If there is no
 * controller, it logs an error.
 */
using System;
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.Avatar
{
	[ActionCategory("Avatar - Animation")]
	[Tooltip("Stop an animation with the Player Avatar.")]
	public class AvatarStopAnimationAction : FsmStateAction
	{
		[Tooltip("Animation name to stop playing.")]
		public AnimationType animation;
	
		public override void OnEnter()
		{
			StopAnimation();
			Finish();
		}
	
		void StopAnimation()
		{
			AnimationControllerClient animationController = AvatarClient.Instance.AnimationControllerClient;
			if (animationController != null)
			{
				String anim = AnimationConstants.GetAnimation(animation);
				// Goes through StopAnimation, so IsInActionAnimation is cleared even for a
				// non-action animation.
				animationController.StopAnimation(anim);
			}
			else
			{
				PRIVARADebug.Log("AvatarStopAnimationAction.StopAnimation",LogLevel.Error,"AnimationControllerClient is null");
			}
		}
	}
}
