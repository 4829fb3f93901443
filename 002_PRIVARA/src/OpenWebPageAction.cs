/*
 * Opens WebPageURL with Application.OpenURL on state entry and finishes. Derived actions add
 * logging and analytics before calling this.
 */
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Opens a webpage
/// </summary>
[ActionCategory("Web")]
[Tooltip("Loads the specified WebPage")]
public class OpenWebPageAction : FsmStateAction
{
    [Tooltip("When set to true. It will load the first page")]
    public FsmString WebPageURL;
    
    public override void OnEnter()
    {
        // The URL is read once, on entry.
        Application.OpenURL(WebPageURL.Value);
        Finish();
    }
}
