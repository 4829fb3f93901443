using UnityEngine;

using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing;

public class ChangeAudioObjectVolume : MonoBehaviour {

	public string audioId;
	public float newVolume;
	public float fadeTime;

	AudioObject audioObject;

	void OnEnable () {
		// Takes the first playing object with this ID, so at least one must be playing at enable
		// time.
		audioObject = AudioController.GetPlayingAudioObjects(audioId)[0];
		AudioMixManager.FadeAudioObject(audioObject, newVolume, fadeTime, false);
	}

	void OnDisable () {
		// Fades back to the item's configured volume.
		AudioMixManager.FadeAudioObject(audioObject, AudioController.GetAudioItem(audioId).Volume, fadeTime, false);
	}

}
