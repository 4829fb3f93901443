/*
 * Pairs an audio ID with a SFX and its delay, set in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class TimedAudio {

	public string audioID;
	public string timedSfxAudioID;
	public float timedSfxDelayInSec;
}
