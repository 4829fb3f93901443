/*
 * A singleton component, created on first access and kept across scene loads, that fades an
 * AudioObject's own volume, excluding its category's, toward a target. Each frame it writes
 * _volumeExcludingCategory and then calls _ApplyVolume so the change reaches the sound. Each
 * object has one dictionary entry holding the target, the speed and whether to stop the object at
 * the end. A repeated call retargets the running coroutine instead of starting another one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIVARA.Common.UnityMediaHelpers.Audio;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing.Fading
{
	public class AudioObjectFade : MonoBehaviour 
	{
		private static AudioObjectFade _instance;
		
		private Dictionary<AudioObject, FadeVolumeInfo> _currentlyFadingAudioObjects = new Dictionary<AudioObject, FadeVolumeInfo>();

		public static AudioObjectFade Instance
		{
			get
			{
				if(_instance == null)
				{
					GameObject audioObjectFadeGo = new GameObject("_AudioObjectFade");
					_instance = audioObjectFadeGo.AddComponent<AudioObjectFade>();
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

		public void FadeAudioObject(AudioObject audioToFade, float finalVolume, float time, bool killSoundOnComplete)
		{
			if (audioToFade != null)
			{
				bool canStartCoroutine = !_currentlyFadingAudioObjects.ContainsKey(audioToFade);

				float initialVolume = audioToFade._volumeExcludingCategory;
				// Speed is measured against the object's own volume without the category factor.
				// For example, 1 to 0 over 0.5 s gives -2 per second.
				float speed = (finalVolume - initialVolume) / time;

				FadeVolumeInfo volumeInfo;
				volumeInfo.targetVolume = finalVolume;
				volumeInfo.killSoundOnComplete = killSoundOnComplete;
				volumeInfo.speed = speed;
				_currentlyFadingAudioObjects[audioToFade] = volumeInfo;

				if (canStartCoroutine)
				{
					StartCoroutine(FadeAudioObjectCoroutine(audioToFade));
				}
			}
		}

		private IEnumerator FadeAudioObjectCoroutine(AudioObject audio)
		{
			while (audio != null)
			{
				if (!_currentlyFadingAudioObjects.ContainsKey(audio))
					yield break;

				float volume = audio._volumeExcludingCategory;
				float targetVolume = _currentlyFadingAudioObjects[audio].targetVolume;
				float newVolume = volume + _currentlyFadingAudioObjects[audio].speed * Time.deltaTime;

				// The fade ends when the volume already equals the target or the step would pass
				// it. Example: 0.1 toward 0 at -1 per second with a 0.2 s frame steps to -0.1. The
				// sign flips, so the volume is set to exactly 0.
				if (volume == targetVolume || Mathf.Sign(targetVolume - volume) != Mathf.Sign(targetVolume - newVolume))
				{
					audio._volumeExcludingCategory = targetVolume;
					// Without this call the new volume would only be stored on the object, not
					// applied to its sound.
					audio._ApplyVolume();
					EndFade(audio);
					break;
				}

				audio._volumeExcludingCategory = newVolume;
				audio._ApplyVolume();
				yield return null;
			}
		}

		/// <summary>
		/// Stops the object if that was requested and the object still exists. Removing the entry
		/// then lets a later call start a new coroutine.
		/// </summary>
		private void EndFade(AudioObject audio)
		{
			if (_currentlyFadingAudioObjects[audio].killSoundOnComplete && audio != null)
			{
				audio.Stop();
			}

			_currentlyFadingAudioObjects.Remove(audio);
		}
	}
}
