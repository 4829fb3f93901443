/*
 * Dialog action that shows a download progress dialog, then finishes at once. After the base
 * OnEnter runs, it copies range, start value, step count and auto-fill settings from FSM variables
 * onto its DownloadDialogView.
 */
using UnityEngine;

using HutongGames.PlayMaker;

using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.Common.UnityHelpers.Extensions;

using PRIVARA.Common.UnityUISystem.UIComponents;

using PRIVARA.UISystem;

namespace PRIVARA.iBook.UI {
    /// <summary>
    /// Create a Dialog and show it.
    /// </summary>
    [ActionCategory("PRIVARA - UI")]
    [Tooltip("Create a dialog with a download progress and show it.")]
	public class ShowUIDownloadDialogAction : CommonShowUIDialogAction<DownloadDialogView, PRIVARA.Common.UnityUISystem.UIComponents.Slider.SliderDialogViewModel> {
        
        public FsmInt max;
        public FsmInt min;
        public FsmInt value;
        /// <summary>
        /// Field defaults give 100 steps and an auto-fill maximum of 1.0; Reset does not touch
        /// these.
        /// </summary>
        public FsmInt stepsCount = 100;
        
        public FsmFloat autoFillTime;
        public FsmFloat autoFillMaxPercentage = 1.0f;

        public override void Reset() {
            base.Reset();
            max = 10;
            min = 0;
            // The start value defaults to the range midpoint: (10 - 0) / 2 = 5.
            value = (max.Value - min.Value) / 2;
        }

        public override void OnEnter() {
            base.OnEnter();
            
            if(max != null) {
                UIView.maxSliderValue = max.Value;
            }
            if(min != null) {
                UIView.minSliderValue = min.Value;
            }
            if(value != null) {
                UIView.startSliderValue = value.Value;
            }

            // Each auto-fill setting is copied only when its FSM variable is set.
            if(autoFillTime != null) {
                UIView.autoFillTime = autoFillTime.Value;
            }
            if(stepsCount != null) {
                UIView.stepsCount = stepsCount.Value;
            }
            if(autoFillMaxPercentage != null) {
                UIView.autoFillMaxPercentage = autoFillMaxPercentage.Value;
            }

            Finish();
        }
	}
}
