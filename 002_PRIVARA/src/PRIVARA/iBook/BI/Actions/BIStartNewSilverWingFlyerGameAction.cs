/*
 * PlayMaker action that asks the Silver Wing Flyer BI controller registered under miniGameName to
 * start a new game session, then finishes as soon as the state is entered.
 */
using HutongGames.PlayMaker;

using PRIVARA.Common.BI;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.iBook.BI.Actions
{
    [ActionCategory("BI")]
    [Tooltip("Starts a new Silver Wing Flyer Game BI session.")]
    public class BIStartNewSilverWingFlyerGameAction : FsmStateAction
    {
        #region Public Fields
        [RequiredField]
        public FsmString miniGameName;
        #endregion

        #region Public Methods
        public override void OnEnter()
        {
            base.OnEnter();

            // Null covers both an unregistered name and a controller that is not a
            // SilverWingFlyerGameBI, and either is just logged.
            var controller = PRIVARAMiniGameBI.GetInstanceByMiniGameName(miniGameName.Value) as SilverWingFlyerGameBI;

            if (controller == null)
            {
                PRIVARADebug.Log("BIStartNewSilverWingFlyerGameAction.OnEnter", LogLevel.Warning,
                    "No Mini Game BI controller was found with name: {0}", miniGameName.Value);
            }
            else
            {
                controller.StartNewGame();
            }

            Finish();
        }
        #endregion
    }
}
