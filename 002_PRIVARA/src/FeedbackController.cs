/*
 * Holds two editable mail items, one preset with a feedback subject and one for telling a friend,
 * and passes each to a mail service when its send method is called; Instance points at the last
 * controller to wake.
 */
using PRIVARA.Common.UnityLogger;
using UnityEngine;

/// <summary>
/// Sends the feedback mail and the tell-a-friend mail through the mail service it creates.
/// </summary>
public class FeedbackController : MonoBehaviour
{
    public static FeedbackController Instance { get; private set; }

    public MailItem feedbackMail = new MailItem { Subject = "Feedback" };
    public MailItem tellAFriendMail = new MailItem();

    private IMailService _mailService;

    private void Awake()
    {
        Instance = this;
        // Both send methods call this service, so they need Awake to have run first.
        _mailService = new MailToService();
    }

    public void SendFeedback()
    {
        PRIVARADebug.Log("FeedbackController.SendFeedback", LogLevel.Info, "Sending feedback to '{0}'.", feedbackMail.To);
        _mailService.Send(feedbackMail);
    }

    public void TellAFriend()
    {
        PRIVARADebug.Log("FeedbackController.TellAFriend", LogLevel.Info, "Telling a friend.");
        _mailService.Send(tellAFriendMail);
    }
}
