namespace PRIVARA.iBook {
    using HutongGames.PlayMaker;
    using PRIVARA.iBook;

    /// <summary>
    /// Check and validates if there is at least 1 user
    /// </summary>
    [ActionCategory("Account")]
    [Tooltip("Check and validates if there is at least 1 user")]
    public class CheckThereAreReaders : FsmStateAction
    {
        /// <summary>
        /// The event to invoke if the setting is set to true
        /// </summary>
        [Tooltip("The event to invoke if the setting is set to true")]
        [RequiredField]
        public FsmEvent WhenTrue;

        /// <summary>
        /// The event to invoke if the setting is set to false
        /// </summary>
        [Tooltip("The event to invoke if the setting is set to false")]
        [RequiredField]
        public FsmEvent WhenFalse;

        /// <summary>
        /// Executed when entering the state of the FSM
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            // Counts every reader in the manager, whichever reader is current.
            if (ReaderManager.Readers.Count > 0)
            {
                this.Fsm.Event(this.WhenTrue);
            }
            else
            {
                this.Fsm.Event(this.WhenFalse);
            }
        }
    }
}
