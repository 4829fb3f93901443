using System.Linq;
using UnityEngine;

using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing;

public class ChangeAudioObjectVolume : MonoBehaviour {

	public string audioId;
	public float newVolume;
	public float fadeTime;

	AudioObject audioObject;

	void OnEnable () {
		// Takes the first playing object with this ID; nothing is faded if none is playing at enable
		// time.
		audioObject = AudioController.GetPlayingAudioObjects(audioId).FirstOrDefault();
		if (audioObject == null) return;
		AudioMixManager.FadeAudioObject(audioObject, newVolume, fadeTime, false);
	}

	void OnDisable () {
		// Fades back to the item's configured volume.
		if (audioObject == null) return;
		AudioMixManager.FadeAudioObject(audioObject, AudioController.GetAudioItem(audioId).Volume, fadeTime, false);
	}

}
