/*
 * Moves the text reveal manager one step forward or back on entering the state and reports the
 * outcome as an FSM event. It sends CanProgress when the manager's move returns true and
 * CannotProgress otherwise.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.Actions
{
    [ActionCategory("TextReveal")]
    [Tooltip("Goes to the next/previous text reveal, depending on where the user clicks")]
    public class ProgressTextRevealAction : FsmStateAction
    {
        [Tooltip("When set to true: Goes to next TextReveal. When set to false: Goes to previous TextReveal")]
        public FsmBool isNext;
       
        
        [Tooltip("The event invoked when its not possible to progress to the next text reveal")]
        [RequiredField]
        public FsmEvent CannotProgress;

        [Tooltip("The event invoked when the next text reveal is selected")]
        [RequiredField]
        public FsmEvent CanProgress;

        [Tooltip("When set to true, only TextReveal listeners that have matching groupID's will be affected.")]
        public FsmBool currentGroupOnly;


        public ProgressTextRevealAction()
        {

        }

        public override void OnEnter()
        {
            // isNext chooses NextTextReveal or PreviousTextReveal. A successful move sends
            // CanProgress and returns, so CannotProgress is not sent as well.
            if (isNext.Value)
            {
                if (TextRevealManager.Instance.NextTextReveal())
                {
                    Fsm.Event(CanProgress);
                    return;
                }
            }
            else
            {
                if (TextRevealManager.Instance.PreviousTextReveal())
                {
                    Fsm.Event(CanProgress);
                    return;
                }
            }

            // Reached only when the chosen move returned false.
            Fsm.Event(CannotProgress);
        }

    }
}
