/*
 * Adds a low-pass filter to one audio ID while this component is enabled. OnEnable fades a filter
 * onto every object already playing that ID and puts a filter on the item's prefab, so later plays
 * start filtered. OnDisable undoes the prefab change and fades the filter off the playing objects.
 * The prefab work runs only if the ID was playing at enable time.
 */
using UnityEngine;

using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing;

public class AddFilterToAudioObject : MonoBehaviour {

	public string audioID;
	public float fadeInTime;
	public float fadeOutTime;
	public float frequency;
	public float resonanceQ;
	
	/// <summary>
	/// Records that the item had no prefab of its own, so OnDisable clears the prefab instead of
	/// removing a filter.
	/// </summary>
	bool _hasAddedAudioPrefab;
	AudioItem _audioItem;
	
	void OnEnable() {
		
		if(AudioController.IsPlaying(audioID)) {
			foreach (AudioObject item in AudioController.GetPlayingAudioObjects(audioID)) {
				AudioMixManager.LPFFade(item, fadeInTime, frequency, resonanceQ);
			}
			
			_audioItem = AudioController.GetAudioItem(audioID);
			if(_audioItem.AudioObjectPrefab == null) {
				_audioItem.AudioObjectPrefab = ObjectPoolController.Instantiate(AudioController.Instance.AudioObjectPrefab);
				_audioItem.AudioObjectPrefab.transform.parent = AudioController.Instance.transform;
				_hasAddedAudioPrefab = true;
			} else {
				// The existing prefab is replaced by a pooled copy, so the filter goes onto the
				// copy and not the shared prefab.
				_audioItem.AudioObjectPrefab = ObjectPoolController.Instantiate(_audioItem.AudioObjectPrefab);
				_audioItem.AudioObjectPrefab.transform.parent = AudioController.Instance.transform;
			}
			
			AudioLowPassFilter audLPF = _audioItem.AudioObjectPrefab.GetComponent<AudioLowPassFilter>();
			if(audLPF == null) {
				audLPF = _audioItem.AudioObjectPrefab.AddComponent<AudioLowPassFilter>();
			}
			audLPF.cutoffFrequency = frequency;
			audLPF.lowpassResonaceQ = resonanceQ;
		}
	}
	
	void OnDisable() {
		
		// The settings are restored whenever OnEnable changed them.
		if(_audioItem != null) {
			if(_hasAddedAudioPrefab) {
				_audioItem.AudioObjectPrefab = null;
			} else {
				AudioLowPassFilter lpf = _audioItem.AudioObjectPrefab.GetComponent<AudioLowPassFilter>();
				// The filter is destroyed only if it still has this component's settings, so one
				// retuned elsewhere is kept.
				if(lpf.lowpassResonaceQ == resonanceQ && lpf.cutoffFrequency == frequency) {
					Destroy(lpf);
				}
			}
			
			_audioItem = null;
			_hasAddedAudioPrefab = false;
		}
		if(AudioController.IsPlaying(audioID)) {
			foreach (AudioObject item in AudioController.GetPlayingAudioObjects(audioID)) {
				AudioMixManager.RemoveLPFAudioObject(item, fadeOutTime);
			}
		}
	}
}
