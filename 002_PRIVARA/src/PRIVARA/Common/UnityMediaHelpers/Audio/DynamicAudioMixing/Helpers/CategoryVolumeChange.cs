/*
 * While enabled, fades one named category toward a set volume over fadeTime. When disabled, it
 * fades the category back to its originalVolume.
 */
using UnityEngine;
using PRIVARA.Common.UnityMediaHelpers.Audio;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing.Helpers
{
	public class CategoryVolumeChange : MonoBehaviour 
	{
		public string category;
		public float volume;
		public float fadeTime;

		private bool _started;

		private void Start()
		{
			AudioMixManager.FadeCategory(category, volume, fadeTime);
			_started = true;
		}

		private void OnEnable()
		{
			// OnEnable runs before Start when the component is first enabled. The _started flag
			// makes that first fade come only from Start, while later re-enables fade again here.
			if (_started)
			{
				AudioMixManager.FadeCategory(category, volume, fadeTime);
			}
		}

		private void OnDisable()
		{
			AudioCategory cat = AudioController.GetCategory(category);
			if (cat != null)
			{
				AudioMixManager.FadeCategory(category, cat.originalVolume, fadeTime);
			}
		}
	}
}
