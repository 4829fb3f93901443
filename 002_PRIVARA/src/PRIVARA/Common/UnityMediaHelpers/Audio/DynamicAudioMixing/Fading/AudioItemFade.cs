/*
 * A singleton component, created on first access and kept across scene loads, that fades an
 * AudioItem's Volume linearly toward a target, keyed by item ID. A repeated call for the same ID
 * replaces the target and speed, and the running coroutine uses them on the next frame. The entry
 * is removed when the coroutine finishes. IDs with no matching item are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIVARA.Common.UnityMediaHelpers.Audio;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing.Fading
{
	public class AudioItemFade : MonoBehaviour 
	{
		private static AudioItemFade _instance;

		private Dictionary<string, FadeVolumeInfo> _currentlyFadingAudioItems = new Dictionary<string, FadeVolumeInfo>();

		public static AudioItemFade Instance
		{
			get
			{
				if(_instance == null)
				{
					GameObject audioItemFadeGo = new GameObject("_AudioItemFade");
					_instance = audioItemFadeGo.AddComponent<AudioItemFade>();
				}

				return _instance;
			}
		}

		void Awake()
		{
			if (_instance != null)
			{
				Destroy(this);
				return;
			}

			DontDestroyOnLoad(gameObject);
			_instance = this;
		}


		public void FadeAudioItem(string audioID, float finalVolume, float time)
		{
			if (AudioController.GetAudioItem(audioID) != null)
			{
				AudioItem audio = AudioController.GetAudioItem(audioID);
				bool canStartCoroutine = !_currentlyFadingAudioItems.ContainsKey(audioID);

				float initialVolume = audio.Volume;
				// Volume per second from the item's current Volume. For example, 0.8 to 0.2 over 3
				// s gives -0.2.
				float speed = (finalVolume - initialVolume) / time;

				FadeVolumeInfo volumeInfo;
				volumeInfo.targetVolume = finalVolume;
				volumeInfo.speed = speed;
				volumeInfo.killSoundOnComplete = false; //This class is just for volume control, not category

				_currentlyFadingAudioItems[audioID] = volumeInfo;
				if (canStartCoroutine)
				{
					// A coroutine is only started when none is running for this ID.
					StartCoroutine(FadeAudioItemCoroutine(audio));
				}
			}
		}

		private IEnumerator FadeAudioItemCoroutine(AudioItem audio)
		{
			// The name is cached for the removal after the loop, which also runs if the item
			// becomes null.
			string audioId = audio.Name;
			while (audio != null)
			{
				if (!_currentlyFadingAudioItems.ContainsKey(audioId))
					yield break;

				float volume = audio.Volume;
				float targetVolume = _currentlyFadingAudioItems[audio.Name].targetVolume;
				float newVolume = volume + _currentlyFadingAudioItems[audio.Name].speed * Time.deltaTime;

				// The fade ends when the step lands on the target or passes it, which flips the
				// sign of the remaining distance. The volume is then set to exactly the target.
				if (newVolume == targetVolume || Mathf.Sign(targetVolume - volume) != Mathf.Sign(targetVolume - newVolume))
				{
					audio.Volume = targetVolume;
					break;
				}

				audio.Volume = newVolume;

				yield return null;
			}

			// Removing the entry lets the next FadeAudioItem call for this ID start a new
			// coroutine.
			_currentlyFadingAudioItems.Remove(audioId);
		}
	}
}
