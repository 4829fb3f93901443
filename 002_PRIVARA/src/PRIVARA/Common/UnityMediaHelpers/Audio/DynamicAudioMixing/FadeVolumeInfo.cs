/*
 * Fade settings: the target volume, the speed, and whether to kill the sound on completion.
 */
namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing
{
	public struct FadeVolumeInfo
	{
		public float targetVolume;
		public float speed;
		public bool killSoundOnComplete;
	}
}
