/*
 * Fades an NGUI widget's alpha over a duration. OnEnter resets the timer and sets the start alpha,
 * 0 for a fade in and 1 for a fade out. Each OnUpdate adds the frame time, lerps toward the other
 * end, writes the alpha and checks for completion.
 */
using UnityEngine;

/// <summary>
/// Fades in or fades out a selected NGUI object.
/// </summary>
[HutongGames.PlayMaker.ActionCategory("PRIVARA - Fade")]
[HutongGames.PlayMaker.Tooltip("Fades in or fades out a selected NGUI object.")]
public class FadeNGUIObjectAction : HutongGames.PlayMaker.FsmStateAction
{
    private const float HIDDEN_FADE_VALUE = 0.0f;
    private const float VISIBLE_FADE_VALUE = 1.0f;

    [HutongGames.PlayMaker.RequiredField]
    [HutongGames.PlayMaker.Tooltip("Fade in or Fade out")]
    public FadeType fadeType;

    [HutongGames.PlayMaker.Tooltip("The NGUI object to fade")]
    [HutongGames.PlayMaker.RequiredField]
    public UIWidget objectToFade;

    [HutongGames.PlayMaker.Tooltip("The fade duration in game seconds (per frame duration).")]
    [HutongGames.PlayMaker.RequiredField]
    public HutongGames.PlayMaker.FsmFloat duration;

    /// <summary>
    /// Seconds since entry. OnEnter resets it and OnUpdate advances it.
    /// </summary>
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
            // Lerp clamps its fraction, so after 1.5 s of a 3 s fade in the alpha is 0.5. Past 3 s
            // it stays at exactly 1.
            return fadeType == FadeType.FadeIn ? Mathf.Lerp(HIDDEN_FADE_VALUE, VISIBLE_FADE_VALUE, elapsedTime / duration.Value)
                : Mathf.Lerp(VISIBLE_FADE_VALUE, HIDDEN_FADE_VALUE, elapsedTime / duration.Value);
        }
    }

    private void SetInitialValues()
    {
        float initialAlpha = fadeType == FadeType.FadeIn ? HIDDEN_FADE_VALUE : VISIBLE_FADE_VALUE;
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
        // Writes straight to the widget's alpha.
        this.objectToFade.alpha = fadeAmount;
    }

    private void CheckReady(float fadeAmount)
    {
        // && binds tighter than ||, so each fade type is paired only with its own end value.
        if (fadeType == FadeType.FadeIn && fadeAmount == VISIBLE_FADE_VALUE || fadeType == FadeType.FadeOut && fadeAmount == HIDDEN_FADE_VALUE)
        {
            Finish();
        }
    }
}
