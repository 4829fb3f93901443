/*
 * PlayMaker action in the PRIVARA - UI category whose behaviour all comes from UIViewAction
 * specialised for CreditsView.
 */
using HutongGames.PlayMaker;

using PRIVARA.Common.UnityUISystem.UIComponents;
using PRIVARA.UISystem;

[ActionCategory("PRIVARA - UI")]
[Tooltip("Create a credits view and show it.")]
public class ShowCreditsViewAction : UIViewAction<CreditsView> { }
