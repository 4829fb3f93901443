/*
 * Shows a log-out dialog through the shared dialog action, typed to the log-out view and its view
 * model.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using PRIVARA.Common.UnityUISystem.UIComponents.Dialog;

namespace PRIVARA.UISystem
{
    [ActionCategory ("PRIVARA - UI")]
    [Tooltip ("Create a LogOutDialogView and show it.")]
    public class ShowLogOutDialogAction :
    CommonShowUIDialogAction<LogOutDialogView, LogOutDialogViewModel> { }
}
