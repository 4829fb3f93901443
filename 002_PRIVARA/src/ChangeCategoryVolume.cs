/*
 * While enabled, holds one audio category at a chosen volume and restores it on disable. OnEnable
 * saves originalVolume and fades only where the reader's settings allow: MusicOn for Music and
 * SoundFX, NarrationOn for VoiceOver, and no check for other categories. It then overwrites
 * originalVolume with the new level.
 */
using UnityEngine;
using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing;
using PRIVARA.iBook;

public class ChangeCategoryVolume : MonoBehaviour
{
    public string category;
    public float volume;
    public float fadeTime;

    private float _originalVolume;

    private void OnEnable()
    {
        _originalVolume = AudioController.GetCategory( category ).originalVolume;

        if (category.Equals( "Music" ) || category.Equals( "SoundFX" ))
        {
            if (ReaderManager.CurrentReader.Settings.MusicOn)
                AudioMixManager.FadeCategory( category, volume, fadeTime );
        }
        if(category.Equals("VoiceOver"))
        {
            if(ReaderManager.CurrentReader.Settings.NarrationOn)
                AudioMixManager.FadeCategory( "VoiceOver", volume, fadeTime );
        }

        if (!category.Equals("VoiceOver") && !category.Equals("SoundFX") && !category.Equals("Music"))
            AudioMixManager.FadeCategory( category, volume, fadeTime );

        // This runs even when the fade was skipped, so later code that reads originalVolume gets
        // this level.
        AudioController.GetCategory( category ).originalVolume = volume;
    }

    private void OnDisable()
    {
        // Restored before the early returns, so a muted category still keeps the right level to
        // return to.
        AudioController.GetCategory( category ).originalVolume = _originalVolume;

        if (category.Equals( "Music" ) || category.Equals( "SoundFX" ))
        {
            if (!ReaderManager.CurrentReader.Settings.MusicOn)
                return;
        }
        if(category.Equals( "VoiceOver" ) )
        {
            if(!ReaderManager.CurrentReader.Settings.NarrationOn)
                return;
        }
        AudioMixManager.FadeCategory( category, AudioController.GetCategory( category ).originalVolume, fadeTime );
    }
}
