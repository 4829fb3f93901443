/*
 * Switches the music while a collider stays inside this trigger, and can later switch it back.
 * Time inside builds up on each stay callback. Once it passes timeInTriggerForChange, the change
 * is made once through ChangeMusic.ChangeMusicWithPitch. RestoreMusicToOriginal schedules the
 * return only after the new track has played for at least letTrackPlayForTime.
 */
using UnityEngine;
using System.Collections;
using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing;
using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing.Helpers;
using PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.BackgroundSound
{
	public class ChangeMusicTrigger : MonoBehaviour {
	
		public string musicToPlay;
		
		public string transitionMusic;
		public float transitionLength;
		public string transitionBackMusic;
		public float transitionBackMusicTime;
		
		public float pitchingTimeIn;
		public float pitchingTimeOut;
		
		protected float _timeInTrigger = 0;
		public float[] restartStartTimes;
		
		public float timeInTriggerForChange;
		
		public float letTrackPlayForTime = 0;// minimum amount of time the new track should play
		protected float _timeAtPlay;
		
		protected bool _changed = false;
		
		private Coroutine _restoreRoutine;
		
		
		protected virtual void OnTriggerStay(Collider other) {
			
			// Adds the frame delta for each stay callback, so with several colliders inside, time
			// builds up faster.
			_timeInTrigger += Time.deltaTime;
			
			ReplaceMusicToNew();
			
		}

		protected virtual void OnTriggerExit(Collider other) {}
			
		protected void ReplaceMusicToNew(){
			
			if(_timeInTrigger>timeInTriggerForChange && !_changed) {
				
				// Cancels a pending return to the original music, so coming back during the wait
				// keeps the new track.
				if(_restoreRoutine != null){
					StopCoroutine(_restoreRoutine);
					_restoreRoutine = null;
				}
				
				// The fifth argument is two thirds of pitchingTimeIn, for example 0.6 when
				// pitchingTimeIn is 0.9.
				ChangeMusic.ChangeMusicWithPitch(musicToPlay, transitionMusic, transitionLength, pitchingTimeIn, (2.0f*pitchingTimeIn/3.0f), null);
				_changed = true;
				_timeAtPlay = Time.time;
				
			}
			
		}	
		
		protected void RestoreMusicToOriginal(string originalMusicName){
		
			if(_changed){
				
				_timeInTrigger = 0;

				// Waits out the rest of the minimum play time. With letTrackPlayForTime 5 and the
				// change made 2 s ago, it waits 3 s; after 8 s the clamp gives 0.
				float timeToWait = Mathf.Clamp(letTrackPlayForTime-(Time.time-_timeAtPlay), 0, letTrackPlayForTime);
				
				_restoreRoutine = StartCoroutine(ChangeBackToOriginalMusic(timeToWait,originalMusicName));
				
				_changed = false;
			}
			
		}
		
		IEnumerator ChangeBackToOriginalMusic(float time, string originalMusicName) {
		
			yield return new WaitForSeconds(time);
			
			ChangeMusic.ChangeMusicWithPitch(originalMusicName, transitionBackMusic, transitionBackMusicTime, pitchingTimeOut, 0, restartStartTimes);
			
		}


	
	}
}
