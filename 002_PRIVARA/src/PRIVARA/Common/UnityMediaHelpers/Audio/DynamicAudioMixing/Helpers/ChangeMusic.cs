using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing.Helpers
{
	/// <summary>
	/// Music changes that bend the old music's pitch down to a stop and bridge to the new music with
	/// a transition sound.
	/// </summary>
	public static class ChangeMusic
	{
		/// <summary>
		/// Pitches the current music down to a stop over pitchingTime, plays the transition sound
		/// after transitionDelay, and starts the new music when the transition sound's length has
		/// passed, from one of the restart times when any are given.
		/// </summary>
		public static void ChangeMusicWithPitch(string newMusic, string transitionMusic, float transitionLength, float pitchingTime, float transitionDelay, float[] restartStartTimes)
		{
			AudioObject currentMusic = AudioController.GetCurrentMusic();
			if (currentMusic != null)
			{
				AudioPitchChange.PitchDownAndStopAudioObject(currentMusic, pitchingTime);
			}

			AudioController.Play(transitionMusic, 1f, transitionDelay);

			float startTime = 0f;
			if (restartStartTimes != null && restartStartTimes.Length > 0)
			{
				startTime = restartStartTimes[Random.Range(0, restartStartTimes.Length)];
			}

			AudioController.PlayMusic(newMusic, transitionDelay + transitionLength, startTime);
		}
	}
}
