// Small working replacement for the Mecanim Event System's emitter: each frame it sends the events
// whose state each Animator layer is in and whose time that state has just passed, once each time
// the state is entered.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MecanimEventEmitter : MonoBehaviour
{
    public Animator animator;
    public List<MecanimEvent> events = new List<MecanimEvent>();

    private readonly Dictionary<int, AnimatorStateInfo> _lastStates = new Dictionary<int, AnimatorStateInfo>();

    void Update()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        foreach (int layer in events.Select(e => e.layer).Distinct().ToArray())
        {
            var state = animator.GetCurrentAnimatorStateInfo(layer);
            AnimatorStateInfo last;
            float lastTime = _lastStates.TryGetValue(layer, out last) && last.nameHash == state.nameHash && last.normalizedTime <= state.normalizedTime
                ? last.normalizedTime : -1f;
            _lastStates[layer] = state;

            foreach (var mecanimEvent in events.Where(e => e.layer == layer && state.IsName(e.stateName)).ToArray())
            {
                if (lastTime < mecanimEvent.normalizedTime && mecanimEvent.normalizedTime <= state.normalizedTime &&
                    (mecanimEvent.condition == null || mecanimEvent.condition.Test(animator)))
                {
                    MecanimEvent.Context = new EventContext { layer = layer, stateHash = state.nameHash, current = mecanimEvent };
                    Emit(mecanimEvent);
                }
            }
        }
    }

    private void Emit(MecanimEvent mecanimEvent)
    {
        switch (mecanimEvent.emitType)
        {
            case MecanimEventEmitTypes.Upwards:
                animator.SendMessageUpwards(mecanimEvent.functionName, mecanimEvent.parameter);
                break;
            case MecanimEventEmitTypes.Broadcast:
                foreach (var child in animator.GetComponentsInChildren<Transform>())
                {
                    child.SendMessage(mecanimEvent.functionName, mecanimEvent.parameter, SendMessageOptions.DontRequireReceiver);
                }
                break;
            default:
                animator.SendMessage(mecanimEvent.functionName, mecanimEvent.parameter, SendMessageOptions.DontRequireReceiver);
                break;
        }
    }
}
