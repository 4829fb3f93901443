/*
 * Hides both joystick GUI textures when the component awakes; both texture fields must be assigned
 * in the Inspector, since Awake dereferences them.
 */
using UnityEngine;
using PRIVARA.Common.EventSystem;
using PRIVARA.PlayerInput;

public class TapToMoveWithJoystickOnHold : MonoBehaviour 
{
	private enum LocomotionState
	{
		Walk,
		Run,
		Idle,
		SlowWalk
	}

	public GUITexture outerRingTexture;
	public GUITexture innerJoystickTexture;

	void Awake()
	{
		HideJoystickTextures();
	}
	
	
	private void HideJoystickTextures()
	{
		outerRingTexture.enabled = false;
		innerJoystickTexture.enabled = false;
	}

}
