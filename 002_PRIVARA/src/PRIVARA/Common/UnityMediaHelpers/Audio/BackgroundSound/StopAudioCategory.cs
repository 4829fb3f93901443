/*
 * Stops the audio objects that are playing in each listed category, passing fadeOutTime to each
 * Stop call, when the lifecycle callback chosen in stopCategoryOnUnityFunction runs. Each of the
 * four callbacks passes its own enum value, and only the matching one acts.
 */
using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.BackgroundSound {
	public class StopAudioCategory : MonoBehaviour {

		public UnityFunction stopCategoryOnUnityFunction;
		public enum UnityFunction {OnAwake, OnEnable, OnStart, OnDisable}

		public string[] categoriesToStop;
		public float fadeOutTime = 2f;

		private void Awake () {StopCategoryOnFunction(UnityFunction.OnAwake);}
		private void OnEnable () {StopCategoryOnFunction(UnityFunction.OnEnable);}
		private void OnDisable () {StopCategoryOnFunction(UnityFunction.OnDisable);}
		private void Start () {StopCategoryOnFunction(UnityFunction.OnStart);}

		void StopCategoryOnFunction (UnityFunction unityCall) {
			if (stopCategoryOnUnityFunction == unityCall) {
				foreach (string category in categoriesToStop) {
					// The playing objects are looked up at call time, so audio started after this
					// call keeps playing.
					foreach (AudioObject audioObject in AudioController.GetPlayingAudioObjectsInCategory(category)) {
						audioObject.Stop(fadeOutTime);
					}
				}
			}
		}
	}
}
