/*
 * Shows the general dialog view through the shared dialog action and adds no behaviour of its own.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using PRIVARA.Common.UnityUISystem.UIComponents.Dialog;

namespace PRIVARA.UISystem
{
    [ActionCategory ("PRIVARA - UI")]
    [Tooltip ("Create a UI dialog and show it.")]        
    public class ShowUIDialogAction :
    CommonShowUIDialogAction<DialogView, DialogViewModel> { }
}
