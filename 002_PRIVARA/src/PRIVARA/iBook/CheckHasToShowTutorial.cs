namespace PRIVARA.iBook
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Check and set to false if the tutorial has to show.
    /// </summary>
    [ActionCategory("Account")]
    [Tooltip("Check and set to false if the tutorial has to show.")]
    public class CheckHasToShowTutorial : FsmStateAction
    {
        //// The event to invoke if the Tutorial has to show.

        public FsmEvent onShowTutorial;

        //// The event to invoke when the boolean property HasToShowTutorial is set to false.

        public FsmEvent onDoNotShowTutorial;
        
        //// Do reset once the check is performed.

        public FsmBool doReset;

        /// <summary>
        /// Check and set to false if the tutorial has to show.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();

            // The event is sent before the optional reset, so the branch is chosen from the value
            // as it was on entry.
            if (ReaderManager.CurrentReader.Settings.HasToShowTutorial)
            {
                this.Fsm.Event(this.onShowTutorial);
            }
            else
            {
                this.Fsm.Event(this.onDoNotShowTutorial);
            }

            // With doReset on, the tutorial shows only once for this reader.
            if (doReset.Value)
            {
                ReaderManager.CurrentReader.Settings.HasToShowTutorial = false;
            }

            this.Finish();
        }
    }
}
