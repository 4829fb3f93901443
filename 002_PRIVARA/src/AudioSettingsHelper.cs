/*
 * Switches sound and speech on or off through category volumes. When enabled, each category goes
 * back to its AudioController originalVolume; otherwise it goes to zero. The four sound categories
 * are faded over one second through AudioMixManager, while VoiceOver is set at once through
 * AudioController.
 */
using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing;

public class AudioSettingsHelper
{
    public static void UpdateSound(bool isEnabled)
    {

        // These zero defaults are the targets used when sound is disabled.
        float soundFXVolume = 0f;
        float musicVolume = 0f;
        float minkusSFXVolume = 0f;
        float UIVolume = 0f; 

        if (isEnabled)
        {
            soundFXVolume = AudioController.GetCategory("SoundFX").originalVolume;
            musicVolume = AudioController.GetCategory("Music").originalVolume;
            minkusSFXVolume = AudioController.GetCategory("MinkusSFX").originalVolume;
            UIVolume = AudioController.GetCategory("UI").originalVolume;
        }

        AudioMixManager.FadeCategory("SoundFX", soundFXVolume, 1.0f);
        AudioMixManager.FadeCategory("Music", musicVolume, 1.0f);
        AudioMixManager.FadeCategory("MinkusSFX", minkusSFXVolume, 1.0f);
        AudioMixManager.FadeCategory("UI", UIVolume, 1.0f);
    }

    public static void UpdateSpeech(bool isEnabled)
    {
        float volume = isEnabled ? AudioController.GetCategory("VoiceOver").originalVolume : 0f;

        AudioController.SetCategoryVolume("VoiceOver", volume);

    }
}
