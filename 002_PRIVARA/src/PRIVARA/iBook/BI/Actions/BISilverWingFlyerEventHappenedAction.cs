/*
 * PlayMaker action that forwards the chosen Silver Wing Flyer event to the BI controller
 * registered under miniGameName, where it raises one per-game counter, then finishes right away.
 */
using HutongGames.PlayMaker;

using PRIVARA.Common.BI;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.iBook.BI.Actions
{
    [ActionCategory("BI")]
    [Tooltip("Sends a BI event that happened during a Silver Wing Flyer Game session.")]
    public class BISilverWingFlyerEventHappenedAction : FsmStateAction
    {
        #region Public Fields
        [RequiredField]
        public FsmString miniGameName;
        [RequiredField]
        public SilverWingFlyerEvent eventType;
        #endregion

        #region Public Methods
        public override void OnEnter()
        {
            base.OnEnter();

            // An unknown name or a controller of another game type gives null, so the event is
            // dropped with only a warning.
            var controller = PRIVARAMiniGameBI.GetInstanceByMiniGameName(miniGameName.Value) as SilverWingFlyerGameBI;

            if (controller == null)
            {
                PRIVARADebug.Log("BISilverWingFlyerEventHappenedAction.OnEnter", LogLevel.Warning,
                    "No Mini Game BI controller was found with name: {0}", miniGameName.Value);
            }
            else
            {
                controller.EventHappened(eventType);
            }

            Finish();
        }
        #endregion
    }
}
