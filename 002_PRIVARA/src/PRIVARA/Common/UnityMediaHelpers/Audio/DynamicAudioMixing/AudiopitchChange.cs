/*
 * Starts pitch sweeps through AudioPitchFade, either on an AudioObject's AudioSource or on a bare
 * AudioSource. When stopping is requested, the AudioObject variants also call Stop on the object
 * over the same duration. The AudioSource variants only pass the stopOnEnd flag on.
 */
using UnityEngine;
using PRIVARA.Common.UnityMediaHelpers.Audio;
using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing.PitchAlteration;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing
{
	public static class AudioPitchChange
	{
		public static void PitchAudioObject(AudioObject audioToPitch, float time, float finalPitch, bool stopOnEnd)
		{
			AudioSource source = audioToPitch.audio;
			AudioPitchFade.Instance.PitchAudio(source, time, finalPitch, stopOnEnd);

			if (stopOnEnd)
				audioToPitch.Stop(time);
		}

		public static void PitchAudioSource(AudioSource audioSource, float time, float finalPitch, bool stopOnEnd)
		{
			AudioPitchFade.Instance.PitchAudio(audioSource, time, finalPitch, stopOnEnd);
		}

		public static void PitchDownAndStopAudioObject(AudioObject audioToPitch, float time)
		{
			AudioSource source = audioToPitch.audio;
			// The pitch falls to 0 while the object is stopped over the same time.
			AudioPitchFade.Instance.PitchAudio(source, time, 0, true);
			audioToPitch.Stop(time);
		}

		public static void PitchDownAndStopAudioSource(AudioSource audioSource, float time)
		{
			AudioPitchFade.Instance.PitchAudio(audioSource, time, 0, true);
		}

		public static void PitchCategory(string category, float time, float finalPitch, bool stopOnEnd)
		{
			// Each object playing in the category gets the same sweep and, if requested, the same
			// stop.
			foreach (AudioObject audioToPitch in AudioController.GetPlayingAudioObjectsInCategory(category))
			{
				PitchAudioObject(audioToPitch, time, finalPitch, stopOnEnd);
			}
		}
	}
}
