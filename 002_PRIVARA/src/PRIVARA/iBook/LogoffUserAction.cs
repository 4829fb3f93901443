namespace PRIVARA.iBook {

    using HutongGames.PlayMaker;
    using PRIVARA.Common.EventSystem;
    using PRIVARA.Common.EventSystem.Events;
    using PRIVARA.iBook;

    public class LogoffUserAction : FsmStateAction
    {
        /// <summary>
        /// Executed when entering the state of the FSM
        /// </summary>
        public override void OnEnter()
        {
            // Finishes only when the unlink call reports back, whether it succeeded or failed.
            ReaderManager.UnlinkAccount(OnFinish, OnLogOutFailed);
        }

        /// <summary>
        /// Finishes the action.
        /// </summary>
        /// <param name="response">The response.</param>
        public void OnFinish(Client.Networking.Models.ResponseMessage response)
        {
            this.Finish();
        }
        
        public void OnLogOutFailed(Client.Networking.Models.ResponseMessage response)
        {
            // Both outcomes finish the action. Only a failure also posts an event to listeners.
            this.Finish();

            // log out failed, notify listeners
            this.Owner.PostEvent(new LogedOutOnFailEvent());
        }
    }
}
