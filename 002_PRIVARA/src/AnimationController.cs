/*
 * Drives the Animator on the same GameObject through named parameters: locomotion floats, a
 * look-at layer, the Success bool and bool-flagged action animations. Awake caches the Animator,
 * so every other method expects Awake to have run. The play methods set an action bool true and
 * may start a coroutine that, after a delay, writes Success and clears the bool again.
 */
using System.Collections;
using System.Collections.Generic;
using PRIVARA.Common.UnityHelpers.Extensions;
using UnityEngine;

public class AnimationController : MonoBehaviour {
    protected const float MIN_TIMER_IN_SECONDS = 0.3f;
    protected const float TIMER_TO_RESET_SUCCESS = 2f;

    protected Animator animator;

    /// <summary>
    /// Reflects only the last action bool written, not a count: stopping any one animation sets it
    /// false even if another action bool is still true.
    /// </summary>
    public bool IsInActionAnimation { get; private set; }

    private void Awake() {
        animator = this.EnsureComponentAttached<Animator>();
    }

    public void MoveCharacter(float speed, float direction) {
        animator.SetFloat(AnimationConstants.SPEED, speed);
        animator.SetFloat(AnimationConstants.DIRECTION, direction);
    }

    public virtual void SetLookAt(float direction) {
        // Layer weight is 1 for any non-zero direction and 0 for about zero, so -0.4 shows the
        // look layer and 0 hides it.
        EnableLayer((int) AnimationConstants.Layers.LookAt, !Mathf.Approximately(direction, 0f));
        animator.SetFloat(AnimationConstants.LOOK_AT_LEFT_RIGHT, direction);
    }

    public virtual void AnimateSuccessState(bool success) {
        animator.SetBool(AnimationConstants.SUCCESS, success);
    }
    
    public bool IsCharacterIdle {
        get {
            return Mathf.Approximately(animator.GetFloat(AnimationConstants.SPEED), 0f) && 
                   Mathf.Approximately(animator.GetFloat(AnimationConstants.DIRECTION), 0f);
        }
    }

    public void PlayAnimation(string animationName, float timerInSeconds = -1, bool successStateAfterTimer = false) {
        var initialSuccessState = false;
        PlayAnimation(animationName, initialSuccessState, timerInSeconds, successStateAfterTimer);
    }

    public void PlayAnimation(string animationName, bool initialSuccessState = false, float timerInSeconds = -1, bool successStateAfterTimer = false) {
		AnimateSuccessState(initialSuccessState);
		SetAnimation(animationName, state: true);
		// Only positive timers stop the animation; the default -1 leaves the bool true until
		// StopAnimation is called.
		if (timerInSeconds > 0) {
			StartCoroutine(StopAnimationTimer(animationName, timerInSeconds, successStateAfterTimer));
		}
	}

    public void PlayOneShotAnimation(string animationName, bool success = false) {
        SetAnimation(animationName, state: true);
        // The bool is held for MIN_TIMER_IN_SECONDS (0.3s). If the GameObject is deactivated
        // first, Unity stops the coroutine and the bool stays true.
        StartCoroutine(StopAnimationTimer(animationName, MIN_TIMER_IN_SECONDS, success));
    }

    public void StopAnimation(string animationName) {
        SetAnimation(animationName, state: false);
    }

    private void SetAnimation(string animationName, bool state, bool isActionAnimation = true) {
        if (isActionAnimation) {
            IsInActionAnimation = state;
        }
        animator.SetBool(animationName, state);
    }

    private IEnumerator StopAnimationTimer(string animationName, float timerInSeconds, bool successStateAfterTimer) {
        yield return new WaitForSeconds(timerInSeconds);

        // Success is written before the action bool is cleared, in the same frame.
        AnimateSuccessState(successStateAfterTimer);
        StopAnimation(animationName);
    }

    private void EnableLayer(int layer, bool layerState) {
        float layerWeight = layerState ? 1 : 0;
        animator.SetLayerWeight(layer, layerWeight);
    }
}
