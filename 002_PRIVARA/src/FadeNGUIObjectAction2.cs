/*
 * Fades an NGUI widget's alpha between two configurable values, hiddenFadeValue and
 * visibleFadeValue. OnEnter resolves the widget from an FSM object variable, resets the timer and
 * writes the start alpha. Each OnUpdate advances the timer, lerps between the two values, writes
 * the alpha and checks for completion.
 */
using UnityEngine;

/// <summary>
/// Fades in or fades out a selected NGUI object.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("PRIVARA - Fade")]
[HutongGames.PlayMaker.Tooltip("Fades in or fades out a selected NGUI object.")]
public class FadeNGUIObjectAction2 : HutongGames.PlayMaker.FsmStateAction
{
    [HutongGames.PlayMaker.RequiredField]
    [HutongGames.PlayMaker.Tooltip("Fade in or Fade out")]
    public FadeType fadeType;

    [HutongGames.PlayMaker.Tooltip("The NGUI object to fade")]
    [HutongGames.PlayMaker.ObjectType(typeof(UIWidget))]
    [HutongGames.PlayMaker.RequiredField]
    public HutongGames.PlayMaker.FsmObject objectToFade;

    [HutongGames.PlayMaker.RequiredField]
    [HutongGames.PlayMaker.Tooltip("The fade duration in game seconds (per frame duration).")]
    public HutongGames.PlayMaker.FsmFloat duration;

    /// <summary>
    /// Alpha for the hidden end. A fade in starts here and a fade out ends here. The editor slider
    /// limits it to 0..1.
    /// </summary>
    [HutongGames.PlayMaker.HasFloatSlider(0.0f, 1.0f)]
    public float hiddenFadeValue = 0.0f;

    [HutongGames.PlayMaker.HasFloatSlider(0.0f, 1.0f)]
    public float visibleFadeValue = 1.0f;

    private UIWidget _widgetToFade;

    private float elapsedTime;

    public override void Reset()
    {
        this.objectToFade = null;
        this.fadeType = FadeType.FadeIn;
        this.elapsedTime = 0.0f;
    }

    public override void OnEnter()
    {
        this.elapsedTime = 0.0f;

        // Resolved once per entry. If the variable does not hold a UIWidget, the cast yields null.
        this._widgetToFade = objectToFade.Value as UIWidget;

        SetInitialValues();
    }

    public override void OnUpdate()
    {
        this.elapsedTime += Time.deltaTime;
        UpdateValueAndCheckReady();
    }

    private float GetFadeValue
    {
        get
        {
            // With a hidden value of 0.2, a visible value of 0.8 and half the duration gone, a
            // fade in gives 0.5. Lerp clamps the fraction, so once the duration has passed the
            // value stops moving.
            return fadeType == FadeType.FadeIn ? Mathf.Lerp(hiddenFadeValue, visibleFadeValue, elapsedTime / duration.Value)
                : Mathf.Lerp(visibleFadeValue, hiddenFadeValue, elapsedTime / duration.Value);
        }
    }

    private void SetInitialValues()
    {
        float initialAlpha = fadeType == FadeType.FadeIn ? hiddenFadeValue : visibleFadeValue;
        UpdateFadeValue(initialAlpha);
    }

    private void UpdateValueAndCheckReady()
    {
        float newFadeValue = GetFadeValue;

        UpdateFadeValue(newFadeValue);

        CheckReady(newFadeValue);
    }

    private void UpdateFadeValue(float fadeAmount)
    {
        this._widgetToFade.alpha = fadeAmount;
    }

    private void CheckReady(float fadeAmount)
    {
        // Completion compares the lerped alpha for equality with the configured end value of the
        // chosen direction.
        if (fadeType == FadeType.FadeIn && fadeAmount == visibleFadeValue || fadeType == FadeType.FadeOut && fadeAmount == hiddenFadeValue)
        {
            Finish();
        }
    }
}
