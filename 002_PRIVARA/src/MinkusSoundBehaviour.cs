/*
 * Stops each playing sound in the MinkusSFX category, with a fade, when disabled.
 */
using UnityEngine;

public class MinkusSoundBehaviour : MonoBehaviour {

	public float fadeOutOnChangePage = 0.3f;

	private void OnDisable()
	{
		foreach (AudioObject item in AudioController.GetPlayingAudioObjectsInCategory("MinkusSFX")) {
			item.Stop(fadeOutOnChangePage);
		}
	}

}
