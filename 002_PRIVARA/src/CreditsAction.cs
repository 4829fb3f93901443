/*
 * Logs the configured URL and sends a credits-clicked analytics event with the current reader's
 * id; the inherited OnEnter then opens the page and finishes the action.
 */
using HutongGames.PlayMaker;
using PRIVARA.Common;
using PRIVARA.Common.BI;
using PRIVARA.Common.UnityLogger;
using PRIVARA.iBook;

/// <summary>
/// Opens the Credits webpage
/// </summary>
[ActionCategory("Web")]
[Tooltip("Open the WebSite (with BI)")]
public class CreditsAction : OpenWebPageAction
{
    public override void OnEnter()
    {
        PRIVARADebug.Log(string.Format("CreditsAction({0})", WebPageURL.Value));
        TRCBI.SendCreditsClicked(ReaderManager.CurrentReader.ReaderId);

        base.OnEnter();
    }
}
