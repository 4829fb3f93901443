using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing.PitchAlteration
{
	/// <summary>
	/// Singleton that sweeps the pitch of audio sources, with one coroutine per source.
	/// </summary>
	public class AudioPitchFade : MixingSingleton<AudioPitchFade>
	{
		private Dictionary<AudioSource, PitchAudioInfo> _currentlyPitchingAudioSources = new Dictionary<AudioSource, PitchAudioInfo>();

		public void PitchAudio(AudioSource source, float time, float finalPitch, bool stopOnEnd)
		{
			// A new request only updates the target and rate; the running coroutine picks them up.
			bool canStartCoroutine = !_currentlyPitchingAudioSources.ContainsKey(source);

			PitchAudioInfo pitchInfo;
			pitchInfo.targetPitch = finalPitch;
			// Linear change per second, from 1 to 0 over 2 s gives -0.5 per second.
			pitchInfo.rate = (finalPitch - source.pitch) / time;
			pitchInfo.stopOnComplete = stopOnEnd;

			_currentlyPitchingAudioSources[source] = pitchInfo;

			if (canStartCoroutine)
			{
				StartCoroutine(PitchAudioCoroutine(source));
			}
		}

		private IEnumerator PitchAudioCoroutine(AudioSource source)
		{
			while (source != null)
			{
				if (!_currentlyPitchingAudioSources.ContainsKey(source))
					yield break;

				PitchAudioInfo pitchInfo = _currentlyPitchingAudioSources[source];
				float pitch = source.pitch;
				float newPitch = pitch + pitchInfo.rate * Time.deltaTime;

				// The step that would pass the target snaps to it and ends the sweep.
				if (Mathf.Sign(pitchInfo.targetPitch - pitch) != Mathf.Sign(pitchInfo.targetPitch - newPitch))
				{
					source.pitch = pitchInfo.targetPitch;
					if (pitchInfo.stopOnComplete)
					{
						source.Stop();
					}
					break;
				}

				source.pitch = newPitch;

				yield return null;
			}

			_currentlyPitchingAudioSources.Remove(source);
		}
	}
}
