/*
 * Wraps an audio object as a music track and reports when its playback has actually begun.
 * MusicObject.Create puts a MusicObject on the audio object's GameObject. Its Awake makes sure a
 * ThrowEventOnPlay and the AudioObject are on that same GameObject. ThrowEventOnPlay checks once
 * per frame and raises onStartedPlayingEvent a single time when the DSP clock reaches the audio
 * object's start time.
 */
using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers
{
	[RequireComponent(typeof(MusicObject))]
	public class ThrowEventOnPlay : MonoBehaviour
	{
		private MusicObject musicObject;

		/// <summary>
		/// Delegate for the event StartedPlaying.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="musicObject"></param>
		public delegate void OnStartedPlaying(object sender, MusicObject musicObject);

		/// <summary>
		/// Triggers when the musicObject starts playing
		/// </summary>
		public event OnStartedPlaying onStartedPlayingEvent;

		private void Awake()
		{
			musicObject = GetComponent<MusicObject>();
			if(musicObject == null)
			{
				Destroy(this);
			}
			StartCoroutine(CheckPlayingCoroutine());
		}

		System.Collections.IEnumerator CheckPlayingCoroutine()
		{
			while(enabled == true)
			{
				// A start time of -1 means playback is not scheduled yet. Once a time is set, the
				// event fires in the first frame where AudioSettings.dspTime has reached it. The
				// loop then breaks, so the event fires only once.
				if(musicObject.audioObject != null && musicObject.audioObject.startedPlayingAtTime != -1 && AudioSettings.dspTime >= musicObject.audioObject.startedPlayingAtTime)
				{
					if(onStartedPlayingEvent != null) onStartedPlayingEvent(this, musicObject);
					break;
				}
				yield return null;
			}
		}
	}

	public class MusicObject : MonoBehaviour
	{
		[HideInInspector]
		public ThrowEventOnPlay throwEventOnPlay;

		[HideInInspector]
		public AudioObject audioObject;

		private void Awake()
		{
			this.Initialize<ThrowEventOnPlay>(ref throwEventOnPlay);
			this.Initialize<AudioObject>(ref audioObject);
		}

		/// <summary>
		/// Reuses a component of type T that is already on the GameObject, and adds one only when
		/// none is found.
		/// </summary>
		private void Initialize<T>(ref T monoBehaviour) where T : MonoBehaviour
		{
			monoBehaviour = gameObject.GetComponent<T>();

			if(monoBehaviour == null)
			{
				monoBehaviour = gameObject.AddComponent<T>();
			}
		}
		
		/// <summary>
		/// Create the specified audioObject.
		/// </summary>
		/// <param name="audioObject">Audio object.</param>
		public static MusicObject Create(AudioObject audioObject)
		{	
			// Reuses an existing MusicObject on the audio object's GameObject, so calling Create
			// twice returns the same component.
			MusicObject musicObject = audioObject.gameObject.GetComponent<MusicObject>();
			if(musicObject == null)
			{
				musicObject = audioObject.gameObject.AddComponent<MusicObject>();	
			}
			
			return musicObject;
		}

	}
}
