/*
 * PlayMaker action that sets the Animator bool mapped from animationName to true on entry and
 * finishes in the same frame. It never clears the bool, so StopAnimationAction or another writer
 * has to set it false.
 */
using PRIVARA.Common.UnityHelpers.Extensions;
using PRIVARA.Common.UnityLogger;
using HutongGames.PlayMaker;
using UnityEngine;

[Tooltip(
    "Perform an animation with an object which has a mecanim state action.")]
[ActionCategory("Animation")]
public class PlayAnimationAction : FsmStateAction {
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
        // GetAnimation throws for an AnimationType missing from its table.
        _animator.SetBool(AnimationConstants.GetAnimation(animationName), true);

        Finish();
    }

    public PlayAnimationAction() {}
}
