/*
 * PlayMaker action that starts a new Giggle Pigs game on the BI controller registered under
 * miniGameName, passing characterName so it is stored with that game's data, then finishes on
 * entry.
 */
using HutongGames.PlayMaker;

using PRIVARA.Common.BI;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.iBook.BI.Actions
{
    [ActionCategory("BI")]
    [Tooltip("Starts a new Giggle Pigs Game BI session.")]
    public class BIStartNewGigglePigsGameAction : FsmStateAction
    {
        #region Public Fields
        [RequiredField]
        public FsmString miniGameName;
        [RequiredField]
        public FsmString characterName;
        #endregion

        #region Public Methods
        public override void OnEnter()
        {
            base.OnEnter();

            // The cast yields null both for an unknown name and for a controller of another type,
            // and either case only logs a warning.
            var controller = PRIVARAMiniGameBI.GetInstanceByMiniGameName(miniGameName.Value) as GigglePigsGameBI;

            if (controller == null)
            {
                PRIVARADebug.Log("BIStartNewGigglePigsGameAction.OnEnter", LogLevel.Warning,
                    "No Mini Game BI controller was found with name: {0}", miniGameName.Value);
            }
            else
            {
                controller.StartNewGame(characterName.Value);
            }

            Finish();
        }
        #endregion
    }
}
