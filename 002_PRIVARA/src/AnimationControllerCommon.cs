/*
 * Drives an Animator through its parameters: locomotion floats, a look-at float with the weight of
 * layer 1, the "Success" bool, and one bool per named animation. Action animations set
 * IsInActionAnimation when started and clear it on StopAnimation, and PlayAnimation refuses to
 * start while it is set. Optional coroutine timers stop an animation after a delay, writing
 * Success first. The Animator is fetched in Awake, so every other member depends on Awake having
 * run.
 */
using PRIVARA.Common.UnityHelpers.Extensions;
using UnityEngine;
using System.Collections;


public class AnimationControllerCommon : MonoBehaviour
{
	#region Member Variables
	
	/// <summary>
	/// Delay used by PlayOneShotAnimation in the client before the one-shot is stopped.
	/// </summary>
	protected const float MIN_TIMER_IN_SECONDS = 0.3f;
	protected const float TIMER_TO_RESET_SUCCESS = 2f;
	
	protected Animator animator;
    
     /// <summary>
     /// True while in action animation
     /// </summary>
     public bool IsInActionAnimation { get; private set; }
    
    #endregion Member Variables


    #region Initialization
    
    void Awake()
    {
	    animator =  this.EnsureComponentAttached<Animator>();
    }
	
	#endregion Initialization

    #region Public Functions
    
    public void MoveAvatar(float speed, float direction)
    {
		animator.SetFloat("Locomotion/Speed", speed);
	    animator.SetFloat("Locomotion/Direction", direction);
    }
    
    public virtual void SetLookAt(float direction)
	{
		// Layer 1 has full weight only while the look direction is nonzero. For example, 0 gives
		// weight 0, and 0.5 or -0.2 give weight 1.
		EnableLayer(1, !Mathf.Approximately(direction, 0f));
		animator.SetFloat("BodyParts/LookAtLR", direction);
    }

	public virtual void AnimateSuccessState(bool success)
	{
		animator.SetBool("Success", success);
	}
	
	public bool IsAvatarIdle
	{
		get
		{
			// Idle needs both speed and direction near zero; turning on the spot at speed 0 is not
			// idle.
			return Mathf.Approximately(animator.GetFloat("Locomotion/Speed"), 0) && Mathf.Approximately(animator.GetFloat("Locomotion/Direction"), 0);
		}
	}
	
    #endregion Public Functions


    #region Private Functions
	
	public void PlayAnimation(string animationName, float timerInSeconds = -1, bool successStateAfterTimer = false)
	{
		// A request made during an action animation is dropped, not queued.
		if (IsInActionAnimation)
		{
			return;
		}
		
		// Success starts false for the new animation; the timer, if any, later sets it to
		// successStateAfterTimer.
		AnimateSuccessState(false);
		SetAnimation(animationName, true);
		
		// Timer is needed otherwise animation will loop forever until canceled manually.
		if (timerInSeconds > 0)
		{
			// With no timer, the bool stays true and the action flag stays set until StopAnimation
			// is called.
			StartCoroutine(StopAnimationTimer(animationName, timerInSeconds, successStateAfterTimer));
		}
	}
	
	public void PlayNonActionAnimation(string animationName, float timerInSeconds = -1, bool successStateAfterTimer = false)
	{
		AnimateSuccessState(false);
		// Passing false leaves IsInActionAnimation untouched, so this plays even during an action
		// animation.
		SetAnimation(animationName, true, false);
		
		// Timer is needed otherwise animation will loop forever until canceled manually.
		if (timerInSeconds > 0)
		{
			StartCoroutine(StopNonActionAnimationTimer(animationName, timerInSeconds, successStateAfterTimer));
		}
	}

    protected virtual void SetAnimation(string animationName, bool state, bool isActionAnimation = true)
    {
	    if (isActionAnimation)
	    {
		    // Any stop through StopAnimation, action or not, clears IsInActionAnimation.
		    IsInActionAnimation = state;
	    }
	    
	    // The animation name is used directly as the Animator bool parameter name.
	    animator.SetBool(animationName, state);
    }
    
    public virtual void StopAnimation(string animationName)
    {
	    SetAnimation(animationName, false);
    }


    protected IEnumerator StopAnimationTimer(string animationName, float timerInSeconds, bool successStateAfterTimer)
    {
        // If the GameObject is deactivated before the delay ends, Unity stops the coroutine and
        // the bool and action flag stay as they are.
        yield return new WaitForSeconds(timerInSeconds);
        
		// Success is written before the bool goes false, so both change in the same frame.
		AnimateSuccessState(successStateAfterTimer);
        StopAnimation(animationName);
    }

    private IEnumerator StopNonActionAnimationTimer(string animationName, float timerInSeconds, bool successStateAfterTimer)
    {
        yield return new WaitForSeconds(timerInSeconds);
        
		AnimateSuccessState(successStateAfterTimer);
        // This stops without StopAnimation, so IsInActionAnimation keeps its value.
        SetAnimation(animationName, false, false);
    }

    private void EnableLayer(int layer, bool layerState)
    {
		float value = layerState ? 1 : 0; 
        animator.SetLayerWeight(layer, value);
    }
    #endregion Private Functions
 }
