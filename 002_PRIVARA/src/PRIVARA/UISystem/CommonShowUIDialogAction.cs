/*
 * Builds a dialog view through the base action, then on entering the state hooks each of the
 * view's six button callbacks to a lambda that hands the matching FsmEvent field to SendEvent,
 * which fires it on this action's FSM. Reset clears all six fields, so a newly added action fires
 * nothing until events are chosen for it.
 */
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityUISystem.UIComponents.Dialog;

namespace PRIVARA.UISystem
{
    /// <summary>
    /// Creates a dialog view like UIViewAction and sends the FSM event set for each dialog button
    /// when it is clicked; a button with no event set sends nothing.
    /// </summary>
    [Tooltip("Create a UI dialog and show it.")]
    public class CommonShowUIDialogAction<TView, TViewModel> : UIViewAction<TView>
        where TView : CommonDialogView<TViewModel>
        where TViewModel : DialogViewModel
    {
        [Tooltip("Event to send on close.")]
        [ActionSection("Events")]
        public FsmEvent onClose;

        [Tooltip("Event to send on confirm.")]
        public FsmEvent onConfirm;

        [Tooltip("Event to send on yes.")]
        public FsmEvent onYes;

        [Tooltip("Event to send on no.")]
        public FsmEvent onNo;

        [Tooltip("Event to send on next.")]
        public FsmEvent onNext;

        [Tooltip("Event to send on prev.")]
        public FsmEvent onPrev;

        public override void Reset()
        {
            base.Reset();
            onClose = null;
            onConfirm = null;
            onYes = null;
            onNo = null;
            onNext = null;
            onPrev = null;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // Each lambda reads its field when the button is clicked, not when it is hooked, so
            // whatever event is set at that moment is the one sent.
            UIView.onDialogClosed += () => SendEvent(onClose);
            UIView.onDialogConfirmed += () => SendEvent(onConfirm);
            UIView.onDialogYes += () => SendEvent(onYes);
            UIView.onDialogNo += () => SendEvent(onNo);
            UIView.onDialogNext += () => SendEvent(onNext);
            UIView.onDialogPrev += () => SendEvent(onPrev);
        }

        private void SendEvent(FsmEvent fsmEvent)
        {
            if (fsmEvent != null)
            {
                Fsm.Event(fsmEvent);
            }
        }
    }
}
