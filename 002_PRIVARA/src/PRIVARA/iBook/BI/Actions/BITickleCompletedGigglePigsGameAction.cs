/*
 * PlayMaker action that reports one completed tickle to the Giggle Pigs BI controller registered
 * under miniGameName, which records the seconds since the previous tickle, then finishes
 * immediately.
 */
using HutongGames.PlayMaker;

using PRIVARA.Common.BI;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.iBook.BI.Actions
{
    [ActionCategory("BI")]
    [Tooltip("Sends a Giggle Pigs tickle completed BI.")]
    public class BITickleCompletedGigglePigsGameAction : FsmStateAction
    {
        #region Public Fields
        [RequiredField]
        public FsmString miniGameName;
        #endregion

        #region Public Methods
        public override void OnEnter()
        {
            base.OnEnter();

            // Without a matching GigglePigsGameBI the tickle is not recorded, and only a warning
            // is logged.
            var controller = PRIVARAMiniGameBI.GetInstanceByMiniGameName(miniGameName.Value) as GigglePigsGameBI;
            
            if (controller == null)
            {
                PRIVARADebug.Log("BITickleCompletedGigglePigsGameAction.OnEnter", LogLevel.Warning,
                    "No Mini Game BI controller was found with name: {0}", miniGameName.Value);
            }
            else
            {
                controller.TickleCompleted();
            }

            Finish();
        }
        #endregion
    }
}
