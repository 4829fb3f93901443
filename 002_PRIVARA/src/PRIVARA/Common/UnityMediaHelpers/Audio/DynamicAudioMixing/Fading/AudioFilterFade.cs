/*
 * A singleton component, created on first access and kept across scene loads, that sweeps the
 * cutoff of an AudioLowPassFilter on an audio object's GameObject. It adds the filter if it is
 * absent and can destroy it when the sweep ends. FilterAudio writes a FilterAudioInfo entry per
 * object and starts a coroutine only if none is running for that object. The coroutine rereads the
 * entry every frame and restarts its interpolation when a later call changes the start frequency.
 * The cutoff moves geometrically between start and target through LogInterpolate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PRIVARA.Common.UnityMediaHelpers.Audio;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing.Fading
{
	public class AudioFilterFade : MonoBehaviour 
	{
		/// <summary>
		/// The cutoff range. Targets are clamped into it, and a newly added filter starts fully
		/// open at 22000.
		/// </summary>
		public const float MAX_FREQUENCY = 22000;
		public const float MIN_FREQUENCY = 50;

		private const float DEFAULT_Q = 1.4f;
		private static AudioFilterFade _instance;

		private Dictionary<AudioObject, FilterAudioInfo> _currentlyFilteringAudioObjects = new Dictionary<AudioObject, FilterAudioInfo>();

		public static AudioFilterFade Instance
		{
			get
			{
				if(_instance == null)
				{
					GameObject audioFilterFadeGo = new GameObject("_AudioFilterFade");
					_instance = audioFilterFadeGo.AddComponent<AudioFilterFade>();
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

		public void FilterAudio(AudioObject audioToFilter, float time, float finalFrequency, bool removeLPFonEnd, float resonanceQ)
		{
			bool canStartCoroutine = !_currentlyFilteringAudioObjects.ContainsKey(audioToFilter);

			// Whether the filter already existed decides below whether its cutoff is reset to
			// fully open.
			bool alreadyHadFilter = audioToFilter.gameObject.GetComponent("AudioLowPassFilter") != null;
			finalFrequency = Mathf.Clamp(finalFrequency, MIN_FREQUENCY, MAX_FREQUENCY);
			if (!alreadyHadFilter)
			{
				audioToFilter.gameObject.AddComponent("AudioLowPassFilter");
			}

			AudioLowPassFilter lowPassFilter = (AudioLowPassFilter)audioToFilter.gameObject.GetComponent("AudioLowPassFilter");
			// Enabled in case an existing filter had been disabled.
			lowPassFilter.enabled = true;

			if (!alreadyHadFilter)
			{
				// A newly added filter starts fully open, so the first sweep begins with the sound
				// unfiltered.
				lowPassFilter.cutoffFrequency = MAX_FREQUENCY;
			}

			lowPassFilter.lowpassResonaceQ = resonanceQ;

			FilterAudioInfo filterAudioInfo;
			// Rate is the fraction of the sweep covered per second: a time of 0.5 gives 2, so the
			// sweep finishes after 0.5 s of frame time. A time of 0 makes the rate infinite and
			// ends the sweep on the first frame.
			filterAudioInfo.rate = 1 / time;
			filterAudioInfo.removeLPFonEnd = removeLPFonEnd;
			filterAudioInfo.targetFrequency = finalFrequency;
			// The start is read from the filter's current cutoff, so a new call made mid-sweep
			// continues from wherever the filter is now.
			filterAudioInfo.initialFrequency = lowPassFilter.cutoffFrequency;
			_currentlyFilteringAudioObjects[audioToFilter] = filterAudioInfo;

			if (canStartCoroutine)
			{
				StartCoroutine(LPFFadeAudioCoroutine(audioToFilter));
			}
		}

		public void FilterAudio(AudioObject audioToFilter, float time, float finalFrequency, bool removeLPFonEnd)
		{
			FilterAudio(audioToFilter, time, finalFrequency, removeLPFonEnd, DEFAULT_Q);
		}

		private IEnumerator LPFFadeAudioCoroutine(AudioObject audioToFade)
		{
			float interpolant = 0.0f;
			// A local copy of the start frequency, compared with the entry every frame to detect
			// that a newer call has replaced it.
			float initialFrequency = _currentlyFilteringAudioObjects[audioToFade].initialFrequency;
			AudioLowPassFilter lowPassFilter = (AudioLowPassFilter)audioToFade.gameObject.GetComponent("AudioLowPassFilter");

			while (audioToFade != null)
			{
				if (!_currentlyFilteringAudioObjects.ContainsKey(audioToFade)) // si no existe dicha key
				{
					yield break;
				}

				float finalFrequency = _currentlyFilteringAudioObjects[audioToFade].targetFrequency;
				float rate = _currentlyFilteringAudioObjects[audioToFade].rate;

				// si el valor inicial de la frecuencia es diferente a la que hay en la cola (currentlyFilteringAudioObject)
				if (initialFrequency != _currentlyFilteringAudioObjects[audioToFade].initialFrequency)
				{
					// A newer call restarts the sweep from the current cutoff and resets the
					// interpolant, so the sweep takes the full time from that point.
					initialFrequency = _currentlyFilteringAudioObjects[audioToFade].initialFrequency;
					interpolant = 0.0f; //resetea el interpolante
				}

				interpolant += Time.deltaTime * rate;
				// Example: sweeping from 22000 to 500 with an interpolant of 0.5 gives sqrt(22000
				// * 500), about 3317 Hz, rather than the linear midpoint of 11250.
				float newFreq = LogInterpolate(initialFrequency, finalFrequency, interpolant); // los datos obtenidos se imprimen de manera exponencial, no de manera linear

				// Ends when the target is crossed or reached, or the filter is fully open, which
				// stops a sweep up from ending early.
				if (Mathf.Sign(finalFrequency - lowPassFilter.cutoffFrequency) != Mathf.Sign(finalFrequency - newFreq) || newFreq == MAX_FREQUENCY || interpolant >= 1.0f) //y el signo de la diferencia es distinto
				{
					// The cutoff is set to the exact target so that the end value does not depend
					// on frame timing.
					lowPassFilter.cutoffFrequency = finalFrequency;
					EndFiltering(audioToFade);
					break;
				}
				
				lowPassFilter.cutoffFrequency = newFreq;
				yield return null;
			}
		}

		private void EndFiltering(AudioObject audioToFade)
		{
			// Filters that were only added for a sweep back to fully open are disabled and
			// destroyed here.
			if (_currentlyFilteringAudioObjects[audioToFade].removeLPFonEnd)
			{
				AudioLowPassFilter filter = audioToFade.GetComponent<AudioLowPassFilter>();
				filter.enabled = false;
				Destroy(filter);
			}
			// Removing the entry makes the next FilterAudio call for this object start a new
			// coroutine.
			_currentlyFilteringAudioObjects.Remove(audioToFade); //1º Elimina el audio de la lista de currentlyFilteringAudioObject
		}

		/// <summary>
		/// Returns the weighted geometric mean valueA^(1-state) * valueB^state, and the plain
		/// endpoint when state is outside (0, 1). Example: 100 to 10000 at state 0.5 gives 1000.
		/// </summary>
		public float LogInterpolate(float valueA, float valueB, float state)
		{
			if (state > 0 && state < 1)
			{
				float interpolation = Mathf.Pow(valueB, state) * Mathf.Pow(valueA, 1 - state);
				return interpolation;
			}
			else if (state <= 0)
			{
				return valueA;
			}
			else
			{
				return valueB;
			}
		}
	}
}
