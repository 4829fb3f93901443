/*
 * On Start, plays an ambience sound with a fade-in of at least three seconds. When disabled, it
 * stops the sound using the same fade time.
 */
using UnityEngine;

public class PlayAmbience : MonoBehaviour
{
    public string ambienceSoundName;
 
    private AudioObject _ambienceAudioObject;

    public float fadeTimeInSec = 3.0F;
    public float volumeMultiplier = 1.0f;

    private void Start()
    {
        // Values under 3 are raised to 3, so 1.5 becomes 3.0.
        if (fadeTimeInSec < 3.0f)
            fadeTimeInSec = 3.0f;

        AudioItem ambienceItem = AudioController.GetAudioItem(ambienceSoundName);

        if (ambienceItem == null)
        {
            Debug.Log( string.Format("Audio: {0} does not exist", ambienceSoundName));
            return;
        }

        // The fade-in is set on every sub-item before the object is created.
        ambienceItem.DestroyOnLoad = false;

        foreach (AudioSubItem subItem in ambienceItem.subItems)
        {
            subItem.FadeIn = fadeTimeInSec;
        }

        _ambienceAudioObject = AudioController.CreateAudioObject(ambienceSoundName);

        if( _ambienceAudioObject == null )
        {
            Debug.Log( string.Format("Audio: {0} does not exist", ambienceSoundName));
            return;
        }

        // The source starts silent so that FadeIn ramps up from zero. volumeMultiplier scales the
        // object's volume; for example, 0.5 halves it.
        _ambienceAudioObject.audio.volume = 0;
        _ambienceAudioObject.volume *= volumeMultiplier;

        _ambienceAudioObject.Play();
        _ambienceAudioObject.FadeIn(fadeTimeInSec);
    }

    void OnDisable()
    {
        if(_ambienceAudioObject != null )
            _ambienceAudioObject.Stop(fadeTimeInSec);
    }

}
