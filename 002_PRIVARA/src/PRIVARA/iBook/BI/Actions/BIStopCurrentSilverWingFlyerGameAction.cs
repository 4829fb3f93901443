/*
 * PlayMaker action that ends the current Silver Wing Flyer game on the BI controller registered
 * under miniGameName, passing the final score and the exit mode set in the state's fields, then
 * finishes on entry.
 */
using HutongGames.PlayMaker;

using PRIVARA.Common.BI;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.iBook.BI.Actions
{
    [ActionCategory("BI")]
    [Tooltip("Stops the current Silver Wing Flyer Game BI session.")]
    public class BIStopCurrentSilverWingFlyerGameAction : FsmStateAction
    {
        #region Public Fields
        [RequiredField]
        public FsmString miniGameName;
        [RequiredField]
        public FsmInt score;
        [RequiredField]
        public SilverWingFlyerExitMode exitMode;
        #endregion

        #region Public Methods
        public override void OnEnter()
        {
            base.OnEnter();

            // Null here covers both an unregistered name and a controller that is not a
            // SilverWingFlyerGameBI, and either is logged as a warning.
            var controller = PRIVARAMiniGameBI.GetInstanceByMiniGameName(miniGameName.Value) as SilverWingFlyerGameBI;

            if (controller == null)
            {
                PRIVARADebug.Log("BIStopCurrentSilverWingFlyerGameAction.OnEnter", LogLevel.Warning,
                    "No Mini Game BI controller was found with name: {0}", miniGameName.Value);
            }
            else
            {
                controller.StopCurrentGame(score.Value, exitMode);
            }
            
            Finish();
        }
        #endregion
    }
}
