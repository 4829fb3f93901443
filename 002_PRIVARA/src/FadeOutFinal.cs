/*
 * While enabled, fades a named category to zero over fadeOutTimeInSec. On disable, it fades the
 * category back to its originalVolume over fadeBackInTimeInSec.
 */
using UnityEngine;
using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing;

public class FadeOutFinal : MonoBehaviour
{
    public const float FADE_OUT_FINAL_VALUE = 0f;

    public string categoryName;
    public float fadeOutTimeInSec;
    public float fadeBackInTimeInSec;

    private void OnEnable()
    {
        AudioMixManager.FadeCategory( categoryName, FADE_OUT_FINAL_VALUE, fadeOutTimeInSec );
    }

    private void OnDisable()
    {
        AudioCategory category = AudioController.GetCategory( categoryName );
        AudioMixManager.FadeCategory( category, category.originalVolume, fadeBackInTimeInSec );
    }
}
