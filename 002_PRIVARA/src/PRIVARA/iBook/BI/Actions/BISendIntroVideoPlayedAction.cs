/*
 * PlayMaker action in the BI category that, on state entry, sends an intro-video-played BI event
 * for the current reader and finishes immediately.
 */
using HutongGames.PlayMaker;

using PRIVARA.Common.BI;

namespace PRIVARA.iBook.BI.Actions
{
    [ActionCategory("BI")]
    [Tooltip("Sends an IntroVideoPlayed BI event.")]
    public class BISendIntroVideoPlayedAction : FsmStateAction
    {
        #region Public Methods
        public override void OnEnter()
        {
            base.OnEnter();

            TRCBI.SendIntroVideoPlayed(ReaderManager.CurrentReader.ReaderId);
            Finish();
        }
        #endregion
    }
}
