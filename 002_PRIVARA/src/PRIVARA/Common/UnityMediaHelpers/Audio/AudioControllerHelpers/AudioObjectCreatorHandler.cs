/*
 * Callback signature that receives a single AudioObject instance.
 */
namespace PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers
{
	public delegate void AudioObjectCreatorHandler(AudioObject audioObject);
}
