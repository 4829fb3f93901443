/*
 * Creates a sound attached to this object each time it is enabled and fades it in from silence. On
 * disable the sound fades out.
 */
using UnityEngine;

public class PlaySoundOnEnable : MonoBehaviour {
	
	public string sound;
	public float fadeIn;
	public float fadeOut;

	AudioObject _audioObject;
	
	void OnEnable () 
	{	
		// The audio object is parented to this transform, and the next line moves it to this
		// object's origin.
		_audioObject = AudioController.CreateAudioObject(sound, 1.0f, Vector3.zero, this.transform, 0.0f, 0.0f);
		
		if(_audioObject == null) {
			Debug.Log(string.Format("Audio: {0} does not exist", sound));
			return;
		}

		_audioObject.transform.localPosition = Vector3.zero;
		// Volume starts at zero so the sound rises from silence over fadeIn seconds.
		_audioObject.audio.volume = 0;

		_audioObject.Play();
		_audioObject.FadeIn(fadeIn);
	}

	void OnDisable() {
		if(_audioObject != null) {
			_audioObject.Stop(fadeOut);
		}
	}
}
