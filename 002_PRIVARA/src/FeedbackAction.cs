/*
 * Logs the click and sends a feedback analytics event with the current reader's id. It then asks
 * the feedback controller singleton to send feedback and finishes in the same frame.
 */
using HutongGames.PlayMaker;
using PRIVARA.Common;
using PRIVARA.Common.BI;
using PRIVARA.Common.UnityLogger;
using PRIVARA.iBook;

/// <summary>
/// Opens the Feedback  dialog
/// </summary>
[ActionCategory("Web")]
[Tooltip("Open the Feedback window (with BI)")]
public class FeedbackAction : FsmStateAction
{
    public override void OnEnter()
    {
        PRIVARADebug.Log("FeedbackAction");
        TRCBI.SendSubmitFeedbackClicked(ReaderManager.CurrentReader.ReaderId);

        FeedbackController.Instance.SendFeedback();
        
        base.OnEnter();

        // The action completes right after the feedback call is made.
        Finish();
    }
}
