/*
 * Fades the labels of the current or previous text reveal in or out over a set duration, as a
 * PlayMaker action. On entry it fetches the labels from the text reveal manager and sets their
 * alpha to the starting value. Each update then advances the elapsed time, writes the interpolated
 * alpha to every label and finishes once the end value is reached. With no labels, it logs and
 * finishes without fading.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.Actions
{
    [ActionCategory("TextReveal")]
    [Tooltip("Fade the current/previous textreveals")]
    public class FadeTextRevealAction : FsmStateAction
    {
        private const float HIDDEN_FADE_VALUE = 0.0f;
        private const float VISIBLE_VALUE = 1.0f;

        float elapsedTime = 0;
        UIWidget[] UILabelsToFade;

        [Tooltip("The fade duration.")]
        [RequiredField]
        public FsmFloat duration;

        [Tooltip("Check to fade in, uncheck to fade out.")]
        [RequiredField]
        public FadeType fadeType;

        [Tooltip("The fade duration.")]
        [RequiredField]
        public TemporalSelection temporalSelection;

        #region Constructor
        public FadeTextRevealAction()
        {

        }
        #endregion

        #region MonoBehaviour Methods

        public override void OnEnter()
        {
            elapsedTime = 0;
            // temporalSelection picks whether the current or the previous text reveal's labels are
            // faded.
            UILabelsToFade = TextRevealManager.Instance.GetTextRevealChildLabels(temporalSelection, false);

            if (UILabelsToFade == null)
            {
                PRIVARADebug.Log("FadeTextRevealAction.OnEnter", Common.UnityLogger.LogLevel.Info, "No UILabels to fade");
                Finish();
                return;
            }

            SetInitialValues();
        }

        public override void OnUpdate()
        {
            elapsedTime += Time.deltaTime;
            UpdateValueAndCheckReady();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Elapsed time over duration drives the blend, and Lerp clamps it. With duration 2 and 0.5
        /// seconds elapsed, t is 0.25, giving alpha 0.25 when fading in and 0.75 when fading out.
        /// </summary>
        float GetFadeValue { get { return fadeType == FadeType.FadeIn ? Mathf.Lerp(HIDDEN_FADE_VALUE, VISIBLE_VALUE, elapsedTime / duration.Value) : Mathf.Lerp(VISIBLE_VALUE, HIDDEN_FADE_VALUE, elapsedTime / duration.Value); } }

        /// <summary>
        /// Set the fade value to the correct initial value. Fade-in starts at zero, fade-out starts at one.
        /// </summary>
        void SetInitialValues()
        {
            float fadeAmount = fadeType == FadeType.FadeIn ? HIDDEN_FADE_VALUE : VISIBLE_VALUE;
            UpdateFadeValue(fadeAmount);
        }

        void UpdateValueAndCheckReady()
        {
            float fadeAmount = GetFadeValue;
            UpdateFadeValue(fadeAmount);
            // The alpha is applied before the check, so the end value reaches the labels on the
            // finishing frame.
            CheckReady(fadeAmount);
        }

        void UpdateFadeValue(float fadeAmount)
        {
            foreach (var label in UILabelsToFade)
            {
                label.alpha = fadeAmount;
            }
        }

        void CheckReady(float fadeAmount)
        {
            // The exact comparisons work because Lerp returns the end value exactly once t is
            // clamped to 1.
            if (fadeType == FadeType.FadeIn && fadeAmount == VISIBLE_VALUE)
            {
                Finish();
            }
            else if (fadeType != FadeType.FadeIn && fadeAmount == HIDDEN_FADE_VALUE)
            {
                Finish();
            }
        }
        #endregion
    }

}
