/*
 * Sets the AudioController's global volume each time this component is enabled.
 */
using UnityEngine;

public class AudioControllerVolume : MonoBehaviour {

	public float audioControllerVolume = 1.3f;
	void OnEnable(){
		AudioController.Instance.Volume = audioControllerVolume;
	}
}
