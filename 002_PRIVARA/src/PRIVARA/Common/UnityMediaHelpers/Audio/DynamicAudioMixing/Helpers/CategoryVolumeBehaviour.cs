/*
 * Brings every non-excluded category in with a fade and takes it out with a fade, using fadeTime
 * for both. Awake can set these categories silent at once, Start fades them up to their
 * originalVolume, and OnDisable fades them to zero. Because Awake runs before Start, the fade-in
 * begins from silence when zeroVolumeOnAwake is set.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIVARA.Common.UnityMediaHelpers.Audio;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing.Helpers
{
	public class CategoryVolumeBehaviour : MonoBehaviour 
	{
		private const float ZERO_VOLUME = 0;

		public float fadeTime;
		public List<string> excludedCategories;
		public bool zeroVolumeOnAwake = true;

		private void Start()
		{
			foreach (AudioCategory category in AudioController.Instance.AudioCategories)
			{
				if (category != null && !excludedCategories.Contains(category.Name))
				{
					AudioMixManager.FadeCategory(category, category.originalVolume, fadeTime);
				}
			}
		}

		private void OnDisable()
		{
			// A null check is done here before any category is touched, unlike in Awake and Start.
			AudioController instance = AudioController.GetInstance();
			if (instance != null)
			{
				foreach (AudioCategory category in instance.AudioCategories)
				{
					if (category != null && !excludedCategories.Contains(category.Name))
					{
						AudioMixManager.FadeCategory(category, ZERO_VOLUME, fadeTime);
					}
				}
			}
		}

		private void Awake()
		{
			if (zeroVolumeOnAwake)
			{
				foreach (AudioCategory category in AudioController.Instance.AudioCategories)
				{
					if (category != null && !excludedCategories.Contains(category.Name))
					{
						// Set directly, without a fade, so nothing is heard before Start's fade-in
						// begins.
						category.Volume = ZERO_VOLUME;
					}
				}
			}
		}
	}
}
