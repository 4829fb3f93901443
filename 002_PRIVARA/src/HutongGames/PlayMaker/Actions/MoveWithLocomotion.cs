/*
 * PlayMaker action that steers a character to a target by turning its Animator's transform toward
 * the target and writing the Speed parameter on each update. It doesn't change position itself, so
 * movement comes from what the Animator does with Speed. Once within finishDistance it zeroes
 * Speed unless keepMoving is set, then sends finishEvent and finishes.
 */
using PRIVARA.Common.UnityHelpers.Extensions;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory(ActionCategory.Level)]
    [Tooltip(
        "Moves a Game Object towards a Target Game Object and plays the Game Object's locomotion animations. Optionally sends an event when successful.")]
    public class MoveWithLocomotion : FsmStateAction {
        private const string SPEED = AnimationConstants.SPEED;

        [Tooltip("The GameObject to Move")]
        [RequiredField]
        public FsmOwnerDefault gameObject;

        [Tooltip("A target GameObject to move towards.")]
        [RequiredField]
        public FsmGameObject targetObject;

        private Animator _animator;

        [HasFloatSlider(0, 2)]
        [Tooltip("The movement speed (0-2). Controls locomation animation used: standing still, walking, or running.")]
        public FsmFloat speed;

        [Tooltip("Distance at which the move is considered finished, and the Finish Event is sent.")]
        [HasFloatSlider(0f, 5f)]
        public FsmFloat finishDistance;
        
        [Tooltip("Keeps locomotion animation playing into the next state. Use when linking to another move action.")]
        public FsmBool keepMoving;

        [Tooltip("Event to send when the Finish Distance is reached.")]
        public FsmEvent finishEvent;

        public override void Reset() {
            gameObject = null;
            targetObject = null;
            speed = 1f;
            finishDistance = 1f;
            keepMoving = false;
            finishEvent = null;
        }

        public override string ErrorCheck() {
            if (Owner.GetComponent<Animator>() == null) {
                return "MoveWithLocomotion requires an Animator component";
            }
            return null;
        }

        public override void OnEnter() {
            // The Animator comes from Owner, while distance is measured from the object chosen in
            // gameObject, so the two can be different objects.
            _animator = Owner.transform.EnsureComponentAttached<Animator>();
        }

        public override void OnUpdate() {
            // get game object
            var go = Fsm.GetOwnerDefaultTarget(gameObject);

            // ignore null game object
            if (go == null) {
                // A missing object or target returns before Speed is written, so the Animator
                // keeps whatever speed it had.
                return;
            }

            var target = targetObject.Value;
            if (target == null) {
                return;
            }

            // look at dest
            _animator.transform.LookAt(target.transform);

            // move forward
            _animator.SetFloat(SPEED, speed.Value);

            // close enough?
            float distance = (go.transform.position - target.transform.position).magnitude;
            if (distance < finishDistance.Value) {
                // keepMoving leaves Speed at its current value so that a following move action
                // continues without a stop.
                if (!keepMoving.Value) {
                    _animator.SetFloat(SPEED, 0f);
                }

                Fsm.Event(finishEvent);
                Finish();
            }
        }
    }
}
