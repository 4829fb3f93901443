/*
 * Sets the progress slider inside a download dialog once from an FSM integer, then finishes. The
 * view model is reached through the object variable. A missing or wrongly typed view ends the
 * action without any change.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using PRIVARA.Common.UnityUISystem.UIComponents.Slider;

namespace PRIVARA.iBook.UI
{
    /// <summary>
    /// Set a dialog with a download progress properties values.
    /// </summary>
    [Tooltip ("Set a dialog with a download progress properties values.")]
    [ActionCategory ("PRIVARA - UI")]
    public class SetUIDownloadDialogAction : FsmStateAction
    {
        [UIHint (UIHint.Variable)]
        [Tooltip ("UISlider to be used.")]
        [RequiredField]
        [ObjectType( typeof (DownloadDialogView))]        
        public FsmObject uiDownloadView;
        
        [Tooltip ("Slider Value.")]
        public FsmInt value;

        public override void OnEnter ()
        {
            base.OnEnter ();
            // Value is tested for null before the as cast, and a value of a different type also
            // gives null.
            var v = null != uiDownloadView.Value ? (uiDownloadView.Value as DownloadDialogView) : null;
            var viewModel = (v != null) ? v.ViewModel : null;

            if (viewModel == null) {
                Finish ();
                return;
            }

            // The slider lives inside the dialog's view model, so the value goes to
            // viewModel.Slider rather than to a standalone SliderView.
            viewModel.Slider.Value = this.value.Value;
            Finish ();
        }
    }
}
