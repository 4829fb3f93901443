/*
 * Pitch settings: the target pitch, the rate, and whether to stop on completion.
 */
namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing
{
	public struct PitchAudioInfo
	{
		public float targetPitch;
		public float rate;
		public bool stopOnComplete;
	}
}
