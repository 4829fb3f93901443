/*
 * PlayMaker counterpart to PlayAnimationAction: on entry it sets the Animator bool mapped from
 * animationName to false and finishes in the same frame.
 */
using PRIVARA.Common.UnityHelpers.Extensions;
using PRIVARA.Common.UnityLogger;
using HutongGames.PlayMaker;
using UnityEngine;

[Tooltip(
    "Stops/Resets the animation with an object which has a mecanim state action.")]
[ActionCategory("Animation")]
public class StopAnimationAction : FsmStateAction {
    private Animator _animator;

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
        // Written whatever its current value, so stopping an animation that isn't playing is
        // harmless; an unmapped AnimationType throws in GetAnimation.
        _animator.SetBool(AnimationConstants.GetAnimation(animationName), false);
        Finish();
        
    }

    public StopAnimationAction() {}
}
