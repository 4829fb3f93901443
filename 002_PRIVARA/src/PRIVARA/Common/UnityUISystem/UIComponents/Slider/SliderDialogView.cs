/*
 * After the base Start runs, copies the inspector-set maximum, minimum and starting values into
 * the view model's slider.
 */
using PRIVARA.Common.UnityUISystem.UIComponents.Dialog;

namespace PRIVARA.Common.UnityUISystem.UIComponents.Slider
{
    public class SliderDialogView : CommonDialogView<SliderDialogViewModel>
    {
        public int maxSliderValue;
        public int minSliderValue;
        public int startSliderValue;

        protected override void Start()
        {
            base.Start();

            ViewModel.Slider.MaxValue = maxSliderValue;
            ViewModel.Slider.MinValue = minSliderValue;
            ViewModel.Slider.Value = startSliderValue;
        }
    }
}
