/*
 * PlayMaker action that, on every update, measures the straight-line distance between the
 * owner-default object and a target, and sends finishEvent while that distance is below
 * finishDistance. It doesn't call Finish, so leaving the state is up to the transition that
 * finishEvent triggers.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategory(ActionCategory.Character)]
public class DistanceCheckAction : FsmStateAction {
    [RequiredField]
    [Tooltip("The GameObject to Move")]
    public FsmOwnerDefault gameObject;

    [RequiredField]
    [Tooltip("A target GameObject to move towards.")]
    public FsmGameObject targetObject;

    [RequiredField]
    [Tooltip("Distance at which the move is considered finished, and the Finish Event is sent.")]
    public FsmFloat finishDistance;
            
    [RequiredField]
    [Tooltip("Event to send when the Finish Distance is reached.")]
    public FsmEvent finishEvent;

    public override void Reset() {
        base.Reset();

        gameObject = null;
        targetObject = null;
        finishDistance = 1f;
        finishEvent = null;
    }

    public override void OnUpdate() {
        base.OnUpdate();
        
        // get game object
        var go = Fsm.GetOwnerDefaultTarget(gameObject);

        // ignore null game object
        if (go == null) {
            return;
        }

        var target = targetObject.Value;
        if (target == null) {
            return;
        }

        Vector3 currentPos = go.transform.position;
        Vector3 targetPos = target.transform.position;
        // Full 3D distance, so a height difference counts too: positions (0,0,0) and (0,2,0) are 2
        // apart.
        float distance = (currentPos - targetPos).magnitude;

        // Strictly less: with finishDistance 1, a distance of exactly 1 doesn't fire.
        if (distance < finishDistance.Value) {
            Fsm.Event(finishEvent);
        }
    }
}
