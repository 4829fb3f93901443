/*
 * Starts a named background sound when the object starts, and fades it out over 2 s when the
 * object is disabled.
 */
using UnityEngine;
using PRIVARA.Common.UnityMediaHelpers.Audio;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.BackgroundSound
{
	public class PlayBackgroundSound : MonoBehaviour
	{	
		public string backgroundSound = string.Empty;
	
		private void Start ()
		{
			Transform transformToUse = transform;
			AudioItem audioItem = AudioController.GetAudioItem(backgroundSound);
			// An unknown name is logged as an error and nothing plays.
			if (audioItem == null)
			{
				PRIVARADebug.Log("PlayBackgroundSound.Start", LogLevel.Error, "Audio item '{0}' does not exist.", backgroundSound);
				return;
			}

			// When the item has its own prefab, that prefab's transform is passed to Play instead
			// of this object's transform.
			if (audioItem.AudioObjectPrefab != null)
			{
				transformToUse = AudioController.GetAudioItem(backgroundSound).AudioObjectPrefab.transform;	
			}
			
			if (backgroundSound != string.Empty)
			{
				AudioController.Play(backgroundSound, transformToUse); // Audio object will auto-destroy the next place it loads
			}
		}

		private void OnDisable()
		{
			if (AudioController.IsPlaying(backgroundSound))
			{
				AudioController.Stop(backgroundSound, 2f);
			}
		}
	}
}
