/*
 * Maps this object's y position onto the pitch of a named sound. OnEnable reuses the first playing
 * instance, or creates one under this transform at zero volume, plays it and fades it in. A
 * coroutine changes the pitch every 0.1 seconds until the component is disabled, and OnDisable
 * stops the sound over 2 seconds.
 */
using UnityEngine;
using System.Collections;
using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing;

public class YPositionToPitch : MonoBehaviour
{
    const float UPDATE_TIME = 0.1f;

    public string soundToPitch;
    public float minValue;
    public float maxValue;
    public float minPitch;
    public float maxPitch;
    /// <summary>
    /// Shifts both pitch limits by the same amount.
    /// </summary>
    public float pitchAddition = 0;

    AudioObject _audioObject;
    public float fadeTime = 0.4f;
    public float fadeInTime = 3.0f;

    void OnEnable()
    {
        if (AudioController.GetPlayingAudioObjects(soundToPitch).Length < 1)
        {
            _audioObject = AudioController.CreateAudioObject(soundToPitch, 1f, Vector3.zero, transform, 0, 0);
            _audioObject.transform.localPosition = Vector3.zero;
            _audioObject.transform.localRotation = Quaternion.identity;
            _audioObject.audio.volume = 0;

            _audioObject.Play();
            // Due to crossfading, we need to fade in the volume.
            _audioObject.FadeIn(fadeInTime);
        }
        else
        {
            _audioObject = AudioController.GetPlayingAudioObjects(soundToPitch)[0];
        }

        StartCoroutine(PitchSoundCoroutine());
    }

    void OnDisable()
    {
       
        AudioController.Stop(soundToPitch, 2f);

        
    }

    IEnumerator PitchSoundCoroutine()
    {
        // The loop exits on the first tick after the component is disabled; OnEnable starts a new
        // loop.
        while(enabled)
        {
            if(_audioObject == null) //this happens if we leave game mode before the 5 seconds is up. Our boss's audio remains looping when done.
            {
                _audioObject = AudioController.Play(soundToPitch, transform);
            }

            var currentParamenter = Mathf.InverseLerp(minValue, maxValue, transform.position.y);
            // For example, with a range of 0 to 10 and y = 2.5, the parameter is 0.25. With
            // pitches 1 to 2 and an addition of 0.5, the limits become 1.5 to 2.5, giving a pitch
            // of 1.75.
            var pitch = Mathf.Lerp(minPitch + pitchAddition, maxPitch + pitchAddition, currentParamenter);

            // Passes fadeTime along with the target pitch on every tick.
            AudioMixManager.ChangeAudioObjectPitch(_audioObject, fadeTime, pitch, false);

            yield return new WaitForSeconds(UPDATE_TIME);
        }
    }
}
