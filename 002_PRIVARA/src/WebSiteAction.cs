/*
 * Logs the configured URL and sends a visit-website analytics event with the current reader's id;
 * the inherited OnEnter then opens the page and finishes the action.
 */
using HutongGames.PlayMaker;
using PRIVARA.Common;
using PRIVARA.Common.BI;
using PRIVARA.Common.UnityLogger;
using PRIVARA.iBook;

/// <summary>
/// Opens the WebSite  webpage
/// </summary>
[ActionCategory("Web")]
[Tooltip("Open the WebSite (with BI)")]
public class WebSiteAction : OpenWebPageAction
{
    public override void OnEnter()
    {
        PRIVARADebug.Log(string.Format("WebSiteAction({0})", WebPageURL.Value));
        TRCBI.SendVisitWebsiteClicked(ReaderManager.CurrentReader.ReaderId);

        base.OnEnter();
    }
}
