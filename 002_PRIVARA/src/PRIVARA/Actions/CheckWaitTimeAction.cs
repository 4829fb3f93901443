/*
 * Holds an FSM state for a wait time, picked by text reveal group from a WaitTimeForNextTextReveal
 * component on the owner. It finishes at once when the owner has no such component.
 */
namespace PRIVARA.Actions {
    using UnityEngine;
    using HutongGames.PlayMaker;
    using PRIVARA.Common.UnityLogger;

	[ActionCategory("TextReveal")]
	[Tooltip("Checks if this objects has a WaitTimeForNextTextReveal component attached. If there is, it waits for the specified amount of time before showing next text reveal")]
    public class CheckWaitTimeAction : FsmStateAction
    {
        public TemporalSelection TextRevealSelection;
        private float _timer;
        private float Duration;

        public override void OnEnter()
        {
            WaitTimeForNextTextReveal wait = Owner.GetComponent<WaitTimeForNextTextReveal>();

            if (wait == null)
            {
                Finish();
                return;
            }

            // The group to look up is the manager's current or previous group, depending on
            // TextRevealSelection.
            int compareValue = TextRevealSelection == TemporalSelection.Current ?TextRevealManager.Instance.CurrentTextRevealGroupID :  TextRevealManager.Instance.PreviousTextRevealGroupID;

            _timer = 0;
            var waitDuration = wait.WaitDuration.Find(x => x.TextRevealGroupId == compareValue);
            // No matching entry gives zero, so the first update finishes the state.
            Duration = waitDuration == null?0:waitDuration.WaitTime;
            
        }
        public override void OnUpdate()
        {
            _timer += UnityEngine.Time.deltaTime;
            // Time accumulates from entry, so a 1.5 second wait ends on the first frame at or past
            // 1.5.
            if (_timer >= Duration)
            {
                Finish();
            }
        }
    }

}
