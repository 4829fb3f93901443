namespace PRIVARA.iBook {
    using HutongGames.PlayMaker;
    using PRIVARA.iBook;

    /// <summary>
    /// Check if the current reader is the guest reader or not
    /// </summary>
    [ActionCategory("Account")]
    [Tooltip("Check if the current reader is the guest reader or not")]
    public class CheckReaderIsGuest : FsmStateAction
    {
        /// <summary>
        /// The event to invoke when the current reader is the guest
        /// </summary>
        [Tooltip("The event to invoke when the current reader is the guest")]
        [RequiredField]
        public FsmEvent isGuest;

        /// <summary>
        /// The event to invoke when the current reader is not the guest
        /// </summary>
        [Tooltip("The event to invoke when the current reader is not the guest")]
        [RequiredField]
        public FsmEvent isNotGuest;

        /// <summary>
        /// Executed when entering the state of the FSM
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            // A reader counts as the guest only by a name match, so a profile with the same name
            // as the guest would be treated as the guest.
            if (ReaderManager.CurrentReader.ReaderName == ReaderConstants.GuestName)
            {
                this.Fsm.Event(this.isGuest);
            }
            else
            {
                this.Fsm.Event(this.isNotGuest);
            }
        }
    }
}
