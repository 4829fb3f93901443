/*
 * Filter settings: the initial and target frequency, the rate, and an end-removal flag.
 */
namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing
{
	public struct FilterAudioInfo
	{
		public float targetFrequency;
		public float rate;
		public bool removeLPFonEnd;
		public float initialFrequency;
	}
}
