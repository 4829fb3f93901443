/*
 * Plays background music as one current track with at most one pending next track, and runs a
 * playlist of tracks on top of that. The PlayMusic overloads narrow an audio item to its first
 * sub-item and work out a start offset and a delay from the change mode. They then either start
 * the track as current, or build a silent next track that OnMusicChangeRequest swaps in, at once
 * or when its ThrowEventOnPlay reports that playback began. The playlist methods pick track
 * indices from the history in _playlistPlayed and feed them to the same PlayMusic path, and
 * NotifyPlaylistTrackCompleteleyPlayed advances after a finished track.
 */
using UnityEngine;
using System.Collections.Generic;
using PRIVARA.Common.UnityLogger;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers
{
	public class MusicController
	{
		/// <summary>
		/// Holds the next track's own volume while that track is muted for the crossfade, and
		/// OnMusicChangeRequest writes it back. Only one pending track exists at a time, so one
		/// field covers it.
		/// </summary>
		private float _nextMusicVolumeExludingCategory;

		/// <summary>
		/// Delegate for the event Changed.
		/// </summary>
		/// <param name="musicObject"></param>
		public delegate void OnMusicChanged(MusicObject musicObject);
		
		/// <summary>
		/// Triggers when Music changes
		/// </summary>
		public event OnMusicChanged onMusicChangedEvent;

		/// <summary>
		/// Created lazily by Instance. The constructor has no access modifier, so it is private and
		/// Instance is the only way to get a controller.
		/// </summary>
		private static MusicController instance;
		
		/// <summary>
		/// The current and pending tracks are held at type level through these static references,
		/// not on the instance.
		/// </summary>
		static PoolableReference<MusicObject> _currentMusicReference = new PoolableReference<MusicObject>();
		static PoolableReference<MusicObject> _nextMusicReference = new PoolableReference<MusicObject>();
		internal MusicObject CurrentMusic
		{
			get {
				return _currentMusicReference.Get(); 
			}
			set {
				// Assigning the object that is already current is skipped, so the reference is
				// only written on a real change.
				if (value != CurrentMusic){
					_currentMusicReference.Set(value, true);
				}
			}
		}
		/// <summary>
		/// The track waiting to replace CurrentMusic, or null when no change is pending. Like
		/// CurrentMusic, it only writes the reference when the value differs.
		/// </summary>
		private MusicObject _NextMusic {
			get {
				return _nextMusicReference.Get();
			}
			set {
				if (value != _NextMusic){
					_nextMusicReference.Set(value, true);
				}
			}
		}
		
		/// <summary>
		/// Set when a playlist track starts. It is cleared when no further track can be chosen, and
		/// playlist advancing only happens while it is true.
		/// </summary>
		internal bool _isPlaylistPlaying;
		
		/// <summary>
		/// Playlist indices in play order, with the newest last. Shuffle uses it to avoid recent
		/// tracks, in-order mode reads its last entry, and the previous-track methods trim it.
		/// </summary>
		internal List<int> _playlistPlayed = new List<int>();
		
		/// <summary>
		/// Checked only by the PlayMusic overloads that take an AudioItem. The sub-item overloads
		/// play whatever its value.
		/// </summary>
		internal bool _musicEnabled;
		
		/// <summary>
		/// Settings from the last sub-item PlayMusic call. OnMusicChangeRequest reads the crossfade
		/// time from here, because the event handler receives no settings.
		/// </summary>
		MusicSettings _currentMusicSettings;

		MusicController()
		{
			_currentMusicSettings = new MusicSettings();
			_musicEnabled = true;
			_isPlaylistPlaying = false;
		}

		/// <summary>
		/// This will return an instance and will create one if needed.
		/// </summary>
		public static MusicController Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new MusicController();
				}
				return instance;
			}
		}
		
		/// <summary>
		/// Stamps the item's last-played time, lets AudioControllerHelper choose sub-items, and
		/// passes the first one to the change-mode overload. A null choice yields null. When
		/// several sub-items come back, it logs a debug message and plays only the first.
		/// </summary>
		internal MusicObject PlayMusic(AudioItem audioItem, Vector3 position, Transform parentObject, float volume, AudioControllerProperties audioControllerProperties, MusicSettings musicSettings, MusicChangeMode musicChangeMode)
		{
			if(!_musicEnabled) return null;
			
			audioItem._lastPlayedTime = AudioController.systemTime;
			
			AudioSubItem[] subItems = AudioControllerHelper.ChooseSubItems(audioItem);
			
			if(subItems == null) return null;
			
			if(subItems.Length>1)
			{
				// ERROR: Music should only have 1 subItem
				PRIVARADebug.LogDebug("AudioController:PlayMusic", "Music items should have only 1 subItem");
			}
			
			AudioSubItem audioSubItem = subItems[0];
			
			return PlayMusic(audioSubItem, position, parentObject, volume, audioControllerProperties, musicSettings, musicChangeMode);
		}
		
		/// <summary>
		/// True when every bit of options is also set in flags. Callers pass the mode constant
		/// first, so IsFlagSet(OnBar, mode) asks whether mode contains all of OnBar's bits.
		/// </summary>
		private bool IsFlagSet(MusicChangeMode options, MusicChangeMode flags)
		{
			return options == (options & flags);
		}
		
		/// <summary>
		/// Turns a change mode into a start offset in the new clip and a delay before it plays.
		/// Start-offset flags and timing flags are checked separately. With no current track, the
		/// timing flags are ignored and the track plays at once. If a track is playing and no
		/// timing flag matches, nothing plays and null comes back.
		/// </summary>
		internal MusicObject PlayMusic(AudioSubItem audioSubItem, Vector3 position, Transform parentObject, float volume, AudioControllerProperties audioControllerProperties, MusicSettings musicSettings, MusicChangeMode musicChangeMode)
		{	
			float startTime = 0f;
			
			// Determine transition time for next music start
			if(IsFlagSet(MusicChangeMode.ToRandomBar, musicChangeMode))
			{
				float bar = GetTimeOfABar(audioSubItem);
				// Starts on a whole bar. With a 10 s clip and 2 s bars, FloorToInt gives 5 and the
				// integer Random.Range picks 0 to 4, so the offset is 0, 2, 4, 6 or 8 s.
				startTime = Random.Range(0, Mathf.FloorToInt(audioSubItem.Clip.length / bar)) * bar;
			}
			else if(IsFlagSet(MusicChangeMode.ToIdealTransitionPoint, musicChangeMode) && audioSubItem.idealTransitionPoints != null && audioSubItem.idealTransitionPoints.Length != 0)
			{
				// One of the sub-item's transition points is chosen at random as the start offset.
				// A null or empty list leaves the start at 0.
				int randomIndex = Random.Range(0, audioSubItem.idealTransitionPoints.Length);
				startTime = audioSubItem.idealTransitionPoints[randomIndex];
			}
			
			// if there is no current music, start it immediately
			if(CurrentMusic == null)
			{
				return PlayMusic(audioSubItem, position, parentObject, volume, 0f, startTime, audioControllerProperties, musicSettings);
			}
			else if(IsFlagSet(MusicChangeMode.OnBar, musicChangeMode))
			{
				// ON Bar
				// CurrentMusic should have a clip assigned to it for getting BPM
				float bar = GetTimeOfABar(CurrentMusic.audioObject.subItem); 
				// Waits for the end of the current bar of the playing track, measured with that
				// track's BPM. With 2 s bars and the source at 4.5 s, 4.5 % 2 = 0.5, so the delay
				// is 1.5 s. Exactly on a bar line, the full 2 s is waited.
				float timeUntilNextBar = bar - ((CurrentMusic.GetComponent<AudioSource>()).time % bar);
				
				return PlayMusic(audioSubItem, position, parentObject, volume, timeUntilNextBar, startTime, audioControllerProperties, musicSettings);
			}
			else if(IsFlagSet(MusicChangeMode.OnIdealTransitionPoint, musicChangeMode))
			{
				// Finds the nearest transition point after the current time, with clipLength
				// standing for none found. With points 10, 30, 50, a 60 s clip and time 35, it
				// finds 50, which gives a 15 s delay.
				float nextOffsetLength = CurrentMusic.audioObject.clipLength;
				for(int i = 0; i < CurrentMusic.audioObject.subItem.idealTransitionPoints.Length; i++)
				{
					if(CurrentMusic.audioObject.subItem.idealTransitionPoints[i] > CurrentMusic.audioObject.audioTime && CurrentMusic.audioObject.subItem.idealTransitionPoints[i] < nextOffsetLength)
					{
						nextOffsetLength = CurrentMusic.audioObject.subItem.idealTransitionPoints[i];
					}
				}
				
				// No point lies ahead in this pass of the clip, so it waits for the earliest point
				// in the next pass. At time 55, the smallest point 10 becomes 60 + 10 = 70, which
				// is again a 15 s delay.
				if(nextOffsetLength == CurrentMusic.audioObject.clipLength)
				{
					for(int i = 0; i < CurrentMusic.audioObject.subItem.idealTransitionPoints.Length; i++)
					{
						if(CurrentMusic.audioObject.subItem.idealTransitionPoints[i] < nextOffsetLength)
						{
							nextOffsetLength = CurrentMusic.audioObject.subItem.idealTransitionPoints[i];
						}
					}
					
					nextOffsetLength = CurrentMusic.audioObject.clipLength + nextOffsetLength;
				}
				
				float delay = nextOffsetLength - CurrentMusic.audioObject.audioTime;
				return PlayMusic(audioSubItem, position, parentObject, volume, delay, startTime, audioControllerProperties, musicSettings);
			}
			else if(IsFlagSet(MusicChangeMode.Immediate, musicChangeMode))
			{
				return PlayMusic(audioSubItem, position, parentObject, volume, 0f, startTime, audioControllerProperties, musicSettings);
			}
			
			return null;
		}

		
		private float GetTimeOfABar(AudioSubItem audioSubItem)
		{
			int timeDivisionValue = 4;
			// Beats per bar come from the time signature. Any signature not listed keeps 4.
			switch (audioSubItem.timeSignature)
			{
			case AudioSubItem.TimeSignature.FourFourths:
				timeDivisionValue = 4;
				break;
			case AudioSubItem.TimeSignature.SixEights:
				timeDivisionValue = 6;
				break;
			case AudioSubItem.TimeSignature.ThreeFourths:
				timeDivisionValue = 3;
				break;
			case AudioSubItem.TimeSignature.TwoFourths:
				timeDivisionValue = 2;
				break;
			}
			
			// Seconds per beat times beats per bar. 120 BPM in 4/4 gives 60 / 120 * 4 = 2 s, and
			// 6/8 counts as six beats at the same BPM.
			float timeSignatureMeasure = 60f/audioSubItem.BPM*timeDivisionValue;
			
			return timeSignatureMeasure;
		}
		
		/// <summary>
		/// Plays the first subItem chosen for the passed in item
		/// </summary>
		/// <returns>The music.</returns>
		/// <param name="audioItem">Audio item.</param>
		/// <param name="parentObj">Parent object.</param>
		/// <param name="position">Position.</param>
		/// <param name="volume">Volume.</param>
		/// <param name="delay">Delay.</param>
		/// <param name="startTime">Start time.</param>
		internal MusicObject PlayMusic(AudioItem audioItem, Vector3 position, Transform parentObj, float volume, float delay, float startTime, AudioControllerProperties audioControllerProperties, MusicSettings musicSettings)
		{
			// Does the same item-to-sub-item narrowing as the change-mode overload, but the caller
			// gives the delay and start time directly. The playlist path comes through here.
			if(!_musicEnabled) return null;
			
			audioItem._lastPlayedTime = AudioController.systemTime;
			
			AudioSubItem[] subItems = AudioControllerHelper.ChooseSubItems(audioItem);
			
			if(subItems == null) return null;
			
			if(subItems.Length>1)
			{
				// ERROR: Music should only have 1 subItem
				PRIVARADebug.LogDebug("AudioController:PlayMusic", "Music items should have only 1 subItem");
			}
			
			AudioSubItem audioSubItem = subItems[0];
			
			return PlayMusic(audioSubItem, position, parentObj, volume, delay, startTime, audioControllerProperties, musicSettings);
		}
		
		// Used for spacing Music start time and end transition
		internal MusicObject PlayMusic(AudioSubItem audioSubItem, Vector3 position, Transform parentObj, float volume, float delay, float startTime, AudioControllerProperties audioControllerProperties, MusicSettings musicSettings)
		{
			//Save settings
			_currentMusicSettings = musicSettings;
			
			
			// With a track already playing, the new one is built as the pending next track, muted,
			// started after the delay and then swapped in by OnMusicChangeRequest. Otherwise it
			// becomes current directly. Any earlier pending track is destroyed first, so only the
			// latest request survives.
			if(CurrentMusic != null)
			{
				if(_NextMusic != null)
				{
					UnityEngine.Object.Destroy(_NextMusic.gameObject);
				}
				
				// *** INSTANTIATING MUSIC OBJECT
				AudioObject audioObject = AudioObjectCreation.CreateAudioObjectFromSubItem(audioSubItem, volume, position, parentObj, delay, startTime, audioControllerProperties.audioObjectPrefab, audioControllerProperties.usePooledAudioObjects);
				
				_NextMusic = MusicObject.Create(audioObject); // Must have MusicEvent - used for knowing when clip started playing
				
				
				// Pitches the new track so its tempo matches the playing one. A current track at
				// 120 BPM and a new one at 100 BPM give pitch 1.2.
				if(musicSettings.BeatMatch)
					_NextMusic.GetComponent<AudioSource>().pitch = CurrentMusic.audioObject.subItem.BPM / audioSubItem.BPM;

				

				// HACK: Have to do silly things to get fading to work
				_nextMusicVolumeExludingCategory = _NextMusic.audioObject._volumeExcludingCategory;
				// Keeps the next track silent until OnMusicChangeRequest restores the stored
				// volume and fades it in. _ApplyVolume pushes the zero to the source now.
				_NextMusic.audioObject._volumeExcludingCategory = 0f;
				audioObject._ApplyVolume();

				
				// Starts the next track with only the caller's delay. The sub-item's own delays
				// and fade-in, which PlayAudioSubItem adds in the else branch, are not applied
				// here.
				_NextMusic.audioObject.Play(delay);
				
				_NextMusic.name = string.Format("Next Music: {0}", _NextMusic.audioObject.audioID);
				
				// With a delay, the swap waits for ThrowEventOnPlay, which fires once playback has
				// begun on the DSP clock. With no delay, the swap runs immediately.
				if(delay > 0f)
				{
					// when music starts
					// Will wait for the new music to start, then will start the
					// change to music change behavior
					if(_NextMusic.throwEventOnPlay != null)
					{
						_NextMusic.throwEventOnPlay.onStartedPlayingEvent += OnMusicChangeRequest;
					}
				}
				else
				{
					OnMusicChangeRequest(this, _NextMusic);
				}
			}
			else
			{
				// *** INSTANTIATING MUSIC OBJECT
				//    - playing, but on not parented so that it won't get destroyed between levels
				AudioObject audioObject = PlayFunctions.PlayAudioSubItem(audioSubItem, volume, position, parentObj, delay, startTime, false, audioControllerProperties.audioObjectPrefab, audioControllerProperties.usePooledAudioObjects);
				
				// The first track is played through PlayFunctions, which adds the sub-item and
				// item delays and any fade-in. It is then wrapped as a MusicObject.
				CurrentMusic = MusicObject.Create(audioObject); // Must have MusicEvent - used for knowing when clip started playing
				
				CurrentMusic.name = string.Format("Current Music: {0}", CurrentMusic.audioObject.audioID);

			}
			
			// When the swap is delayed, this is still the old track. The new one becomes
			// CurrentMusic only when OnMusicChangeRequest runs.
			return CurrentMusic;
		}

		
		/// <summary>
		/// Swaps the pending track in. The old current track fades out and the new one fades in
		/// over the same crossfade time, and the volume saved when it was muted is restored. It
		/// then raises onMusicChangedEvent, and finally unhooks and destroys the ThrowEventOnPlay
		/// so it cannot start another swap.
		/// </summary>
		private void OnMusicChangeRequest(object sender, MusicObject musicObject)
		{	
			// If the music already exists, then we'll fade it out
			if(CurrentMusic != null)
			{
				CurrentMusic.audioObject.Stop(_currentMusicSettings.MusicCrossFadeTime);
				
				CurrentMusic.name = string.Format("Previous Music (Fading Out): {0}", CurrentMusic.audioObject.audioID);
			}
			
			CurrentMusic = musicObject;
			
			// Cleared at once, so a later PlayMusic call does not destroy the track that has just
			// become current.
			_NextMusic = null;
			
			CurrentMusic.name = string.Format("Current Music: {0}", CurrentMusic.audioObject.audioID); 
			
			CurrentMusic.audioObject._volumeExcludingCategory = _nextMusicVolumeExludingCategory;
			
			CurrentMusic.audioObject.FadeIn(_currentMusicSettings.MusicCrossFadeTime);
			
			if(onMusicChangedEvent != null)
				onMusicChangedEvent(musicObject);
			
			if(CurrentMusic.throwEventOnPlay != null)
			{
				CurrentMusic.throwEventOnPlay.onStartedPlayingEvent -= OnMusicChangeRequest;
				UnityEngine.Object.Destroy(CurrentMusic.throwEventOnPlay);
			}
		}
		
		
		/// <summary>
		/// Fades the current track out over fadeOutTime and drops the reference. Returns false when
		/// nothing is current.
		/// </summary>
		internal bool StopMusic(float fadeOutTime)
		{	
			if(CurrentMusic != null)
			{
				CurrentMusic.audioObject.Stop(fadeOutTime);
				CurrentMusic = null;
				return true;
			}
			else
			{
				return false;
			}
		}
		
		/// <summary>
		/// Pauses only the current track, and returns false when there is none.
		/// </summary>
		internal bool PauseMusic()
		{
			if(CurrentMusic != null)
			{
				CurrentMusic.audioObject.Pause();
				return true;
			}
			else
			{
				return false;
			}
		}
		
		/// <summary>
		/// Clears the history so the first pick starts fresh (in order, from track 0), then plays
		/// with no delay.
		/// </summary>
		internal MusicObject PlayMusicPlaylist(Vector3 position, Transform parentObj, AudioControllerProperties audioControllerProperties, MusicSettings musicSettings)
		{
			ResetLastPlayedList();
			return PlayNextMusicOnPlaylist(0, position, parentObj, audioControllerProperties, musicSettings);
		}
		
		/// <summary>
		/// A negative index means the playlist has nothing left to play, so it returns null without
		/// touching state. Otherwise the index is recorded and the track plays at volume 1 from its
		/// start. Looping is switched off so the clip ends and the next track can follow.
		/// </summary>
		private MusicObject PlayMusicTrackWithID(int nextTrack, float delay, bool addToPlayedList, Vector3 position, Transform parentObj, AudioControllerProperties audioControllerProperties, MusicSettings musicSettings)
		{
			if(nextTrack < 0) 
			{
				// stop playlist
				return null;
			}
			
			_playlistPlayed.Add(nextTrack);
			_isPlaylistPlaying = true;
			
			MusicObject musicObj = PlayMusic(musicSettings.MusicPlaylistAudioItems[nextTrack], position, parentObj, 1f, delay, 0, audioControllerProperties, musicSettings);
			
			if(musicObj != null)
			{
				musicObj.audioObject._isCurrentPlaylistTrack = true;
				musicObj.GetComponent<AudioSource>().loop = false;
			}
			
			return musicObj;
		}
		
		internal MusicObject PlayNextMusicOnPlaylist(float delay, Vector3 position, Transform parentObj, AudioControllerProperties audioControllerProperties, MusicSettings musicSettings)
		{	
			int nextTrack = GetMusicTrackID(musicSettings);
			
			return PlayMusicTrackWithID(nextTrack, delay, true, position, parentObj, audioControllerProperties, musicSettings);
		}
		
		internal MusicObject PlayPreviousMusicOnPlaylist(float delay, Vector3 position, Transform parentObj, AudioControllerProperties audioControllerProperties, MusicSettings musicSettigs)
		{
			int nextTrack = GetPreviousMusicTrack(musicSettigs);
			
			return PlayMusicTrackWithID(nextTrack, delay, false, position, parentObj, audioControllerProperties, musicSettigs);
		}
		
		private void ResetLastPlayedList()
		{
			_playlistPlayed.Clear();
		}
		
		/// <summary>
		/// Returns -1 for a missing or empty playlist, 0 for one track, and otherwise a shuffled or
		/// in-order pick. Only MusicPlaylist's length decides the range, and the index is then used
		/// on MusicPlaylistAudioItems.
		/// </summary>
		internal int GetMusicTrackID(MusicSettings musicSettings)
		{
			if(musicSettings.MusicPlaylist == null || musicSettings.MusicPlaylist.Length==0)
				return -1;
			
			if(musicSettings.MusicPlaylist.Length == 1)
			{
				return 0;
			}
			else if(musicSettings.ShufflePlaylist)
			{ 
				// Shuffled Playlist
				return GetNextMusicTrackShuffled(musicSettings);
			}
			else
			{ 
				// In Order
				return GetNextMusicTrackInOrder(musicSettings);
			}
		}
		
		internal int GetPreviousMusicTrack(MusicSettings musicSettings)
		{
			if(musicSettings.MusicPlaylist == null || musicSettings.MusicPlaylist.Length==0)
				return -1;
			
			if(musicSettings.MusicPlaylist.Length == 1)
			{
				return 0;
			}
			else if(musicSettings.ShufflePlaylist)
			{ 
				// Shuffled Playlist
				return GetPreviousMusicTrackShuffled(musicSettings);
			}
			else
			{ 
				// In Order
				return GetPreviousMusicTrackInOrder(musicSettings);
			}
		}
		
		/// <summary>
		/// Goes back one step in the history. With [4, 1, 7] it returns 1 and trims the list to
		/// [4], and PlayMusicTrackWithID then records 1 again, giving [4, 1]. With fewer than two
		/// entries it returns -1.
		/// </summary>
		private int GetPreviousMusicTrackShuffled(MusicSettings musicSettings)
		{
			if(_playlistPlayed.Count >= 2)
			{
				int prevMusic = _playlistPlayed[_playlistPlayed.Count-2];
				RemoveLastPlayedOnList(musicSettings);
				RemoveLastPlayedOnList(musicSettings);
				
				return prevMusic;
			}
			else
			{
				return -1;
			}
		}
		
		private void RemoveLastPlayedOnList(MusicSettings musicSettings)
		{
			_playlistPlayed.RemoveAt( _playlistPlayed.Count-1 );
		}
		
		
		/// <summary>
		/// Picks uniformly among tracks that are not in the newest part of the history. Without
		/// looping, every played track is excluded, and -1 comes back once all have played. With
		/// looping, the excluded count is capped at length minus Clamp(length / 4, 2, 10), with a
		/// minimum of 1. For 12 tracks with 10 played, the cap is 12 - 3 = 9, which leaves 3
		/// candidates.
		/// </summary>
		private int GetNextMusicTrackShuffled(MusicSettings musicSettings)
		{
			// Do not have the last few tracks be chosen when shuffling
			HashSet_Flash<int> disallowedTracks = new HashSet_Flash<int>();
			int recentlyPlayedToSkip = _playlistPlayed.Count;
			if(musicSettings.LoopPlaylist)
			{
				int factorForRemovingChoices = Mathf.Clamp(musicSettings.MusicPlaylist.Length/4, 2, 10);
				if(recentlyPlayedToSkip > musicSettings.MusicPlaylist.Length - factorForRemovingChoices)
				{
					recentlyPlayedToSkip =  musicSettings.MusicPlaylist.Length - factorForRemovingChoices;
					if(recentlyPlayedToSkip<1)
					{
						recentlyPlayedToSkip = 1;
					}
				}
			}
			else
			{
				if(recentlyPlayedToSkip>=musicSettings.MusicPlaylist.Length)
				{
					return -1;
				}
			}
			
			for(int i = 0; i < recentlyPlayedToSkip; i++)
			{
				// Walks back from the newest entry. Repeated indices in the history collapse into
				// one entry in the set.
				disallowedTracks.Add(_playlistPlayed[_playlistPlayed.Count-1-i]);
			}
			
			
			List<int> allowedTracks = new List<int>();
			for(int i = 0; i < musicSettings.MusicPlaylist.Length; i++)
			{
				if(!disallowedTracks.Contains(i))
				{
					allowedTracks.Add(i);
				}
			}
			
			int nextTrack = allowedTracks[Random.Range(0, allowedTracks.Count)];
			
			
			return nextTrack;
		}
		
		/// <summary>
		/// Follows the last recorded index. After track 2 of 3, index 3 is past the end, so it
		/// wraps to 0 when looping and returns -1 otherwise.
		/// </summary>
		private int GetNextMusicTrackInOrder(MusicSettings musicSettings)
		{
			if(_playlistPlayed.Count == 0) return 0; // start on first track
			
			int nextTrack = _playlistPlayed[_playlistPlayed.Count-1] + 1;
			if(nextTrack>=musicSettings.MusicPlaylist.Length) 
			{
				if(musicSettings.LoopPlaylist)
				{
					nextTrack = 0;
				}
				else
				{
					return -1;
				}
			}
			return nextTrack;
		}
		
		/// <summary>
		/// Steps back numerically from the last recorded index. With [0, 1, 2] it returns 1 and
		/// trims the list to [0], and the replay records 1 again. Below index 0 it wraps to the
		/// last track when looping. With fewer than two entries, looping jumps to the last track
		/// and non-looping gives -1.
		/// </summary>
		private int GetPreviousMusicTrackInOrder(MusicSettings musicSettings)
		{
			if(_playlistPlayed.Count < 2) 
			{
				if(musicSettings.LoopPlaylist)
				{
					return musicSettings.MusicPlaylist.Length-1; //Dirty, but if only one music track currently playing, then just loop to the track
				}
				else
				{
					return -1;
				}
			}
			
			int nextTrack = _playlistPlayed[_playlistPlayed.Count-1] - 1;
			
			RemoveLastPlayedOnList(musicSettings);
			RemoveLastPlayedOnList(musicSettings);
			
			if(nextTrack<0) 
			{
				if(musicSettings.LoopPlaylist)
				{
					nextTrack = musicSettings.MusicPlaylist.Length-1;
				}
				else
				{
					return -1;
				}
			}
			return nextTrack;
		}
		
		/// <summary>
		/// Clears the finished track's playlist flag. Only if that track is still current does it
		/// start the next one after DelayBetweenPlaylistTracks, at the same position and parent. A
		/// null result ends playlist mode.
		/// </summary>
		internal void NotifyPlaylistTrackCompleteleyPlayed(MusicObject musicObject, AudioControllerProperties audioControllerProperties, MusicSettings musicSettings)
		{
			musicObject.audioObject._isCurrentPlaylistTrack = false;
		
			//it lets me know that the currentMusic object that just notified me of its 
			//completion is no longer playing and moves onto the next playlist track
			if(_isPlaylistPlaying && CurrentMusic == musicObject)
			{
				if(null == PlayNextMusicOnPlaylist(musicSettings.DelayBetweenPlaylistTracks, musicObject.transform.position, musicObject.transform.parent, audioControllerProperties, musicSettings))
				{
					// Since we can't play another track on the playlist, just stop the playlist behavior
					_isPlaylistPlaying = false;
				}


			}
		}
	}
}
