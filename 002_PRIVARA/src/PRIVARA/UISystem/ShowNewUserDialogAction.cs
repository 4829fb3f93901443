/*
 * Shows a new-user dialog through the shared dialog action, typed to the new-user view and its
 * view model.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using PRIVARA.Common.UnityUISystem.UIComponents.Dialog;

namespace PRIVARA.UISystem
{
    [ActionCategory ("PRIVARA - UI")]
    [Tooltip ("Create a NewUserDialogView and show it.")]
    public class ShowNewUserDialogAction :
    CommonShowUIDialogAction<NewUserDialogView, NewUserDialogViewModel> { }
}
