using System;
using System.Collections;
using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing.Helpers
{
	/// <summary>
	/// Singleton that plays a sound while other categories step back: faded out or low-pass
	/// filtered, and brought back once the sound has stopped.
	/// </summary>
	public class PlayFadeCategory : MixingSingleton<PlayFadeCategory>
	{
		/// <summary>
		/// Fades the category to silence, plays the audio and fades the category back to its
		/// original volume when the audio has stopped.
		/// </summary>
		public void Play(string audio, string category, float fadeTime)
		{
			AudioMixManager.FadeCategory(category, 0f, fadeTime);
			StartCoroutine(RestoreWhenStopped(AudioController.Play(audio), () => AudioMixManager.FadeCategory(category, AudioController.GetCategory(category).originalVolume, fadeTime)));
		}

		/// <summary>
		/// Filters the sounds playing in the categories down to minFreq, plays the audio and takes
		/// the filters off when the audio has stopped.
		/// </summary>
		public void PlayLPF(string audio, string[] categories, float fadeTime, float resonance, float minFreq)
		{
			foreach (string category in categories)
			{
				AudioMixManager.LPFFadeCategory(category, fadeTime, minFreq, resonance);
			}

			StartCoroutine(RestoreWhenStopped(AudioController.Play(audio), () =>
			{
				foreach (string category in categories)
				{
					AudioMixManager.RemoveLPFCategory(category, fadeTime, resonance);
				}
			}));
		}

		private IEnumerator RestoreWhenStopped(AudioObject audioObject, Action restore)
		{
			while (audioObject != null && audioObject.IsPlaying())
			{
				yield return null;
			}

			restore();
		}
	}
}
