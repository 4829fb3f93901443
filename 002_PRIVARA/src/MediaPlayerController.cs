/*
 * Forwards the MovieStopped callback and each playback call to one MediaPlayer component on the
 * same GameObject. That player is found once, on first use, and cached; later calls reuse it
 * without searching again.
 */
using System;
using UnityEngine;

public class MediaPlayerController : MonoBehaviour
{
	private MediaPlayer _mediaPlayer;

	public Action MovieStopped
	{
		get { return GetFirstEnabledMediaPlayer().MovieStopped; }
		set { GetFirstEnabledMediaPlayer().MovieStopped = value; }
	}

	public void Load(string movieUrl, bool canStretch)
	{
		GetFirstEnabledMediaPlayer().Load(movieUrl, canStretch);
	}

	public void Load(string loadingImageUrl, string movieUrl, bool canStretch)
	{
		GetFirstEnabledMediaPlayer().Load(loadingImageUrl, movieUrl, canStretch);
	}

	public void Play(bool loop, float volume)
	{
		GetFirstEnabledMediaPlayer().Play(loop, volume);
	}

	public void Stop()
	{
		GetFirstEnabledMediaPlayer().Stop();
	}

	public void SetAudioVolume(float volume)
	{
		GetFirstEnabledMediaPlayer().SetAudioVolume(volume);
	}

	/// <summary>
	/// Takes the first component in GetComponents order whose IsEnabled is true and caches it. The
	/// search is skipped once the cache is set, so components enabled later are not picked up. It
	/// throws if none qualifies, so every public member fails the same way.
	/// </summary>
	private MediaPlayer GetFirstEnabledMediaPlayer()
	{
		if (_mediaPlayer == null)
		{
			foreach (MediaPlayer mediaPlayer in GetComponents<MediaPlayer>())
			{
				if (mediaPlayer.IsEnabled)
				{
					_mediaPlayer = mediaPlayer;
					break;
				}
			}
		}
		
		if (_mediaPlayer == null)
		{
			throw new InvalidOperationException("No MediaPlayer component was found that works on the current OS.");
		}
		
		return _mediaPlayer;
	}
}
