/*
 * Logs the click and sends a tell-a-friend analytics event with the current reader's id. It then
 * opens the share flow through the feedback controller singleton and finishes.
 */
using HutongGames.PlayMaker;
using PRIVARA.Common;
using PRIVARA.Common.BI;
using PRIVARA.Common.UnityLogger;
using PRIVARA.iBook;

/// <summary>
/// Opens the Tell a friend dialog
/// </summary>
[ActionCategory("Web")]
[Tooltip("Open the Share window (with BI)")]
public class ShareAction : FsmStateAction
{
    public override void OnEnter()
    {
        PRIVARADebug.Log("ShareAction");
        TRCBI.SendTellAFriendClicked(ReaderManager.CurrentReader.ReaderId);

        // The analytics event is sent before this call.
        FeedbackController.Instance.TellAFriend();
        
        base.OnEnter();
        Finish();
    }
}
