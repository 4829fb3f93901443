/*
 * Draws two large test buttons that send tell-a-friend and feedback requests through the shared
 * FeedbackController instance.
 */
using UnityEngine;

[RequireComponent(typeof(FeedbackController))]
public class FeedbackTestGUI : MonoBehaviour
{
    public string TellFriendEmailAddress;
    private MailItem _mailTo;
    void OnGUI()
    {
        if (GUILayout.Button("Tell Friend!",
            GUILayout.Width(300), GUILayout.Height(300)))
        {
            Debug.Log("MailToGUI.OnGUI - Tell a friend!");

            // Calls go through the static Instance, not through the controller that the attribute
            // places on this object.
            FeedbackController.Instance.TellAFriend();
        }

        if (GUILayout.Button("Feedback!",
            GUILayout.Width(300), GUILayout.Height(300)))
        {
            Debug.Log("MailToGUI.OnGUI - Send Feedback!");

            FeedbackController.Instance.SendFeedback();
        }
    }
}
