/*
 * Plays a sound on enable only when this object's position is in front of the main camera and
 * inside its viewport.
 */
using UnityEngine;

public class PlaySoundIfInCameraView : MonoBehaviour
{
	
	public string soundToPlay;
	
	
	void OnEnable()
	{
		if (IsPointInCameraView(Camera.main, gameObject.transform.position)) {
			AudioController.Play(soundToPlay, gameObject.transform);
		}
	}
	
	bool IsPointInCameraView(Camera camera, Vector3 point)
	{
		Vector3 onScreen = camera.WorldToViewportPoint(point);
		// Viewport x and y must fall within 0 to 1, and z above 0 means in front of the camera.
		bool isInSight = (onScreen.z > 0 && new Rect(0, 0, 1, 1).Contains(onScreen));
		
		return isInSight;
	}
}
