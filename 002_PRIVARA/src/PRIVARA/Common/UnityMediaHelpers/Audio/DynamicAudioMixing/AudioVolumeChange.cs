/*
 * Routes volume changes to the fade singletons. Categories go to AudioCategoryFade, items looked
 * up by ID go to AudioItemFade, and playing objects go to AudioObjectFade. Each of these keeps one
 * running fade per target, so a repeated call retargets the fade instead of stacking a second one.
 * FadeOutStopCategory instead asks each playing object in the category to stop over the given
 * time.
 */
using UnityEngine;
using PRIVARA.Common.UnityMediaHelpers.Audio;
using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing.Fading;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing
{
	public static class AudioVolumeChange
	{
		public static void FadeCategory(string categoryName, float finalVolume, float time)
		{
			AudioCategoryFade.Instance.FadeCategory(categoryName, finalVolume, time, false);
		}

		public static void FadeCategory(AudioCategory category, float finalVolume, float time)
		{
			AudioCategoryFade.Instance.FadeCategory(category, finalVolume, time, false);
		}

		public static void FadeOutStopCategory(string categoryName, float time)
		{
			foreach (AudioObject audio in AudioController.GetPlayingAudioObjectsInCategory(categoryName))
			{
				audio.Stop(time);
			}
		}

		public static void FadeAudioItem(string audioID, float finalVolume, float time)
		{
			AudioItemFade.Instance.FadeAudioItem(audioID, finalVolume, time);
		}

		public static void FadeAudioObject(AudioObject audioToFade, float finalVolume, float time, bool killSoundOnComplete)
		{
			AudioObjectFade.Instance.FadeAudioObject(audioToFade, finalVolume, time, killSoundOnComplete);
		}

		public static void FadeAudioObjectUsingAudioID(string audioID, float finalVolume, float time, bool killSoundOnComplete)
		{
			// If nothing with this ID is playing, the call does nothing.
			if (AudioController.IsPlaying(audioID))
			{
				foreach (AudioObject audio in AudioController.GetPlayingAudioObjects(audioID))
				{
					AudioObjectFade.Instance.FadeAudioObject(audio, finalVolume, time, killSoundOnComplete);
				}
				
			}
		}
	}
}
