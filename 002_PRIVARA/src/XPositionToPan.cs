/*
 * Maps this object's x position onto the stereo pan of a named sound. Start reuses the first
 * playing instance, or starts one on this transform. A coroutine recomputes the pan every 0.1
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class XPositionToPan : MonoBehaviour {
    const float UPDATE_TIME = 0.1f;

    public string soundToPan;
    public float minValue;
    public float maxValue;
    public float minPan;
    public float maxPan;

    private AudioObject _audioObject;

	// Use this for initialization
	void Start () {
        if(AudioController.GetPlayingAudioObjects(soundToPan).Length < 1)
        {
            _audioObject = AudioController.Play(soundToPan, transform);
        }
        else
        {
            _audioObject = AudioController.GetPlayingAudioObjects(soundToPan)[0];
        }

        StartCoroutine(PanSoundCoroutine());
    }

    IEnumerator PanSoundCoroutine()
    {
        // The pan follows x only while the component is enabled.
        while(true)
        {
            // InverseLerp clamps, so an x outside the range gives the end pan. For example, with a
            // range of 0 to 10, x = 5 gives 0.5, which maps pans -1 to 1 onto 0.
            var currentParamenter = Mathf.InverseLerp(minValue, maxValue, transform.position.x);
            var pan = Mathf.Lerp(minPan, maxPan, currentParamenter);

            if(enabled)
            {
                _audioObject.audio.pan = pan;
            }

            yield return new WaitForSeconds(UPDATE_TIME);
        }
    }
}
