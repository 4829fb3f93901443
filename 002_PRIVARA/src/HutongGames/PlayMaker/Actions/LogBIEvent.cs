/*
 * PlayMaker action that, on entering its state, sends a BI interaction named by BIEventName for
 * the current reader, then finishes at once.
 */
using PRIVARA.Common.BI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.ScriptControl)]
    [Tooltip("Sends a BI log event for an interaction named <BIEVentName>")]
    public class LogBIEvent : FsmStateAction
    {
        public string BIEventName;

        public override void OnEnter()
        {
            TRCBI.SendInteraction(BIEventName, PRIVARA.iBook.ReaderManager.CurrentReader.ReaderId);
			Finish();
        }
    }
}
