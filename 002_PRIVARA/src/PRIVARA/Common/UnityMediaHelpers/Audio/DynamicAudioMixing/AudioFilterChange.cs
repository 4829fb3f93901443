/*
 * Starts low-pass cutoff sweeps on the shared AudioFilterFade instance, either for one audio
 * object or for each object currently playing in a named category. Sweeps toward MAX_FREQUENCY
 * pass removeLPFonEnd true, so the filter component is destroyed when the sweep ends. Sweeps
 * toward a lower cutoff leave the filter in place.
 */
using UnityEngine;
using PRIVARA.Common.UnityMediaHelpers.Audio;
using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing.Fading;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing
{
	public static class AudioFilterChange
	{
		/// <summary>
		/// Opens the cutoff to 22000 Hz with the default Q of 1.4, then removes the filter.
		/// </summary>
		public static void LPFFadeIn(AudioObject audioToFadeIn, float timeInSeconds)
		{
			AudioFilterFade.Instance.FilterAudio(audioToFadeIn, timeInSeconds, AudioFilterFade.MAX_FREQUENCY, true);
		}

		/// <summary>
		/// FilterAudio clamps finalFrequency into 50 to 22000, so an out-of-range target only
		/// sweeps to the nearest bound.
		/// </summary>
		public static void LPFFadeOut(AudioObject audioToFadeOut, float timeInSeconds, float finalFrequency)
		{
			AudioFilterFade.Instance.FilterAudio(audioToFadeOut, timeInSeconds, finalFrequency, false);
		}

		/// <summary>
		/// Only objects that are playing when this is called are affected. Sounds started
		/// afterwards in the category get no filter.
		/// </summary>
		public static void LPFFadeCategory(string category, float timeInSeconds, float finalFrequency, float resonanceQ)
		{
			foreach (AudioObject audiotoFade in AudioController.GetPlayingAudioObjectsInCategory(category))
			{
				AudioFilterFade.Instance.FilterAudio(audiotoFade, timeInSeconds, finalFrequency, false, resonanceQ);
			}
		}

		/// <summary>
		/// Undoes LPFFadeCategory by sweeping each playing object back to fully open and then
		/// destroying its filter.
		/// </summary>
		public static void RemoveLPFCategory(string category, float timeInSeconds, float resonanceQ)
		{
			foreach (AudioObject audiotoFade in AudioController.GetPlayingAudioObjectsInCategory(category))
			{
				AudioFilterFade.Instance.FilterAudio(audiotoFade, timeInSeconds, AudioFilterFade.MAX_FREQUENCY, true, resonanceQ);
			}
		}

		public static void LPFFade(AudioObject audioToFade, float timeInSeconds, float frequency, float resonanceQ)
		{
			AudioFilterFade.Instance.FilterAudio(audioToFade, timeInSeconds, frequency, false, resonanceQ);
		}
	}
}
