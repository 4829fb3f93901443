/*
 * Starts highlighting the current text reveal in the chosen color, finishing within the same
 * frame. Unless StopPreviousHighlight is cleared, it also stops the previous reveal's highlight.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityLogger;


namespace PRIVARA.Actions
{
    [ActionCategory("TextReveal")]
    [Tooltip("Starts highlighting the current visible textreveal")]

    public class PlayTextReveal : FsmStateAction
    {
        public FsmColor HighlightColor;
        public bool StopPreviousHighlight = true;

        public override void OnEnter()
        {
            Debug.Log("About to play text reveal");
            TextRevealManager.Instance.PlayTextReveal(HighlightColor.Value, TemporalSelection.Current);

            // The previous highlight is stopped only after the current one has started.
            if (StopPreviousHighlight)
            {
                TextRevealManager.Instance.StopTextReveal(TemporalSelection.Previous);
            }

            Finish();
        }

    }

}
