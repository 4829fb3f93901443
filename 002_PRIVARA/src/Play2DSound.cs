/*
 * Plays the named sound once in Start, not attached to this object.
 */
using UnityEngine;

public class Play2DSound : MonoBehaviour {

	public string soundName;
	
	void Start () {
		AudioController.Play(soundName);
	}

}
