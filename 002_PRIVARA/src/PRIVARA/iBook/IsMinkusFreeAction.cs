namespace PRIVARA.iBook {
    using HutongGames.PlayMaker;
    using PRIVARA.iBook;

    /// <summary>
    /// Branches on whether the current reader has completed the Minkus puzzle.
    /// </summary>
    [ActionCategory("Account")]
    [Tooltip("Checks if minkus was freed or not")]
    public class IsMinkusFreeAction : FsmStateAction
    {
        /// <summary>
        /// The event to invoke if Minkus was freed
        /// </summary>
        [Tooltip("The event to invoke if Minkus was freed")]
        [RequiredField]
        public FsmEvent WasFreed;

        /// <summary>
        /// The event to invoke if Minkus was not freed
        /// </summary>
        [Tooltip("The event to invoke if Minkus was not freed")]
        [RequiredField]
        public FsmEvent WasNotFreed;

        /// <summary>
        /// Executed when entering the state of the FSM
        /// </summary>
        public override void OnEnter()
        {
            if (ReaderManager.CurrentReader.Settings.IsMinkusPuzzleComplete)
            {
                this.Fsm.Event(this.WasFreed);
            }
            else
            {
                this.Fsm.Event(this.WasNotFreed);
            }
        }
    }
}
