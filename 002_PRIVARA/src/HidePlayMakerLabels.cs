/*
 * Persists across scene loads and, after each load, leaves PlayMakerGUI state-label drawing
 * switched off whenever an instance exists.
 */
using UnityEngine;

public class HidePlayMakerLabels : MonoBehaviour {

	void Awake() 
	{
		DontDestroyOnLoad(gameObject);
	}

	void OnLevelWasLoaded(int level) 
	{
		if (PlayMakerGUI.Instance != null)
		{
			PlayMakerGUI.Instance.drawStateLabels = true;
			PlayMakerGUI.Instance.drawStateLabels = false;
		}
	}
}
