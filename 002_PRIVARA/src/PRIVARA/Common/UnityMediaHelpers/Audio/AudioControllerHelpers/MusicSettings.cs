/*
 * Serializable music and playlist options, set in the inspector and passed to MusicController on
 * each call. Each property only reads or writes its backing field.
 */
using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers
{
	[System.Serializable]
	public class MusicSettings
	{
		// Playlist
		[SerializeField]
		bool _shufflePlaylist = false;
		[SerializeField]
		float _musicCrossFadeTime;
		[SerializeField]
		string[] _musicPlaylist;
		[SerializeField]
		AudioItem[] _musicPlaylistAudioItems;
		[SerializeField]
		bool _crossfadePlaylist = false;
		[SerializeField]
		float _delayBetweenPlaylistTracks = 0f;
		[SerializeField]
		bool _loopPlaylist;
		[SerializeField]
		bool _beatMatch;

		public bool BeatMatch {
			get { return _beatMatch; }
			set { _beatMatch = value; }
		}

		public bool ShufflePlaylist {
			get { return _shufflePlaylist; }
			set { _shufflePlaylist = value; }
		}

		/// <summary>
		/// Used both for fading out the old track and for fading in the new one when tracks change.
		/// </summary>
		public float MusicCrossFadeTime {
			get { return _musicCrossFadeTime; }
			set { _musicCrossFadeTime = value; }
		}

		/// <summary>
		/// Only its length is used to choose track indices. That index then selects from
		/// MusicPlaylistAudioItems, which needs an entry at every index of this array.
		/// </summary>
		public string[] MusicPlaylist {
			get { return _musicPlaylist; }
			set { _musicPlaylist = value; }
		}
		
		public AudioItem[] MusicPlaylistAudioItems {
			get { return _musicPlaylistAudioItems; }
			set { _musicPlaylistAudioItems = value; }
		}

		/// <summary>
		/// Seconds to wait before the next playlist track starts after one has finished.
		/// </summary>
		public float DelayBetweenPlaylistTracks {
			get { return _delayBetweenPlaylistTracks; }
			set { _delayBetweenPlaylistTracks = value; }
		}

		public bool LoopPlaylist {
			get { return _loopPlaylist; }
			set { _loopPlaylist = value; }
		}

		public bool CrossfadePlaylist {
			get { return _crossfadePlaylist; }
			set { _crossfadePlaylist = value; }
		}
	}
}
