using PRIVARA.Common.UnityHelpers.Extensions;
using PRIVARA.Common.UnityLogger;
using HutongGames.PlayMaker;
using UnityEngine;

[Tooltip(
    "Enable the root motion action. Animations will now move the character")]
[ActionCategory("Animation")]
public class EnableRootMotionAction : FsmStateAction {
    private Animator _animator;

    public override string ErrorCheck() {
        // Called in OnPreprocess to return an string describing any errors,
        // e.g. if a component or game object needs to be assigned.
        if (Owner != null && Owner.GetComponent<Animator>() == null ) {
            return "EnableRootMotionAction requires an Animation component";
        }
        return null;
    }

    public override void OnEnter() {
        // Assumes the owner has an Animator; ErrorCheck only warns in the editor, so a missing one
        // throws here.
        _animator = Owner.GetComponent<Animator>();
        _animator.applyRootMotion = true;

        Finish();
    }

    public EnableRootMotionAction() {}
}
