/*
 * Plays the pig's sound effects from animation events. The flip sound always plays, while
 * PlaySound and PigOink play only when the pig's position is inside the main camera's view. Each
 * sound is attached to this transform.
 */
using UnityEngine;

/// <summary>
/// Plays SFX on the gigglePig from Animations.
/// </summary>
public class GigglePigSoundPlayer : MonoBehaviour
{
	public string flipSound;
	public string pigOinkSound;
	
	//********************************************************************************
	// Public Functions
	//********************************************************************************
	
	public void PlayFlipSound()
	{
		AudioController.Play(flipSound, gameObject.transform);
	}
	
	public void PlaySound(string sound)
	{
		if (PigIsInView()) {
			AudioController.Play(sound, transform);
		}
	}
	
	public void PigOink()
	{
		if (PigIsInView()) {
			AudioController.Play(pigOinkSound, transform);
		}
	}
	
	
	//********************************************************************************
	// Private Functions
	//********************************************************************************
	
	bool PigIsInView()
	{
		// Viewport coordinates run from 0 to 1 over the screen, and z is the depth in front of the
		// camera.
		Vector3 viewpos = Camera.main.WorldToViewportPoint(this.transform.position);
		// Example: (0.5, 0.5, 10) is in view, while (1.2, 0.5, 10) is off to the right and (0.5,
		// 0.5, -3) is behind the camera.
		return viewpos.z > 0 && new Rect(0, 0, 1, 1).Contains(viewpos);
	}
}
