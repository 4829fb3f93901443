/*
 * Forwards each call unchanged to AudioFilterChange, AudioVolumeChange, AudioPitchChange or the
 * PlayFadeCategory helper, so callers use one class for filter sweeps, volume fades and pitch
 * changes. The class holds no state of its own. Any rules about overlapping calls come from the
 * fade singletons that the calls end in, which keep one running fade per target and retarget it
 * when called again.
 */
using PRIVARA.Common.UnityMediaHelpers.Audio;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing
{
	public static class AudioMixManager
	{
		public static void LPFFadeCategory(string category, float timeInSeconds, float toCutoffValue, float resonanceQ)
		{
			AudioFilterChange.LPFFadeCategory(category, timeInSeconds, toCutoffValue, resonanceQ);
		}

		public static void RemoveLPFCategory(string category, float timeInSeconds, float resonanceQ)
		{			
			AudioFilterChange.RemoveLPFCategory(category, timeInSeconds, resonanceQ);
		}

		/// <summary>
		/// Removing the filter means sweeping back to MAX_FREQUENCY with the default Q; the
		/// component is destroyed once the sweep ends.
		/// </summary>
		public static void RemoveLPFAudioObject(AudioObject audio, float timeInSeconds)
		{
			AudioFilterChange.LPFFadeIn(audio, timeInSeconds);
		}

		public static void LPFFadeOut(AudioObject audio, float timeInSeconds, float frequency)
		{
			AudioFilterChange.LPFFadeOut(audio, timeInSeconds, frequency);
		}

		/// <summary>
		/// Unlike RemoveLPFAudioObject, this keeps the filter on the object after the sweep.
		/// </summary>
		public static void LPFFade(AudioObject audio, float timeInSeconds, float frequency, float resonanceQ)
		{
			AudioFilterChange.LPFFade(audio, timeInSeconds, frequency, resonanceQ);
		}

		/// <summary>
		/// Fades the AudioItem found by this ID. If no item has that ID, nothing happens.
		/// </summary>
		public static void FadeAudioItem(string audioId, float finalVolume, float time)
		{
			AudioVolumeChange.FadeAudioItem(audioId, finalVolume, time);
		}

		/// <summary>
		/// Fades the object's own volume, excluding its category's. With killSoundOnComplete set,
		/// the object is stopped once the target is reached.
		/// </summary>
		public static void FadeAudioObject(AudioObject audio, float finalVolume, float time, bool killSoundOnComplete)
		{
			AudioVolumeChange.FadeAudioObject(audio, finalVolume, time, killSoundOnComplete);
		}

		/// <summary>
		/// Applies the fade to every object currently playing with this ID, and does nothing if
		/// none is playing.
		/// </summary>
		public static void FadeAudioObjectUsingAudioID(string audioId, float finalVolume, float time, bool killSoundOnComplete)
		{
			AudioVolumeChange.FadeAudioObjectUsingAudioID(audioId, finalVolume, time, killSoundOnComplete);
		}

		/// <summary>
		/// Category fades started here never stop sounds at the end, because killSoundsOnComplete
		/// is passed as false.
		/// </summary>
		public static void FadeCategory(string category, float finalVolume, float time)
		{
			AudioVolumeChange.FadeCategory(category, finalVolume, time);
		}

		public static void FadeCategory(AudioCategory category, float finalVolume, float time)
		{
			AudioVolumeChange.FadeCategory(category, finalVolume, time);
		}

		/// <summary>
		/// Stops each playing object over the given time; the category volume itself is not
		/// changed.
		/// </summary>
		public static void FadeOutStopCategory(string category, float time)
		{
			AudioVolumeChange.FadeOutStopCategory(category, time);
		}

		public static void FadeMusicAndPlay(string audio, float fadeTime, string categoryMusicName)
		{
			// The argument order differs from this method's: the category name comes before
			// fadeTime.
			Helpers.PlayFadeCategory.Instance.Play(audio, categoryMusicName, fadeTime);	
		}

		public static void PlayAndLPFCategories(string audio, string[] categories, float fadeTime, float resonance, float minFreq)
		{
			Helpers.PlayFadeCategory.Instance.PlayLPF(audio, categories, fadeTime, resonance, minFreq);
		}

		/// <summary>
		/// With stopOnEnd set, the object is also told to stop over the same time as the pitch
		/// sweep.
		/// </summary>
		public static void ChangeAudioObjectPitch(AudioObject audioToPitch, float time, float finalPitch, bool stopOnEnd)
		{
			AudioPitchChange.PitchAudioObject(audioToPitch, time, finalPitch, stopOnEnd);
		}

		public static void ChangeCategoryPitch(string category, float time, float finalPitch, bool stopOnEnd)
		{
			AudioPitchChange.PitchCategory(category, time, finalPitch, stopOnEnd);
		}
	}
}
