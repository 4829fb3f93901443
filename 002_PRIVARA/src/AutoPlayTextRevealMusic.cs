/*
 * Advances a text reveal automatically once a named music track has played far enough. On each
 * next or previous reveal event, every list entry whose group ID matches the current group starts
 * a coroutine. The coroutine polls the current music every 0.05 seconds and then sends the
 * configured event to the reveal manager's FSM.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using PRIVARA.Common.EventSystem;
using PRIVARA.Common.EventSystem.Events;


public class AutoPlayTextRevealMusic : MonoBehaviour {

    private const float UPDATE_TIME = 0.05f;
    public List<WaitTimeForNextTextRevealData> AutoPlayButtons;
    public string musicName;
    public string nextRevealEventName = "Next";

    private void OnEnable()
    {
        this.AddListener<NextTextRevealClicked>( new EventCallback( this.HandlePageChange ) );
        this.AddListener<PreviousTextRevealClicked>( new EventCallback( this.HandlePageChange ) );
    }

    private void OnDisable()
    {
        this.RemoveListener<NextTextRevealClicked>( new EventCallback( this.HandlePageChange ) );
        this.RemoveListener<PreviousTextRevealClicked>( new EventCallback( this.HandlePageChange ) );
    }

    void HandlePageChange( System.Object sender, BaseEvent baseEvent)
    {
        foreach (WaitTimeForNextTextRevealData autoPlayButton in AutoPlayButtons)
        {
            int currentPage = TextRevealManager.Instance.CurrentTextRevealGroupID;
            if (currentPage == autoPlayButton.TextRevealGroupId)
                StartCoroutine( ChangePageOnMusic( musicName, autoPlayButton.WaitTime, currentPage ) );
        }
    }

    IEnumerator ChangePageOnMusic( string musicName, float waitTime, int expectedCurrentGroupID )
    {
        // Keeps waiting until the current music's audioID contains musicName and its audioTime
        // reaches waitTime. With waitTime 12 and audioTime 11.98, for example, it polls once more.
        while (!AudioController.GetCurrentMusic().audioID.Contains( musicName ) || AudioController.GetCurrentMusic().audioTime < waitTime)
        {
            yield return new WaitForSeconds( UPDATE_TIME );
        }

        // Does nothing if the group changed during the wait, so an old coroutine cannot advance a
        // later group.
        if(TextRevealManager.Instance.CurrentTextRevealGroupID == expectedCurrentGroupID)
            TextRevealManager.Instance.ManagingFSM.Fsm.Event( nextRevealEventName );
    }
}
