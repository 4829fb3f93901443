/*
 * PlayMaker state action that keeps its state running until a LoadingPageEventFromNavigation
 * arrives, then finishes. It listens only while the state is active: it registers on entry and
 * unregisters on exit.
 */
using HutongGames.PlayMaker;
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.EventSystem.Events;

[ActionCategory("PageNavigation")]
[Tooltip("LoadingPageEventAction - Listens to OnLoadPageEvent and Finish() on event.")]
public class LoadingPageFromNavigationAction : FsmStateAction
{
    public override void OnEnter()
    {
        this.AddListener<LoadingPageEventFromNavigation>(OnLoadPageEvent);
    }

    public override void OnExit()
    {
        this.RemoveListener<LoadingPageEventFromNavigation>(OnLoadPageEvent);
    }

    private void OnLoadPageEvent(object sender, BaseEvent receivedevent)
    {
        Finish();
    }
}
