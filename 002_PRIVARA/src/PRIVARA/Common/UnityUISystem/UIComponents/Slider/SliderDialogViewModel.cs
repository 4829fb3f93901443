/*
 * Extends the dialog view model with a single slider view model that is created with the instance
 * and exposed read-only.
 */
using EZData;
using PRIVARA.Common.UnityUISystem.UIComponents.Dialog;

namespace PRIVARA.Common.UnityUISystem.UIComponents.Slider
{
    public class SliderDialogViewModel : DialogViewModel
    {
        private readonly SliderViewModel _privateSlider = new SliderViewModel();

        public SliderViewModel Slider
        {
            get { return _privateSlider; }
        }
    }
}
