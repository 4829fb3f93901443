/*
 * Carries a move input's speed and direction as public fields, filled after the empty constructor
 * and printed by ToString.
 */
namespace PRIVARA.PlayerInput
{
    using UnityEngine;

    public class MoveInputEvent : InputEvent
    {
        public float speed;
        public float direction;

        public MoveInputEvent()
        {
        }

        public override string ToString()
        {
            return string.Format("MoveInputEvent. Speed {0} Direction {1}", speed, direction);
        }
    }
}
