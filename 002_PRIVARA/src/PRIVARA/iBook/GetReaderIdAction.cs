namespace PRIVARA.iBook {
    using HutongGames.PlayMaker;
    using PRIVARA.iBook;

    /// <summary>
    /// Gets the current readerID
    /// </summary>
    [ActionCategory("Account")]
    [Tooltip("Gets the current readerID")]
    public class GetReaderIdAction : FsmStateAction
    {
        /// <summary>
        /// The current Readers ID
        /// </summary>
        [UIHint(UIHint.Variable)]
        public FsmInt GetCurrentReaderId;
        
        /// <summary>
        /// Executed when entering the state of the FSM
        /// </summary>
        public override void OnEnter()
        {
            // Reads the current reader once on entry. It is not kept up to date afterwards.
            GetCurrentReaderId.Value = ReaderManager.CurrentReader.ReaderId;
            Finish();
        }
    }
}
