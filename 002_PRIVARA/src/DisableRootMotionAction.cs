using PRIVARA.Common.UnityHelpers.Extensions;
using PRIVARA.Common.UnityLogger;
using HutongGames.PlayMaker;
using UnityEngine;

[Tooltip(
    "Disable the root motion action so you can apply external forces on a animation controller character")]
[ActionCategory("Animation")]
public class DisableRootMotionAction : FsmStateAction {
    private Animator _animator;

    public override string ErrorCheck() {
        // Called in OnPreprocess to return an string describing any errors,
        // e.g. if a component or game object needs to be assigned.
        if (Owner != null && Owner.GetComponent<Animator>() == null ) {
            return "DisableRootMotionAction requires an Animation component";
        }
        return null;
    }

    public override void OnEnter() {
        // No null guard, so an owner without an Animator throws on entry.
        _animator = Owner.GetComponent<Animator>();
        _animator.applyRootMotion = false;

        Finish();
    }

    public DisableRootMotionAction() {}
}
