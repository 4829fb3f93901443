/*
 * Plays a movie by streaming it with WWW into a MovieTexture and sending its sound through
 * AudioController under the movieAudioID item. Load resolves the URL and starts the download. Play
 * saves loop and volume and starts a named coroutine that waits for the texture, then starts video
 * and audio. Update notices when playback ends by itself and calls Stop. Stop cancels the
 * coroutine, halts video and audio, clears the flags and raises MovieStopped.
 */
using System.Collections;
using System.Globalization;
using PRIVARA.Common.UnityLogger;
using UnityEngine;
using PRIVARA.Common.UnityHelpers;

public class PCMediaPlayer : MediaPlayer
{
	private const string PLAY_MOVIE_METHOD_NAME = "PlayCurrentMovieFile";
	
	private MovieTexture _movieTexture;
	private WWW _movieTextureWWW;
	
	private bool _wasPlayingLastFrame;
	private bool _loop;
	private float _volume;

	public GameObject audioObjectPrefab;
	public string movieAudioID = "movieAudio";
	public string movieAudioCategory = "Music";

	private void Update()
	{
		// Short-circuit keeps _movieTexture from being read before anything has played. A
		// true-then-false pair means the movie ended on its own, for example a non-looping clip
		// reaching its end.
		if (_wasPlayingLastFrame && !_movieTexture.isPlaying)
		{
			Stop();
		}
		// Only tracked once the coroutine has set _isPlaying, so the frames spent waiting for the
		// download never count as "playing".
		if (_isPlaying)
		{
			_wasPlayingLastFrame = _movieTexture.isPlaying;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		this.DestroyUnityObject(ref _movieTexture);
		DestroyWWWObject(ref _movieTextureWWW);
	}
	
	public override void Load(string loadingImageUrl, string movieUrl, bool canStretch)
	{
		if (!string.IsNullOrEmpty(movieUrl))
		{
			movieUrl = UrlHelpers.GetStreamingAssetsPathAbsoluteUrl(movieUrl);
		}

		base.Load(loadingImageUrl, movieUrl, canStretch);
		
		// Uses the converted URL, so the cache check compares the same absolute form each time.
		StartDownloadMovieFile(movieUrl);
	}

	public override void Play(bool loop, float volume)
	{
		if (_movieTexture == null)
		{
			throw new System.InvalidOperationException("Movie file cannot be played because no file was loaded.");
		}
		// Stored in fields because the coroutine is started by name with no arguments.
		_loop = loop;
		_volume = volume;
		
		// Starting by string name is what lets Stop cancel it with StopCoroutine(string).
		StartCoroutine(PLAY_MOVIE_METHOD_NAME);
	}

	public override void Stop()
	{
		// Cancels a coroutine still waiting on the download, so the movie won't start after Stop.
		StopCoroutine(PLAY_MOVIE_METHOD_NAME);
        
		if (_movieTexture.isPlaying)
		{
			_movieTexture.Stop();
		}
		if (CheckMovieAudioID())
		{
			AudioController.Stop(movieAudioID);
		}
		_isPlaying = false;
		// Cleared so the next Update does not call Stop a second time.
		_wasPlayingLastFrame = false;
		
		if (MovieStopped != null)
		{
			MovieStopped();
		}
	}

	public override void SetAudioVolume(float volume)
	{
		// Saved so audio started later by the coroutine uses this volume.
		_volume = volume;
		AudioItem audioItem = GetOrAddAudioItem();
		if (audioItem == null)
		{
			PRIVARADebug.Log("PCMediaPlayer.SetAudioVolume", LogLevel.Error, "No audio item was found with ID:{0}.", movieAudioID);
			return;
		}
		
		audioItem.Volume = volume;
		if (AudioController.IsPlaying(audioItem.Name))
		{
			// Each already playing object also gets the new volume, so the change takes effect now
			// and not just on the next play.
			foreach (AudioObject audioObject in AudioController.GetPlayingAudioObjects(audioItem.Name))
			{
				audioObject.volume = volume;
			}
		}
	}
	
	private void StartDownloadMovieFile(string url)
	{
		// Compares case-insensitively. Loading the same URL again keeps the existing download and
		// texture instead of fetching it again.
		if (_movieTextureWWW == null || string.Compare(_movieTextureWWW.url, url, true, CultureInfo.InvariantCulture) != 0)
		{
			this.DestroyUnityObject(ref _movieTexture);
			DestroyWWWObject(ref _movieTextureWWW);
			
			_movieTextureWWW = new WWW(url);
			
			_movieTexture = _movieTextureWWW.movie;
		}
	}
	
	private IEnumerator PlayCurrentMovieFile()
	{
		//it seems that www.isDone will be true if there's an error downloading the file, so check for errors first
		while (string.IsNullOrEmpty(_movieTextureWWW.error) && !_movieTexture.isReadyToPlay)
		{
			yield return null;
		}
		
		// Reached either on error or on readiness; the error check decides which.
		if (!string.IsNullOrEmpty(_movieTextureWWW.error))
		{
			PRIVARADebug.Log("MediaPlayer.PlayCurrentMovieFile", LogLevel.Error, "Error while streaming movie '{0}': {1}", _movieTextureWWW.url, _movieTextureWWW.error);
			yield break;
		}
		
		SetupAndPlayMovie(_loop);
		SetupAndPlayAudio(_volume);
		_isPlaying = true;
	}

	private void SetupAndPlayMovie(bool loop)
	{
		//only do this when there is a change
		if (MediaPlayerTexture != _movieTexture)
		{
			ResizeScreen(_movieTexture);
			MediaPlayerTexture = _movieTexture;
		}
		
		// Skipping Play when already playing means a repeated Play call does not restart the
		// video.
		if (!_movieTexture.isPlaying)
		{
			_movieTexture.loop = loop;
			_movieTexture.Play();
		}
	}
	
	private void SetupAndPlayAudio(float volume)
	{
		if (!CheckMovieAudioID())
		{
			return;
		}

		AudioItem audioItem = GetOrAddAudioItem();
		if (audioItem == null)
		{
			PRIVARADebug.Log("PCMediaPlayer.SetupAndPlayAudio", LogLevel.Error, "No audio item was found with ID:{0}.", movieAudioID);
			return;
		}
		
		//reset the state of the audio item when allocating a sub item
		if (audioItem.subItems == null || audioItem.subItems.Length == 0)
		{
			// The movie's clip always goes into the first sub item, so at least one must exist.
			audioItem.subItems = new []
			                     {
				                     new AudioSubItem()
			                     };
		}

		audioItem.Volume = volume;
		if (audioItem.subItems[0].Clip != _movieTexture.audioClip)
		{
			audioItem.subItems[0].Clip = _movieTexture.audioClip;
		}
		//only play when there is audio!
		if (audioItem.subItems[0].Clip != null && !AudioController.IsPlaying(movieAudioID))
		{
			AudioController.Play(movieAudioID);
		}
	}

	private AudioItem GetOrAddAudioItem()
	{
		if (!CheckMovieAudioID())
		{
			return null;
		}
		
		AudioItem audioItem = AudioController.GetAudioItem(movieAudioID);
		if (audioItem == null)
		{
			AudioCategory category = AudioController.GetCategory(movieAudioCategory);
			// If the category is missing, no item is made and null comes back; callers log and
			// skip audio.
			if (category != null)
			{
				audioItem = new AudioItem
				            {
					            Name = movieAudioID, 
						        AudioObjectPrefab = audioObjectPrefab
				            };
                AudioController.AddToCategory(category, audioItem);
			}
		}
		if (audioItem != null)
		{
			// Set on every call, whatever loop value Play was given.
			audioItem.Loop = true;
		}
		
		return audioItem;
	}

	private bool CheckMovieAudioID()
	{
		if (string.IsNullOrEmpty(movieAudioID))
		{
			PRIVARADebug.Log("PCMediaPlayer.CheckMovieAudioID", LogLevel.Error, "The movie audio ID cannot be empty.");
			return false;
		}
		return true;
	}
}
