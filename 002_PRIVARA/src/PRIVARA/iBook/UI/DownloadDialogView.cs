/*
 * A slider dialog that can fill its slider on its own over time. When autoFillTime and stepsCount
 * are both positive, Start computes a target value and a whole-number increment. It then runs
 * AutoFill every autoFillTime / stepsCount seconds while the dialog is on screen and cancels it
 * when the dialog leaves the screen. Fill jumps straight to the maximum.
 */
using PRIVARA.Common.UnityUISystem.UIComponents.Slider;
using PRIVARA.Common.UnityUISystem.Core;
using UnityEngine;

namespace PRIVARA.iBook.UI
{
    public class DownloadDialogView : SliderDialogView
    {
        public float autoFillTime = 0.0f;
        public int stepsCount = 100;
        [Range(0.0f, 1.0f)] public float autoFillMaxPercentage = 1.0f;

        private int _stepValue;
        private int _autoFillMaxValue;

        protected override void Start()
        {
            base.Start();

            if (autoFillTime > 0.0f && stepsCount > 0)
            {
                float stepTime = autoFillTime / stepsCount;
                // The target is MinValue plus a fraction of the range. With min 0, max 100 and
                // 0.5, it is 50.
                _autoFillMaxValue = ViewModel.Slider.MinValue + (int)(autoFillMaxPercentage * (ViewModel.Slider.MaxValue - ViewModel.Slider.MinValue));
                // Integer division of the target, not the range. With target 50 and 100 steps this
                // gives 0, which the clamp raises to 1, so filling takes 50 ticks instead of 100.
                _stepValue = _autoFillMaxValue / stepsCount;
                _stepValue = Mathf.Clamp(_stepValue, 1, _autoFillMaxValue);
                
                // Covers the case where the dialog is already enabled when Start runs; later
                // showings start the timer from the on-screen handler.
                if(UIObject.State == ObjectState.Enabled)
                {
                    InvokeRepeating("AutoFill", stepTime, stepTime);
                }

                UIObject.OnUISystemObjectOnScreen += (UISystemObject uiObject) =>
                {
                    InvokeRepeating("AutoFill", stepTime, stepTime);
                };

                UIObject.OnUISystemObjectOffScreen += (UISystemObject uiObject) =>
                {
                    CancelInvoke("AutoFill");
                };
            }
        }

        void AutoFill()
        {
            ViewModel.Slider.Value += _stepValue;
            // The last step can overshoot the target by less than one step, so the stop check uses
            // greater-or-equal rather than equality.
            if (ViewModel.Slider.Value >= _autoFillMaxValue)
            {
                CancelInvoke("AutoFill");
            }
        }

        protected void Fill()
        {
            ViewModel.Slider.Value = ViewModel.Slider.MaxValue;
        }
    }
}
