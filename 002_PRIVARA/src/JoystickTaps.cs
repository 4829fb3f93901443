/*
 * Turns single-finger taps into a (direction, speed) pair sent upward as the JoystickInput message
 * on each frame with touches. While one tap is held, the drag angle from its start point gives a
 * steering value from -1 to 1, and the direction is reset to 0 every frame. Releasing a short tap
 * toggles idle and walk, and a double tap toggles run; the locomotion state persists between
 * touches and picks the speed.
 */
using UnityEngine;
using PRIVARA.Common.EventSystem;
using PRIVARA.PlayerInput;

public class JoystickTaps : MonoBehaviour 
{
	private float _speed;
	private float _normalizedDirection;
	private Vector2 _firstPoint;

	private enum LocomotionState
	{
		Walk,
		Run,
		Idle
	}
	
	/// <summary>
	/// Starts as Walk, the enum's zero member, so the first touched frame sends walk speed before
	/// any release.
	/// </summary>
	private LocomotionState _currentLocomotionState;
	private const float TIME_TO_RELEASE = 0.12f;
	/// <summary>
	/// A ratio, not a percent: the release window is 0.12 / 1.5 = 0.08 s to 0.12 * 1.5 = 0.18 s.
	/// </summary>
	private const float FIFTY_PERCENT = 1.5f;
	private const int FORWARD_DIRECTION_CLIPPING_ANGLE = 20;
	private const int BACKWARD_CLIPPING_ANGLE = 20;

	private const float IDLE_SPEED = 0f;
	private const float WALK_SPEED = 0.25f;
	private const float RUN_SPEED = 1f;



	// Update is called once per frame
	public void Update () 
	{
		if (Input.touches.Length == 0)
		{
			return;
		}

		Touch[] currentListOfTouches = Input.touches;

		//set direction to none
		//keep speed
		_normalizedDirection = 0;
		
		if (Input.touches.Length == 0) 
		{
			//if there are no inputs, jut send direction zero
			SendMessageUpwards("JoystickInput", new Vector2(_normalizedDirection, _speed));
			return;
		}
		
		Touch firstTouch = currentListOfTouches[0]; 
		
		//keep track of our first touch
		if (currentListOfTouches.Length == 1 && currentListOfTouches[0].phase == TouchPhase.Began)
		{
			
			// On the Began frame the drag vector is zero, so its angle is NaN; NaN fails every
			// range test and the direction stays 0.
			_firstPoint = firstTouch.position;
		}
		
		
		//process a tap
		if (currentListOfTouches.Length == 1 && currentListOfTouches[0].tapCount == 1 && currentListOfTouches[0].phase != TouchPhase.Ended)
		{
			
			//calculate direction
			Vector2 distance = new Vector2(firstTouch.position.x - _firstPoint.x, firstTouch.position.y - _firstPoint.y);
			//get the angle of the direction
			var angle = GetAngleInDegrees(distance);
			
			//normalize angle into a direction {-1, 1}
			_normalizedDirection = GetNormalizedDirection(angle);
		}
		
		//process a hold
		if (currentListOfTouches.Length == 1 && currentListOfTouches[0].phase == TouchPhase.Ended && IsInRange(TIME_TO_RELEASE, currentListOfTouches[0].deltaTime, FIFTY_PERCENT))
		{
			switch (_currentLocomotionState) 
			{
			case LocomotionState.Idle :
				_currentLocomotionState = LocomotionState.Walk;
				break;
			case LocomotionState.Walk :
				_currentLocomotionState = LocomotionState.Idle;
				break;
			case LocomotionState.Run :
				_currentLocomotionState = LocomotionState.Walk;
				break;
			}
		}
		
		
		//process a double tap
		if (currentListOfTouches.Length == 1 && currentListOfTouches[0].tapCount == 2 && currentListOfTouches[0].phase == TouchPhase.Ended)
		{
			// Runs after the switch above, so a release passing both tests changes state twice:
			// Idle goes to Walk there and then to Run here.
			switch (_currentLocomotionState) 
			{
			case LocomotionState.Idle :
				_currentLocomotionState = LocomotionState.Run;
				break;
			case LocomotionState.Walk :
				_currentLocomotionState = LocomotionState.Run;
				break;
			case LocomotionState.Run :
				_currentLocomotionState = LocomotionState.Idle;
				break;
			}
		}
		
		
		//process locomotion state
		switch (_currentLocomotionState) 
		{
		case LocomotionState.Idle :
			_speed = IDLE_SPEED;
			break;
		case LocomotionState.Walk :
			_speed = WALK_SPEED;
			break;
		case LocomotionState.Run :
			_speed = RUN_SPEED;
			break;
		}
		
		
		//output
		SendMessageUpwards("JoystickInput", new Vector2(_normalizedDirection, _speed));
	}

	private bool IsInRange(float baseValue, float currentValue, float percentage)
	{
		if (currentValue >= baseValue / percentage && currentValue <= baseValue * percentage)
		{
			return true;
		}
		return false;
	}
	
	private float GetAngleInDegrees(Vector2 fingerMovementDistance)
	{
		var x = fingerMovementDistance.x;
		var y = fingerMovementDistance.y;
		
		// Counterclockwise from +x in 0–360: atan of |y|/|x| gives the reference angle and the
		// quadrant tests unfold it, so (-1, 1) gives 45 and then 135.
		var angle = Mathf.Atan(Mathf.Abs(fingerMovementDistance.y) / Mathf.Abs(fingerMovementDistance.x));
		
		if (x <= 0 && y >= 0)
		{
			angle = Mathf.PI - angle;
		} 
		else if (x <= 0 && y <= 0)
		{
			angle += Mathf.PI;
		} 
		else if (x >= 0 && y <= 0)
		{
			angle = 2 * Mathf.PI - angle;
		}
		
		var angleInDegrees = angle * 180 / Mathf.PI;
		
		return angleInDegrees;
	}
	
	private float GetNormalizedDirection(float angle)
	{
		// Rightward drags give positive values and leftward negative: 35 gives 1 - 35/70 = 0.5,
		// 145 gives -35/70 = -0.5, 180–200 gives -1, 340–360 gives 1, and the near-vertical bands
		// 70–110 and 200–340 give 0. Ranges are inclusive and the first match wins.
		if (IsWithinRange(angle, 0, 70))
		{
			return 1.0f - angle / 70.0f;
		}
		
		if (IsWithinRange(angle, 70, 110))
		{
			return 0;
		}
		
		if (IsWithinRange(angle, 110, 180))
		{
			return -((angle - 110) / (180 - 110));
		}
		
		if (IsWithinRange(angle, 180, 200))
		{
			return -1;
		}

		if (IsWithinRange(angle, 340, 360))
		{
			return 1;
		}

		return 0;
	}
	
	
	
	private bool IsWithinRange(float numberToCheck, int bottom, int top)
	{
		return numberToCheck >= bottom && numberToCheck <= top;
	}

}
