/*
 * Fades the alpha of the renderer material colour on the owner or on a chosen GameObject. OnEnter
 * resets the timer and snaps the alpha to the start value, 0 for a fade in and 1 for a fade out.
 * Each OnUpdate adds the frame time, lerps the alpha toward the other end, writes it, and checks
 * whether the action can finish. All of these steps share elapsedTime and the fade direction.
 */
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityLogger;
using UnityEngine;

/// <summary>
/// Fades in or fades out a selected object.
/// </summary>
[ActionCategory("PRIVARA - Fade")]
[Tooltip("Fades in or fades out a selected object.")]
public class FadeAction : FsmStateAction
{
    private const float HIDDEN_FADE_VALUE = 0.0f;
    private const float VISIBLE_FADE_VALUE = 1.0f;
    
    [RequiredField]
    [Tooltip("Check to fade in, uncheck to fade out.")]
    public FadeType fadeType;

    [Tooltip("The GameObject to activate/deactivate.")]
    [RequiredField]
    public FsmOwnerDefault objectToFade;
	
    [Tooltip("The fade duration.")]
    [RequiredField]
    public FsmFloat duration;

    /// <summary>
    /// Seconds since the state was entered. OnEnter resets it and OnUpdate advances it.
    /// </summary>
    private float elapsedTime;
    
    public override void Reset()
    {
        this.objectToFade = null;
        this.fadeType = FadeType.FadeIn;
        this.duration = 1.0f;
        this.elapsedTime = 0.0f;
    }

    public override void OnEnter()
    {
        this.elapsedTime = 0.0f;
        
        // When UseOwner is chosen, the FSM's own GameObject is stored as the target before any
        // alpha is written.
        if (objectToFade.OwnerOption == OwnerDefaultOption.UseOwner) 
        {
            objectToFade.GameObject = Owner;
        }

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
            // Mathf.Lerp clamps the fraction to 0..1. With a duration of 2 and 0.5 s elapsed, a
            // fade in gives 0.25. From 2 s on, the value stays at exactly 1, and a fade out stays
            // at exactly 0. This clamping lets CheckReady compare with ==.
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
        // If the target has no renderer, the method logs at debug level and skips the write, so
        // the fade only runs its timer.
        var fadeRenderer = this.objectToFade.GameObject.Value.renderer;

        if(fadeRenderer == null)
        {
            PRIVARADebug.Log("FadeAction.UpdateFadeValue", LogLevel.Debug, string.Format("{0} has no renderers attached", this.objectToFade.GameObject.Name));
            return;
        }

        var fadeColor = fadeRenderer.material.color;
        fadeColor.a = fadeAmount;
        fadeRenderer.material.color = fadeColor;
    }

    private void CheckReady(float fadeAmount)
    {
        // Any type other than FadeIn is treated as a fade out.
        if (fadeType == FadeType.FadeIn && fadeAmount == VISIBLE_FADE_VALUE)
        {
            Finish();
        }
        else if (fadeType != FadeType.FadeIn && fadeAmount == HIDDEN_FADE_VALUE)
        {
            Finish();
        }
    }
}
