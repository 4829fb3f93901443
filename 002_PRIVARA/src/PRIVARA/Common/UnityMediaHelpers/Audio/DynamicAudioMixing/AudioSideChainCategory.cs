/*
 * Ducks the listed categories while the signal passing through this component is loud. Each audio
 * buffer, OnAudioFilterRead stores the buffer's RMS level in dB in _dbValue. A coroutine started
 * in Start reads that value every frame and fades each category toward a reduced volume, or back
 * to its saved volume. Saved volumes are copied in Start and refreshed through each category's
 * Changed event. OnDestroy stops the coroutine, fades every category back and unhooks the event.
 */
using System.Collections;
using UnityEngine;
using PRIVARA.Common.UnityMediaHelpers.Audio;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing
{
	[AddComponentMenu("Audio/PRIVARA_SidechainCategory")]
	public class AudioSideChainCategory : MonoBehaviour
	{
		/// <summary>
		/// Reference amplitude for the dB scale: an RMS of 0.1 reads 0 dB and an RMS of 0.01 reads
		/// -20 dB.
		/// </summary>
		private const float REF_VALUE = 0.1f;
	    
		public CategoryToCompress[] categoriesToCompress;


		/// <summary>
		/// Threshold in dB on the scale above. The default of -20 corresponds to an RMS of 0.01.
		/// </summary>
		[HideInInspector]
		public float threshold = -20.0F;
		[HideInInspector]
		public float attackInMs = 20.0F;
		[HideInInspector]
		public float releaseInMs = 100.0F;

		/// <summary>
		/// Starting at -80 means nothing is ducked before the first buffer has been measured.
		/// </summary>
		private float _dbValue = -80F;
		private float _attack;
		private float _release;
		/// <summary>
		/// The coroutine is started and stopped by this name, because StopCoroutine with a string
		/// only stops coroutines that were started with a string.
		/// </summary>
		private string _compressCategoryVolume = "CompressCategoryVolume";

		void Start()
		{
			foreach (CategoryToCompress item in categoriesToCompress)
			{
				item.originalVolume = AudioController.GetCategory(item.categoryName).originalVolume;
				AudioController.GetCategory(item.categoryName).Changed += OnVolumeChange;
			}

			// Attack and release are converted from milliseconds to seconds and used directly as
			// fade durations.
			_attack = attackInMs / 1000F;
			_release = releaseInMs / 1000F;
			StartCoroutine(_compressCategoryVolume);
		}

		void OnDestroy()
		{
			StopCoroutine(_compressCategoryVolume);

			foreach (CategoryToCompress item in categoriesToCompress)
			{
				// Restores each category to its saved volume over the release time before the
				// event handler is removed.
				AudioMixManager.FadeCategory(item.categoryName, item.originalVolume, _release);
				AudioController.GetCategory(item.categoryName).Changed -= OnVolumeChange;
			}
		}

		/// <summary>
		/// Keeps the saved volume equal to the category's originalVolume whenever that category
		/// reports a change, so a release returns to the latest level.
		/// </summary>
		private void OnVolumeChange(AudioCategory category, float newValue)
		{
			foreach (CategoryToCompress item in categoriesToCompress)
			{
				if (item.categoryName == category.Name)
				{
					item.originalVolume = category.originalVolume;
				}
			}
		}

		void OnAudioFilterRead(float[] data, int channels)
		{
			float sum = 0.0f;
			for (int item = 0; item < data.Length; item++) // go through each sample
			{
				sum += data[item] * data[item]; // square data buffer value and  save it on "sum" 
			}
			float rmsValue = Mathf.Sqrt(sum / data.Length); // get the Root Mean Square 
			// A silent buffer gives an RMS of 0, and Log10(0) is negative infinity, which never
			// passes the threshold. An RMS of 0.05 gives 20 * log10(0.5), about -6 dB.
			_dbValue = 20 * Mathf.Log10(rmsValue / REF_VALUE); // calculate dB
		}

		private IEnumerator CompressCategoryVolume()
		{
			while (true)
			{
				// While the component is disabled the categories are let back to their saved volume.
				bool thresholdPass = enabled && (_dbValue > threshold);
				float absThresh = Mathf.Abs(threshold);
				// Measures how far the level is above the threshold, as a fraction clamped to
				// 0..1. With threshold -20, a level of -10 dB gives (20 - 10) / 20 = 0.5, -20 dB
				// gives 0, and 0 dB or louder gives 1.
				float multiplier = Mathf.Clamp((absThresh + _dbValue) / absThresh, 0, 1);
					
					foreach (CategoryToCompress category in categoriesToCompress)
                    {
                            float multiplierWithRatio = Mathf.Clamp(multiplier * category.ratio, 0, 1);
                            // Example: a multiplier of 0.5 with ratio 0.5 gives 0.25, so an
                            // original volume of 1 is ducked to 0.75. Ratio 2 would give 1, which
                            // ducks the category to silence.
                            float volumeToReach = category.originalVolume - (multiplierWithRatio * category.originalVolume);

                            if (thresholdPass)
                            {
                                // The category only fades down while the new target is at or below
                                // its current volume. If the target is above it, the category
                                // releases toward its saved level, so louder moments deepen the
                                // duck and quieter ones let it recover.
                                if (volumeToReach <= AudioController.GetCategory(category.categoryName).Volume)
                                {
                                    AudioMixManager.FadeCategory(category.categoryName, volumeToReach, _attack);
                                }
                                else
                                {
                                    AudioMixManager.FadeCategory(category.categoryName, category.originalVolume, _release);
                                }
                            }
                            else
                            {
                                // Skipping categories already at their saved volume avoids issuing
                                // a new release fade every frame.
                                if (AudioController.GetCategory(category.categoryName).Volume != category.originalVolume)
                                {
                                    AudioMixManager.FadeCategory(category.categoryName, category.originalVolume, _release);
                                }
                            }
                    }

				yield return null;
			}
		}
	}
}
