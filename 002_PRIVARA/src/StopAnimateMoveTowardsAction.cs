/*
 * PlayMaker action that sets the Speed parameter to 0 on the Animator of the chosen object,
 * falling back to Owner. With everyFrame it stays active and zeroes Speed again on every update.
 * Otherwise, right after the first write, it sends finishEvent, or finishes if no event is set.
 */
using PRIVARA.Common.UnityLogger;
using HutongGames.PlayMaker;
using UnityEngine;

[Tooltip(
    "Set the Mecanim speed to 0")]
[ActionCategory("Animation")]
public class StopAnimateMoveTowardsAction : FsmStateAction {
    private const string SPEED = AnimationConstants.SPEED;

    [RequiredField]
    [Tooltip("The GameObject to stop moving")]
    public FsmOwnerDefault gameObject;

    [Tooltip("Repeat every frame while the state is active.")]
    public FsmBool everyFrame;

    [Tooltip("Event to fire when finished.")]
    public FsmEvent finishEvent;

    private Animator _animator;

    public override void Reset() {
        gameObject = null;
        // Defaults to true, so a newly added action keeps zeroing Speed until the state is left.
        everyFrame = true;
        finishEvent = null;
    }

    public override string ErrorCheck() {
        var go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (go != null && go.GetComponent<Animator>() == null) {
            return "StopAnimateMoveTowards requires an Animation component";
        }
        return null;
    }

    public override void OnEnter() {
        var go = Fsm.GetOwnerDefaultTarget(gameObject);
        if (go == null) {
            go = Owner;
        }
        _animator = go.GetComponent<Animator>();
        SetSpeed();

        if (!everyFrame.Value) {
            // Sending finishEvent takes the place of Finish here, so the action only finishes
            // itself when no event is set.
            if (finishEvent != null) {
                Fsm.Event(finishEvent);
            } else {
                Finish();
            }
        }
    }

    public override void OnUpdate() {
        SetSpeed();
    }

    private void SetSpeed() {
        _animator.SetFloat(SPEED, 0f);
    }
}
