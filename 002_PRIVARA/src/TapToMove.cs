using UnityEngine;
using PRIVARA.Common.EventSystem;
using PRIVARA.PlayerInput;

public class TapToMove : MonoBehaviour
{
	private enum LocomotionState
	{
		Walk,
		Run,
		Idle,
		SlowWalk
	}
	
	private Vector3 _walkTowards;
	private bool _shouldMove;
	private LocomotionState _currentLocomotionState;
	
	private const float PERCENTAGE = 1.01f;
	private const int FORWARD_DIRECTION_CLIPPING_ANGLE = 20;
    private const int BACKWARD_CLIPPING_ANGLE = 10;
	private const float STOP_THRESHOLD = 0.5f;
	private const float SLOW_WALK_THRESHOLD = 2.5f;
	private const float NORMAL_WALK_THRESHOLD = 4f;
	
	private Quaternion _desiredRotation;
	private Quaternion _lastRotation;
	
	private void Update()
	{
		// Reads mousePosition for touches as well, relying on the platform mapping the first touch
		// onto the mouse.
		if (Input.touches.Length > 0 || Input.GetMouseButton(0))
		{
			Vector3 p = Input.mousePosition;
			Ray ray = Camera.main.ScreenPointToRay(p);
               
			RaycastHit tapRayCastHit;
			// Only layers 0 and 9 are hit, within 100 units; a tap on anything else keeps the
			// previous target.
			LayerMask layersICareAbout = (1 << 0) | (1 << 9);
			if (Physics.Raycast(ray, out tapRayCastHit, 100f, layersICareAbout))
			{
				_walkTowards = tapRayCastHit.point;
				_shouldMove = true;
			}
		}
		
		if (_shouldMove)
		{
			var distance = Vector3.Distance(AvatarClient.Instance.transform.position, _walkTowards);
			// Thresholds are in world units from the avatar to the target: under 0.5 stops, under
			// 2.5 slow walk, under 4 walk, otherwise run.
			if (distance < STOP_THRESHOLD)
			{
				Debug.Log(string.Format("Distance is TOO Small- STOP: {0}",distance));
				_shouldMove = false;
				
				_currentLocomotionState = LocomotionState.Idle;
			}
			else if (distance < SLOW_WALK_THRESHOLD)
			{
				_currentLocomotionState = LocomotionState.SlowWalk;
			}
			else if (distance < NORMAL_WALK_THRESHOLD)
			{
				_currentLocomotionState = LocomotionState.Walk;
			}
			else
			{
				_currentLocomotionState = LocomotionState.Run;
			}

			// Still runs on the stop frame, so a speed of 0 is sent once before updates cease.
			MoveAvatar();
		}
	}
	
	private void MoveAvatar ()
	{
		RotateAvatarSmoothly();
		
		var speed = 0f;
		
		switch (_currentLocomotionState)
		{
		case LocomotionState.Idle:
			speed = 0.0f;
			break;
		case LocomotionState.SlowWalk:
			speed = 0.25f;
			break;
		case LocomotionState.Walk:
			speed = 0.4f;
			break;
		case LocomotionState.Run:
			speed = 1;
			break;
		}
		
		// Direction is always 0; turning is done here by setting the avatar rotation directly, not
		// through the joystick input.
		SendMessageUpwards("JoystickInput", new Vector2(0, speed));
	}
	
	private void RotateAvatarSmoothly()
	{
		//ignore height on walk towards - we have no idea what it is
		_walkTowards.y = AvatarClient.Instance.transform.position.y;
		
		//now find distance between the two points:
		//cast it from avatar position onto walk towards position
		Vector3 distance = _walkTowards - AvatarClient.Instance.transform.position;
		
		//if you maintain your orginal desiredRotation target, that value can well become zero
		//will not be able to take that into slerp function
		if (distance.sqrMagnitude > 0)
		{
			_desiredRotation = Quaternion.LookRotation(distance, Vector3.up);
		}
		
		//the actual transition between the avatar's current angle and _desiredRotation
		_lastRotation = Quaternion.Slerp(AvatarClient.Instance.transform.rotation, _desiredRotation, 5.0f * Time.deltaTime);
		
		AvatarClient.Instance.transform.rotation = _lastRotation;
	}
}
