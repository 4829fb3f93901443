/*
 * PlayMaker action that plays the chosen animation on the avatar through PlayAnimation, passing
 * the duration and success flag, then finishes immediately without waiting for the animation.
 */
using System;
using HutongGames.PlayMaker;

namespace PRIVARA.Gardening.Action
{
	[ActionCategory("Avatar - Animation")]
	[Tooltip("Perform an animation with the Player Avatar.")]
	public class AvatarPlayAnimationAction : FsmStateAction
	{
		[Tooltip("Animation name to play.")]
		public AnimationType animation;

		[Tooltip("Determines the duration of the animation. If its set to 0, it will keep looping until its manually stopped.")]
		public FsmFloat duration;

		private AnimationControllerClient _animationController;

		[Tooltip("After playing the animation for an amount of time, set the 'success' flag to exit the animation")]
		public FsmBool SuccessStateAfterDelay = true;

		public override void Reset()
		{
			// Reset restores the duration to 2 s only; SuccessStateAfterDelay keeps its value.
			duration = new FsmFloat {Value = 2, UseVariable = false};
		}

		public override void OnEnter()
		{
			// The controller is fetched on every entry, not cached across states.
			_animationController = AvatarClient.Instance.AnimationControllerClient;

			DoAnimation();
			Finish();
		}

		void DoAnimation()
		{
			String anim = AnimationConstants.GetAnimation(animation);
			// A duration of 0 or less starts no timer, so the animation plays until stopped. If an
			// action animation is already playing, the request is ignored.
			_animationController.PlayAnimation(anim, duration.Value, SuccessStateAfterDelay.Value);
		}
	}
}
