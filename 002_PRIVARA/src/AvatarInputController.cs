/*
 * Each frame, reads the vertical and horizontal axes and posts a MoveInputEvent only when either
 * value changed. Enter, keypad Enter and Space presses and releases are routed to
 * ActionKeyPressed, which currently has an empty body. JoystickInput writes the same fields and
 * posts directly.
 */
using PRIVARA.Common.EventSystem;
using PRIVARA.PlayerInput;
using UnityEngine;

public class AvatarInputController : MonoBehaviour
{
	private const float CONTROLLER_EXTENTS = 15f;
	private const float MAX_WAIT_BETWEEN_DIRECTION_CHANGES = 6f;
	private const float MAX_WAIT_BETWEEN_SPEED_CHANGES = 6f;
	private const float CHANCE_TO_WALK_FORWARD = 0.5f;
	
	float _previousDirection;
	float _previousSpeed;
	
	private float _speedInput;
	private float _directionInput;


	private void Update()
	{
		_speedInput = Input.GetAxis("Vertical");
		_directionInput = Input.GetAxis("Horizontal");

		if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
		{
			ActionKeyPressed(true);
		}
		if (Input.GetKeyUp(KeyCode.KeypadEnter) || Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.Space))
		{
			ActionKeyPressed(false);
		}

		// Unchanged input posts nothing; since both previous values start at 0, an untouched stick
		// never posts.
		if (Mathf.Approximately(_speedInput, _previousSpeed) && Mathf.Approximately(_directionInput, _previousDirection))
		{
			return;
		}
		
		// Stored before posting so that the next frame compares against what was sent.
		_previousSpeed = _speedInput;
		_previousDirection = _directionInput;

		this.PostEvent(new MoveInputEvent {direction = _directionInput, speed = _speedInput});
		
	}

	private void JoystickInput(Vector2 speedDirection)
	{
		_speedInput = speedDirection.y;
		_directionInput = speedDirection.x;
		// Update reads the axes over these values, so the joystick's input is posted here.
		this.PostEvent(new MoveInputEvent {direction = _directionInput, speed = _speedInput});
	}
	
	private void ActionKeyPressed(bool isDown)
	{
	}
}
