/*
 * Client-side animation controller that extends the shared one. While enabled, it listens for
 * SetLayerWeightEvent and applies the weight to the Animator. It also reads the current locomotion
 * speed and plays one-shot animations that stop themselves after a short timer. Its overrides only
 * pass through to the base class.
 */
using UnityEngine;
using PRIVARA.Common.EventSystem;
using PRIVARA.Events;

public class AnimationControllerClient : AnimationControllerCommon
{
	private AnimatorStateInfo _currentBaseState;

	void OnEnable()
	{
		// Registration is paired with removal in OnDisable, so a disabled controller receives no
		// layer weight events.
		this.AddListener<SetLayerWeightEvent>(OnSetLayerWeight);
	}

	void OnDisable()
	{
		this.RemoveListener<SetLayerWeightEvent>(OnSetLayerWeight);
	}
	
	void OnSetLayerWeight(object sender, PRIVARA.Common.EventSystem.Events.BaseEvent baseEvent)
	{
		SetLayerWeightEvent layerWeight = baseEvent as SetLayerWeightEvent;
		if (layerWeight == null)
		{
			return;
		}
		// Layer is cast to int and used as the Animator layer index.
		animator.SetLayerWeight((int)layerWeight.Layer, layerWeight.Value);
	}

	public float Speed
	{
		get
		{
			return animator.GetFloat("Locomotion/Speed");
		}
	}

	/// <summary>
	/// Plays a non-looping animation on the fly, no action restrictions, then gets back to Idle.
	/// </summary>
	public void PlayOneShotAnimation(string animationName, bool success = false)
	{
		if (IsInActionAnimation)
		{
			Debug.Log("In action - return");
			return;
		}
		
		// Success is cleared before the animation bool goes true. It is then set to the caller's
		// value, and the 0.3 s timer sets it to that value again just before stopping.
		AnimateSuccessState(false);
		SetAnimation(animationName, true, true);
		AnimateSuccessState(success);
		StartCoroutine(StopAnimationTimer(animationName, MIN_TIMER_IN_SECONDS, success));
	}

	protected override void SetAnimation(string animationName, bool state, bool isActionAnimation = true)
	{
		base.SetAnimation(animationName, state, isActionAnimation);
	}
	
	public override void StopAnimation(string animationName)
	{
		base.StopAnimation(animationName);
	}

	public override void AnimateSuccessState(bool success)
	{
		base.AnimateSuccessState(success);
	}

}
