/*
 * PlayMaker action that sets the mapped Animator bool true on entry and stays active. On the first
 * update more than MIN_TIMER_IN_SECONDS after entry, it clears the bool and finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory("Animation")]
[Tooltip("Plays and resets an animation with an object which has a mecanim state action.")]
public class PlayOneShotAnimationAction : FsmStateAction {
    protected const float MIN_TIMER_IN_SECONDS = 0.3f;

    private Animator _animator;

    private float _startingTime;

    [RequiredField]
    public AnimationType animationName;

    public override string ErrorCheck() {
        if (Owner != null && Owner.GetComponent<Animator>() == null ) {
            return "PlayAnimationAction requires an Animation component";
        }
        return null;
    }

    public override void OnEnter() {
        _animator = Owner.GetComponent<Animator>();
        _animator.SetBool(AnimationConstants.GetAnimation(animationName), true);

        _startingTime = Time.time;
    }

    public override void OnUpdate() {
        // Uses scaled Time.time: entered at 10.0, the bool clears on the first update after 10.3,
        // and with timeScale 0 it never clears.
        if (_startingTime + MIN_TIMER_IN_SECONDS < Time.time) {
            _animator.SetBool(AnimationConstants.GetAnimation(animationName), false);
            Finish();
        }
    }

    public PlayOneShotAnimationAction() {}
    
}
