/*
 * Plays the named music when the object starts. When the object is disabled, it either switches to
 * the playlist or fades the music out over fadeOutTime.
 */
using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.BackgroundSound
{

	public class PlayMusic : MonoBehaviour
	{
		public string musicAudioId = string.Empty;
	
		public float fadeOutTime = 2f;
	
		public bool playPlaylistOnEnd = false;
	
		private void Start ()
		{
			AudioController.PlayMusic(musicAudioId);
		}
	
		private void OnDisable()
		{
			if(playPlaylistOnEnd)
				AudioController.PlayMusicPlaylist();
			else
				AudioController.StopMusic(fadeOutTime);
		}
	}
}
