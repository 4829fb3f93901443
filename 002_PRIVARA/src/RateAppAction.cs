/*
 * Logs the click and sends a rate-me analytics event with the current reader's id. It then shows
 * the app rating prompt and finishes in the same frame.
 */
using HutongGames.PlayMaker;
using PRIVARA.Common;
using PRIVARA.Common.BI;
using PRIVARA.Common.UnityLogger;
using PRIVARA.iBook;

/// <summary>
/// Opens the AppRating prompt
/// </summary>
[ActionCategory("Web")]
[Tooltip("Show the RateApp prompt")]
public class RateAppAction : FsmStateAction
{
    /// <summary>
    /// Created once per action instance and reused every time the state is entered.
    /// </summary>
    private AppRating _appRating = new AppRating();

    public override void OnEnter()
    {
        PRIVARADebug.Log("RateAppAction");
        TRCBI.SendRateMeClicked(ReaderManager.CurrentReader.ReaderId);

        _appRating.ShowPrompt();
        
        base.OnEnter();
        Finish();
    }
}
