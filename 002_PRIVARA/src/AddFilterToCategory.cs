/*
 * Adds a low-pass filter to a whole audio category while this component is enabled. OnEnable fades
 * the filter in on the category, gives the category a prefab copy carrying a filter, and does the
 * same for each item that has its own prefab. OnDisable removes the filters whose settings still
 * match this component's and then fades the category filter out. GetCategory is looked up on each
 * use, so the category must exist for both methods.
 */
using UnityEngine;

using PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing;

public class AddFilterToCategory : MonoBehaviour {

	public string category;
	public float fadeInTime;
	public float fadeOutTime;
	public float frequency;
	public float resonanceQ;

	void OnEnable () {
		AudioMixManager.LPFFadeCategory(category, fadeInTime, frequency, resonanceQ);
		
		// With no category prefab, a pooled copy of the controller's default prefab is used,
		// parented under the controller.
		if(AudioController.GetCategory(category).AudioObjectPrefab == null) {
			AudioController.GetCategory(category).AudioObjectPrefab = ObjectPoolController.Instantiate(AudioController.Instance.AudioObjectPrefab);
			AudioController.GetCategory(category).AudioObjectPrefab.transform.parent = AudioController.Instance.transform;
		} else {
			AudioController.GetCategory(category).AudioObjectPrefab = ObjectPoolController.Instantiate(AudioController.GetCategory(category).AudioObjectPrefab);
			AudioController.GetCategory(category).AudioObjectPrefab.transform.parent = AudioController.Instance.transform;
		}
		
		// The category copy always gets a new filter, while item copies below reuse one if it is
		// present.
		AudioLowPassFilter audLPF = AudioController.GetCategory(category).AudioObjectPrefab.AddComponent<AudioLowPassFilter>();
		audLPF.cutoffFrequency = frequency;
		audLPF.lowpassResonaceQ = resonanceQ;
		
		foreach (AudioItem item in AudioController.GetCategory(category).AudioItems) {
			
			// Items with no prefab of their own are skipped.
			if(item.AudioObjectPrefab != null) {
				item.AudioObjectPrefab = ObjectPoolController.Instantiate(item.AudioObjectPrefab);
				item.AudioObjectPrefab.transform.parent = AudioController.Instance.transform;

				AudioLowPassFilter audLPF2 = item.AudioObjectPrefab.GetComponent<AudioLowPassFilter>();
				if(audLPF2 == null) {
					audLPF2 = item.AudioObjectPrefab.AddComponent<AudioLowPassFilter>();
				}
				audLPF2.cutoffFrequency = frequency;
				audLPF2.lowpassResonaceQ = resonanceQ;
			}
		}
		
	}
	
	void OnDisable () {
		
		if(AudioController.GetCategory(category).AudioObjectPrefab != null) {
			AudioLowPassFilter audLPF = AudioController.GetCategory(category).AudioObjectPrefab.GetComponent<AudioLowPassFilter>();
			// Example: frequency 800 and resonanceQ 1 destroy a filter only if it still reads 800
			// and 1.
			if(audLPF.lowpassResonaceQ == resonanceQ && audLPF.cutoffFrequency == frequency) {
				Destroy(audLPF);
			}
		}
		
		foreach (AudioItem item in AudioController.GetCategory(category).AudioItems) {
			if(item.AudioObjectPrefab != null) {
				AudioLowPassFilter audLPF2 = item.AudioObjectPrefab.GetComponent<AudioLowPassFilter>();
				if(audLPF2.lowpassResonaceQ == resonanceQ && audLPF2.cutoffFrequency == frequency) {
					Destroy(audLPF2);
				}
			}
		}
		AudioMixManager.RemoveLPFCategory(category, fadeOutTime, resonanceQ);
	}
}
