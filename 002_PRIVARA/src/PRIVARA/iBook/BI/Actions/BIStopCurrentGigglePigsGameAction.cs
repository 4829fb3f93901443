/*
 * PlayMaker action that stops the current Giggle Pigs game on the BI controller named by
 * miniGameName and hands over the score, which the controller records only when its stop succeeds.
 */
using HutongGames.PlayMaker;

using PRIVARA.Common.BI;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.iBook.BI.Actions
{
    [ActionCategory("BI")]
    [Tooltip("Stops the current Giggle Pigs Game BI session.")]
    public class BIStopCurrentGigglePigsGameAction : FsmStateAction
    {
        #region Public Fields
        [RequiredField]
        public FsmString miniGameName;
        [RequiredField]
        public FsmInt score;
        #endregion

        #region Public Methods
        public override void OnEnter()
        {
            base.OnEnter();

            // A name with no controller, or one bound to a different game type, leaves the game
            // running and logs a warning.
            var controller = PRIVARAMiniGameBI.GetInstanceByMiniGameName(miniGameName.Value) as GigglePigsGameBI;

            if (controller == null)
            {
                PRIVARADebug.Log("BIStopCurrentGigglePigsGameAction.OnEnter", LogLevel.Warning,
                    "No Mini Game BI controller was found with name: {0}", miniGameName.Value);
            }
            else
            {
                controller.StopCurrentGame(score.Value);
            }
            
            Finish();
        }
        #endregion
    }
}
