/*
 * Starts a named sound at a fixed time after the level loaded, and can restart it at a fixed
 * interval. Disabling stops it, and re-enabling runs a start that was still pending.
 */
using UnityEngine;
using PRIVARA.Common.UnityMediaHelpers.Audio;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.BackgroundSound
{
	public class PlayMusicInTime : MonoBehaviour
	{
		public string musicName;
		public float secondsFromLoad = 0.2f;
		
		private const float MICRO_FADE_TIME = 0.05f; // this is to remove pops caused when starting background music
	
		public bool isManualLoop;
		public float loopAtTime;
		
		private AudioObject _audioObject;
		private bool _resumePlay;
	
		private void Start()
		{
			if(musicName.Length>0)
			{
			    _audioObject = AudioController.Play(musicName, transform);
				
				_audioObject.Pause();
				
				// The sound is paused right after it starts and resumed on schedule. With
				// secondsFromLoad 0.2 and 0.05 s already passed, Play is invoked in 0.15 s; once
				// that time has passed, it is invoked at 0.
				Invoke("Play", Mathf.Clamp(secondsFromLoad - Time.timeSinceLevelLoad, 0f, secondsFromLoad));
			}
		}
		
		private void Play()
		{
			if(_audioObject!=null)
			{
				// A sound that is still playing is rewound to 0 rather than started again. With
				// isManualLoop set, this repeats every loopAtTime seconds.
				if(_audioObject.IsPlaying())
				{
					_audioObject.audioTime = 0f;
				}
				else
				{
					_audioObject.Play();
				}
			}
			else
			{
				_audioObject = AudioController.Play(musicName, transform);
			}
			
			if(isManualLoop)
			{
				Invoke("Play", loopAtTime);
			}
		}
		
		private void OnEnable()
		{
			if(_resumePlay)
			{
				_resumePlay = false;
				Play();
			}
		}
		
		private void OnDisable()
		{
			// Remembers whether a Play was still scheduled, so OnEnable can call it at once
			// instead.
			_resumePlay = IsInvoking("Play");
			CancelInvoke("Play");
			if(AudioController.IsPlaying(musicName))
			{
				AudioController.Stop(musicName);
			}
		}
	}
}
