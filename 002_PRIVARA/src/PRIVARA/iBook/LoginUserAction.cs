namespace PRIVARA.iBook {

    using HutongGames.PlayMaker;
    using PRIVARA.iBook;

    public class LoginUserAction : FsmStateAction
    {
        /// <summary>
        /// Loads the gusest user.
        /// </summary>
        [RequiredField]
        public FsmBool LoadGuest;
        
        /// <summary>
        /// Loads the current user.
        /// </summary>
        [RequiredField]
        public FsmBool LoadCurrent;

        /// <summary>
        /// Executed when entering the state of the FSM
        /// </summary>
        public override void OnEnter()
        {
            // LoadCurrent takes priority over LoadGuest. If neither is set, the current reader is
            // left unchanged.
            if (LoadCurrent.Value)
            {
                ReaderManager.SetCurrentReader(NewAccountSession.Instance.ProfileName);
            }
            else if (LoadGuest.Value)
            {
                ReaderManager.SetGuestReader();
            }

            this.Finish();
        }
    }
}
