/*
 * Copies the inspector-set maxValue, minValue and startValue into the view model once, in Start
 * after base.Start.
 */
using PRIVARA.Common.UnityUISystem.Core;
using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.UIComponents.Slider
{
	public class SliderView : UIView<SliderViewModel> 
	{
		public int maxValue;
		public int minValue;
		public int startValue;
	
		protected override void Start()
		{
			base.Start();
	
			ViewModel.MaxValue = maxValue;
			ViewModel.MinValue = minValue;
			ViewModel.Value = startValue;
		}
	}
}
