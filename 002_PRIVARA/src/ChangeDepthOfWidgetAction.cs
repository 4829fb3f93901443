/*
 * Sets a UI widget's depth from an FSM integer when the state is entered, then finishes in the
 * same frame.
 */
using HutongGames.PlayMaker;

/// <summary>
/// Changes the depth of a UI widget
/// </summary>
[ActionCategory("PRIVARA - UI")]
[Tooltip("Changes the depth of a UI widget")]
public class ChangeDepthOfWidgetAction : FsmStateAction
{
    [RequiredField]
    [Tooltip("The UI widget to change depth to")]
    public UIWidget widget;

    [Tooltip("The new deth to give to the UI widget")]
    [RequiredField]
    public FsmInt newDepth;

    public override void OnEnter()
    {
        // The value is read once on entry, so later changes to the variable do not reach the
        // widget.
        widget.depth = newDepth.Value;
        Finish();
    }
}
