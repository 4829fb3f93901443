/*
 * A singleton component, created on first access and kept across scene loads, that fades
 * AudioCategory volumes linearly. A dictionary keyed by category holds each fade's target, its
 * speed per second and whether to stop the category's sounds at the end. Calling FadeCategory
 * again for a category that is already fading only replaces its entry, and the running coroutine
 * picks up the new values on the next frame. The fade ends, and its entry is removed, when a step
 * reaches or would pass the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIVARA.Common.UnityMediaHelpers.Audio;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing.Fading
{
	public class AudioCategoryFade : MonoBehaviour 
	{
		private static AudioCategoryFade _instance;

		private Dictionary<AudioCategory, FadeVolumeInfo> _currentlyFadingCategories = new Dictionary<AudioCategory, FadeVolumeInfo>();

		public static AudioCategoryFade Instance
		{
			get 
			{
				if (_instance == null)
				{
					GameObject audioCategoryFadeGO = new GameObject("_AudioCategoryFade");
					_instance = audioCategoryFadeGO.AddComponent<AudioCategoryFade>();
				}

				return _instance; 
			}
		}

		void Awake()
		{
			if (_instance != null)
			{
				// A second component only destroys itself, not its GameObject, so the first
				// instance stays the one that is used.
				Destroy(this);
				return;
			}

			DontDestroyOnLoad(gameObject);
			_instance = this;
		}

		public void FadeCategory(AudioCategory category, float finalVolume, float time, bool killSoundsOnComplete)
		{
			bool canStartCoroutine = !_currentlyFadingCategories.ContainsKey(category);

			float initialVolume = AudioController.GetCategoryVolume(category.Name);
			// Speed is in volume per second. Fading from 1 to 0 over 2 s gives -0.5, about -0.0083
			// per frame at 60 fps. With a time of 0 and a real change, the speed is infinite, so
			// the first step overshoots and the volume snaps to the target.
			float speed = (finalVolume - initialVolume) / time;

			FadeVolumeInfo volumeInfo;
			volumeInfo.targetVolume = finalVolume;
			volumeInfo.speed = speed;
			volumeInfo.killSoundOnComplete = killSoundsOnComplete;

			_currentlyFadingCategories[category] = volumeInfo;

			if (canStartCoroutine)
			{
				// Only the first call for a category starts a coroutine; later calls just change
				// the values it reads.
				StartCoroutine(FadeCategoryCoroutine(category));
			}
		}

		public void FadeCategory(string categoryName, float finalVolume, float time, bool killSoundsOnComplete)
		{
			AudioCategory category = AudioController.GetCategory(categoryName);
			if (category == null)
				return;

			FadeCategory(category, finalVolume, time, killSoundsOnComplete);
		}

		private IEnumerator FadeCategoryCoroutine(AudioCategory category)
		{
			if (!_currentlyFadingCategories.ContainsKey(category))
				yield break;

			while (true)
			{
				float volume = category.Volume;
				float targetVolume = _currentlyFadingCategories[category].targetVolume;
				float newVolume = volume + _currentlyFadingCategories[category].speed * Time.deltaTime;

				// Passing the target flips the sign of the remaining distance. Example: a volume
				// of 0.01 toward 0 at speed -0.5 with a 0.033 s frame steps to -0.0065. The sign
				// changes, so the volume is set to exactly 0.
				if (newVolume == targetVolume || Mathf.Sign(targetVolume - volume) != Mathf.Sign(targetVolume - newVolume))
				{
					category.Volume = targetVolume;
					EndFade(category);
					yield break;
				}

				category.Volume = newVolume;

				yield return null;
			}
		}

		/// <summary>
		/// Stops every playing object in the category if that was requested, then removes the entry
		/// so the next FadeCategory call starts a fresh coroutine.
		/// </summary>
		private void EndFade(AudioCategory  category)
		{
			if (_currentlyFadingCategories[category].killSoundOnComplete)
			{
				foreach (AudioObject audio in AudioController.GetPlayingAudioObjectsInCategory(category.Name))
				{
					AudioController.Stop(audio.audioID);
				}
			}

			_currentlyFadingCategories.Remove(category);
		}
	}
}
