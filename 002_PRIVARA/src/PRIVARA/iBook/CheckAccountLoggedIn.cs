namespace PRIVARA.iBook
{
    using HutongGames.PlayMaker;
    using PRIVARA.iBook;

    /// <summary>
    /// Check and validates if the account is logged in or not
    /// </summary>
    [ActionCategory("Account")]
    [Tooltip("Check and validates if the account is logged in or not")]
    public class CheckAccountLoggedIn : FsmStateAction
    {
        /// <summary>
        /// The event to invoke if the setting is set to true
        /// </summary>
        [Tooltip("The event to invoke if the setting is set to true")]
        [RequiredField]
        public FsmEvent whenTrue;

        /// <summary>
        /// The event to invoke if the setting is set to false
        /// </summary>
        [Tooltip("The event to invoke if the setting is set to false")]
        [RequiredField]
        public FsmEvent whenFalse;

        /// <summary>
        /// Executed when entering the state of the FSM
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            // Asks whether the current connection is linked, not whether a local profile is
            // selected.
            if (ReaderManager.CurrentConnection.IsLinked)
            {
                Fsm.Event(this.whenTrue);
            }
            else
            {
                Fsm.Event(this.whenFalse);
            }
        }
    }
}
