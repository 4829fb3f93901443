using UnityEngine;

/// <summary>
/// Disables all audio listeners when instantiated. Enables them again when destroyed.
/// Adding an exception audio listener prevents the script from disabling that audio listener.
/// </summary>
public class DisableAllAudioListeners : MonoBehaviour
{
	public GameObject audioListenerException;
	
	private AudioListener[] _audioListeners;
	
	
	void OnEnable()
	{
		// Only active listeners found at enable time are turned off; later ones are left alone.
		_audioListeners = (AudioListener[]) FindObjectsOfType(typeof(AudioListener));
		foreach (var audioListener in _audioListeners) {
			if (audioListener.gameObject != audioListenerException) {
				audioListener.enabled = false;
			}
		}
	}
	
	void OnDisable()
	{
		foreach (var audioListener in _audioListeners) {
			// Skips listeners destroyed since OnEnable. Every listener found there is enabled
			// again, including the exception.
			if (audioListener != null) {
				audioListener.enabled = true;
			}
		}
	}
}
