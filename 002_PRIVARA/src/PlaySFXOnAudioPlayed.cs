/*
 * Plays a timed SFX alongside each audio named in timedAudioPairs. On enable it subscribes to the
 * audio-object creation event. Each new object whose ID matches a pair starts a coroutine. The
 * coroutine waits for the object to play, schedules the SFX relative to how far playback has got,
 * and stops the SFX once the object stops. On disable it stops the paired audio IDs and
 * unsubscribes.
 */
using UnityEngine;
using System.Collections;
using PRIVARA.Common.UnityLogger;
using AudioControllerHelpers = PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers;

public class PlaySFXOnAudioPlayed : MonoBehaviour {

	public TimedAudio[] timedAudioPairs;

	/// <summary>
	/// Polling interval for both waits in the coroutine, in seconds.
	/// </summary>
	public float updateTimeInSeconds = 0.01f;

	public float fadeOutTimeInSec = 1.0f;

	void OnEnable()
	{
		PRIVARADebug.Log(LogLevel.Debug, "EVENT ADDITION : PlaySFXFromTimedAudioPair");
		AudioControllerHelpers.AudioObjectCreation.audioObjectCreated += PlaySFXFromTimedAudioPair;
	}

	void OnDisable()
	{
		// The paired audio is stopped only while an AudioController instance still exists.
		if(AudioController.GetInstance())
		{
			foreach(TimedAudio timedAudio in timedAudioPairs)
			{
				AudioController.Stop(timedAudio.audioID, fadeOutTimeInSec);
			}
		}

		// Unsubscribing stops the static event from calling this handler after the component is
		// disabled.
		AudioControllerHelpers.AudioObjectCreation.audioObjectCreated -= PlaySFXFromTimedAudioPair;
	}

	void PlaySFXFromTimedAudioPair(AudioObject audioObject)
	{
		// If several pairs share an audio ID, each one starts its own coroutine.
		foreach(TimedAudio timedAudio in timedAudioPairs)
		{
			if(audioObject.audioID == timedAudio.audioID)
			{
				if(audioObject != null)
				{
					StartCoroutine(HandleAudioObjectState(audioObject, timedAudio));
				}
			}
		}
	}

	IEnumerator HandleAudioObjectState(AudioObject audioObject, TimedAudio timedAudio)
	{
		while(!audioObject.IsPlaying())
		{
			yield return new WaitForSeconds(updateTimeInSeconds);
		}

		// Example: with a 2 s delay and audioTime at 0.5 s, the SFX is scheduled 1.5 s later,
		// which puts it 2 s into the audio.
		AudioObject sfxAudioObject = AudioController.Play(timedAudio.timedSfxAudioID, 1.0f, timedAudio.timedSfxDelayInSec - audioObject.audioTime);
		
		// The null check ends the wait if the audio object is gone.
		while(audioObject != null && audioObject.IsPlaying())
		{
			yield return new WaitForSeconds(updateTimeInSeconds);
		}

		if(sfxAudioObject != null)
		{
			sfxAudioObject.Stop(fadeOutTimeInSec);
		}
	}

}
