/*
 * Links an account by passing the email and strong password held in NewAccountSession to
 * ReaderManager.LinkAccount. One of two FSM events is then fired from whichever callback the
 * manager invokes. OnEnter does not call Finish, so the state is left through the fired event. On
 * failure the response message is stored on the session and, when bound, in an FSM variable.
 */
namespace PRIVARA.iBook {

    using HutongGames.PlayMaker;
    using PRIVARA.iBook;

    [ActionCategory("Networking")]
    public class LinkAccountAction : FsmStateAction
    {
        [RequiredField]
        [Tooltip("The Event to Invoke when account was linked successfully")]
        public FsmEvent OnSuccessfull;
        
        [RequiredField]
        [Tooltip("The Event to Invoke when account failed to be linked")]
        public FsmEvent OnFailed;
        
        [UIHint(UIHint.Variable)]
        public FsmString errorMessage;

        /// <summary>
        /// Executed when entering the state of the FSM
        /// </summary>
        public override void OnEnter()
        {
            string email = NewAccountSession.Instance.Email;
            string password = NewAccountSession.Instance.StrongPassword;

            // The two callbacks are passed as method groups; ReaderManager decides which one runs
            // and when.
            ReaderManager.LinkAccount(email, password, OnLinkedSuccess, OnLinkFailed);
        }

        public void OnLinkedSuccess(Client.Networking.Models.ResponseMessage response)
        {
            this.Fsm.Event(OnSuccessfull);
        }
        
        
        public void OnLinkFailed(Client.Networking.Models.ResponseMessage response)
        {
            NewAccountSession.Instance.LastErrorMessage = response.Message;

            // UsesVariable guards the write, so an unbound errorMessage field is left untouched.
            if (errorMessage.UsesVariable)
            {
                errorMessage.Value = response.Message;
            }

            this.Fsm.Event(OnFailed);
        }

        /// <summary>
        /// Errors the check.
        /// </summary>
        /// <returns></returns>
        public override string ErrorCheck()
        {
            string errorCheck = base.ErrorCheck();

            // A missing event is reported first; the base check's result is returned only when
            // both events are set.
            if (this.OnSuccessfull == null)
            {
                return "On Success event not configured";
            }

            if (this.OnFailed == null)
            {
                return "On Failed event not configured";
            }

            return errorCheck;
        }
    }
}
