/*
 * Pushes an integer into a SliderView's view model, either once on entry or, when everyFrame is
 * set, again on each frame while the state is active. OnEnter resolves and caches the view model,
 * and OnUpdate reuses it.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using PRIVARA.Common.UnityUISystem.UIComponents.Slider;

namespace PRIVARA.UISystem
{
    /// <summary>
    /// Set an UISlider properties values.
    /// </summary>
    [ActionCategory ("PRIVARA - UI")]
    [Tooltip ("Set an UISlider properties values.")]        
    public class SetUISliderAction : FsmStateAction
    {
        [Tooltip ("UISlider to be used.")]
        [RequiredField]
        [UIHint (UIHint.Variable)]
        [ObjectType (typeof (SliderView))]
        public FsmObject uiSliderView;
        
        [Tooltip ("Slider Value.")]
        public FsmInt value;
        
        [Tooltip ("Update Slider every frame?")]
        public FsmBool everyFrame;
        
        /// <summary>
        /// Cached by OnEnter. It stays null when the view could not be resolved.
        /// </summary>
        private SliderViewModel _sliderViewModel;

        public override void OnEnter ()
        {
            base.OnEnter ();
            if (uiSliderView == null) {
                Finish ();
                return;
            }
            SliderView sliderView = uiSliderView.Value as SliderView;
            _sliderViewModel = sliderView != null ? sliderView.ViewModel : null;
            if (_sliderViewModel == null) {
                Finish ();
                return;
            }
            _sliderViewModel.Value = value.Value;
            // Not finishing keeps OnUpdate running, and it re-reads value, so a changing FSM
            // variable moves the slider.
            if (!everyFrame.Value) {
                Finish();
            }
        }

        public override void OnUpdate() {
            if (_sliderViewModel != null) {
                _sliderViewModel.Value = value.Value;
            }
        }
    }
}
