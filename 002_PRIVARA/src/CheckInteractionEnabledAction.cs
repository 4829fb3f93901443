/// <summary>
/// Check and validates if interaction matches an expected value
/// </summary>
[HutongGames.PlayMaker.ActionCategory("Account")]
[HutongGames.PlayMaker.Tooltip("Check and validates if interaction matches an expected value")]
public class CheckInteractionEnabledAction : HutongGames.PlayMaker.FsmStateAction
{
    /// <summary>
    /// The event to invoke if the setting is set to true
    /// </summary>
    [HutongGames.PlayMaker.RequiredField]
    [HutongGames.PlayMaker.Tooltip("The event to invoke if the setting is set to true")]
    public HutongGames.PlayMaker.FsmEvent WhenTrue;

    /// <summary>
    /// The event to invoke if the setting is set to false
    /// </summary>
    [HutongGames.PlayMaker.Tooltip("The event to invoke if the setting is set to false")]
    public HutongGames.PlayMaker.FsmEvent WhenFalse;

    /// <summary>
    /// Executed when entering the state of the FSM
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        // Sends an event in both branches and never calls Finish, so the state's transitions must
        // come from these events.
        if (PRIVARA.iBook.ReaderManager.CurrentReader.IsInteractionEnabled)
        {
            this.Fsm.Event(this.WhenTrue);
        }
        else
        {
            this.Fsm.Event(this.WhenFalse);
        }
    }
}
