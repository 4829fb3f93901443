namespace PRIVARA.iBook {

    using HutongGames.PlayMaker;
    using PRIVARA.iBook;

    public class RegisterAccountAction : FsmStateAction
    {
        /// <summary>
        /// The Event to Invoke when account was registered successfully.
        /// </summary>
        [Tooltip("The Event to Invoke when account was registered successfully")]
        public FsmEvent OnSuccessful;
        
        /// <summary>
        /// The Event to Invoke when account failed to be registered.
        /// </summary>
        [Tooltip("The Event to Invoke when account failed to be registered")]
        public FsmEvent OnFailed;
        
        [UIHint(UIHint.Variable)]
        public FsmString errorMessage;

        /// <summary>
        /// When the action enter the state.
        /// </summary>
        public override void OnEnter()
        {
            string readerName = NewAccountSession.Instance.ProfileName;
            string readerEmail = NewAccountSession.Instance.Email;
            string readerPassword = NewAccountSession.Instance.StrongPassword;

            // Passes the profile name twice, as both of the name arguments the call takes.
            ReaderManager.RegisterAccount(readerEmail, readerName, readerName, readerPassword, OnLinkedSuccess, OnLinkFailed);
        }

        /// <summary>
        /// When the registration is successfull
        /// </summary>
        /// <param name="response">The response of the request.</param>
        public void OnLinkedSuccess(Client.Networking.Models.ResponseMessage response)
        {
            // The event is sent before the session is cleared, so states that react to it at once
            // can still read the entered values.
            this.Fsm.Event(OnSuccessful);
            ReaderManager.CurrentReader.ReaderEmail = NewAccountSession.Instance.Email;     // we need to copy the email into the reader object to be able to track and retrieve it after login is successfull
            NewAccountSession.Instance.Email = string.Empty;
            NewAccountSession.Instance.ProfileName = string.Empty;
            NewAccountSession.Instance.StrongPassword = string.Empty;
        }
        
        /// <summary>
        /// IN case of an error.
        /// </summary>
        /// <param name="response">The reponse of the request.</param>
        public void OnLinkFailed(Client.Networking.Models.ResponseMessage response)
        {
            // Leaves the entered values in place so the user can fix them and try again.
            NewAccountSession.Instance.LastErrorMessage = response.Message;

            if (errorMessage.UsesVariable)
            {
                errorMessage.Value = response.Message;
            }

            this.Fsm.Event(OnFailed);
        }
    }
}
