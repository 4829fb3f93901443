/*
 * Holds per-category settings for AudioSideChainCategory. ratio scales how deep the duck goes, and
 * originalVolume is the saved level the category returns to on release.
 */
using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing
{
	[System.Serializable]
	public class CategoryToCompress
	{
		public string categoryName;
		public float ratio;
		[HideInInspector]
		public float originalVolume;
	}
}
