/*
 * Automatically advances a text reveal after a delay. While this component is enabled, it listens
 * for next and previous click events. On each event it starts a timed coroutine for every
 * AutoPlayButtons entry whose group ID equals the manager's current group. When the wait ends, it
 * sends NextRevealEventName to the manager's FSM, but only if that group is still current.
 */
using System.Collections.Generic;
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.EventSystem.Events;
using UnityEngine;
using PRIVARA.Common.UnityLogger;

public class AutoPlayTextRevealButton : MonoBehaviour
{
    public List<WaitTimeForNextTextRevealData> AutoPlayButtons;
    public string NextRevealEventName = "Next";

    void OnEnable()
    {
        this.AddListener<NextTextRevealClicked>(HandlePageChange);
        this.AddListener<PreviousTextRevealClicked>(HandlePageChange);
    }

    void OnDisable()
    {
        this.RemoveListener<NextTextRevealClicked>(HandlePageChange);
        this.RemoveListener<PreviousTextRevealClicked>(HandlePageChange);
    }

    private void HandlePageChange(object sender, BaseEvent baseEvent)
    {
        foreach (WaitTimeForNextTextRevealData autoPlayButton in this.AutoPlayButtons)
        {
            // Each matching entry starts its own coroutine, so two entries with the same group
            // give two timers.
            int currentId = TextRevealManager.Instance.CurrentTextRevealGroupID;
            if (currentId == autoPlayButton.TextRevealGroupId)
            {
                StartCoroutine(BeginWait(currentId, autoPlayButton.WaitTime));
            }
        }
    }

    private System.Collections.IEnumerator BeginWait(int expectedCurrentGroupID, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        // Stale timers do nothing: with group 3 and a 5 second wait, a click to group 4 after 2
        // seconds makes this check fail.
        if (TextRevealManager.Instance.CurrentTextRevealGroupID == expectedCurrentGroupID)
        {
            TextRevealManager.Instance.ManagingFSM.Fsm.Event(this.NextRevealEventName);
        }
    }
}
