/*
 * PlayMaker action that, while its state is active, turns the event system's text reveal Next,
 * Previous and none-available events into the FSM events chosen in the editor. Listeners are added
 * on entering the state and removed on exit, so only an active state reacts. Next and Previous
 * events are filtered by group number unless AnyTextReveal is true.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityHelpers.Extensions;
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.EventSystem.Events;
using PRIVARA.Common.UnityLogger;

[ActionCategory("TextReveal")]
[Tooltip("Listens for either Next or Previous text reveal being clicked")]
public class ListenForTextRevealEvent : FsmStateAction
{
    [Tooltip("Limits the event to certain textreveal groupIds. First GroupID is 0. To use this correctly, set the value to represent the group of the currently visible textreveal. So if its excpected to work when you click Next/Prev when group X is visible, than this variable should be set to X ")]
    public int TextRevealGroup;
    
	public FsmEvent OnNextClicked;
	public FsmEvent OnPreviousClicked;
	public FsmEvent OnNoTextReveals;

    [Tooltip("When set as true, it ignores any value set in the textRevealGroup")]
	public FsmBool AnyTextReveal = true;

	public override void OnEnter()
	{
        base.OnEnter();
        
        this.AddListener<NextTextRevealClicked>(NextEventInvoked);
        this.AddListener<PreviousTextRevealClicked>(PreviousEventInvoked);
        this.AddListener<NoTextRevealsAvailable>(NoTextReveals);

	}

	public override void OnExit()
	{
		base.OnExit();

		this.RemoveListener<NextTextRevealClicked>(NextEventInvoked);
		this.RemoveListener<PreviousTextRevealClicked>(PreviousEventInvoked);
		this.RemoveListener<NoTextRevealsAvailable>(NoTextReveals);
	}

    

    void NextEventInvoked(object sender, BaseEvent baseEvent)
    {
        NextTextRevealClicked newEvent = baseEvent as NextTextRevealClicked;

        // A Next event must carry the group after the visible one. With TextRevealGroup 2, only
        // events for group 3 pass, unless AnyTextReveal is set.
        int increment = TextRevealGroup + 1;
      
        if (newEvent.TextRevealGroup == increment || AnyTextReveal.Value)
        {
            Fsm.Event(OnNextClicked);
        }
    }

    void PreviousEventInvoked(object sender, BaseEvent baseEvent)
    {
        PreviousTextRevealClicked newEvent = baseEvent as PreviousTextRevealClicked;
        // Previous mirrors this one group down: with TextRevealGroup 2, only group 1 events pass.
        int decreement = TextRevealGroup - 1;
        if (newEvent.TextRevealGroup == decreement || AnyTextReveal.Value)
        {
            Fsm.Event(OnPreviousClicked);
        }

    }

	void NoTextReveals(object sender , BaseEvent baseEvent) 
	{
		Fsm.Event(OnNoTextReveals);
	}

}
