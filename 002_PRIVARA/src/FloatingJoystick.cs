/*
 * Drives an animated avatar from mouse or single-touch drag input. On press, the avatar's screen
 * position becomes the reference point, and while the button is held the offset from it sets the
 * avatar's facing and a 0–1 animator speed. A press whose ray hits something on the UI camera's
 * layer is ignored until the next press. An optional particle object follows the pointer while
 * dragging: Update shows or hides it, and LateUpdate moves it.
 */
using UnityEngine;

public class FloatingJoystick : MonoBehaviour
{
	private const float FULL_RUN_THRESHOLD = 150.0f; // threshold in pixels from the starting touch to indicate the avatar is running
	private const int MOUSE_BUTTON = 0; // left mouse button

	private Vector2 _referencePoint;
	private Vector2 _currentPoint;
	private float _speed;
	private bool _isJoystickEnabled = true;
	/// <summary>
	/// Set on each press and kept until the next one, so a drag that began over UI is ignored
	/// throughout, release included.
	/// </summary>
	private bool _isPressedLocationValid = true;
	
	private Animator _animator;
	
	// particle effect shown at the joystick location
	private bool _isTouchVFXEnabled;
	public GameObject touchVFX;
	public float touchVFXDistance = 3.0f; // distance from camera
	private Vector2 _currentPosition = Vector2.zero;
	
	public bool IsJoystickEnabled
	{
		get
		{
			return _isJoystickEnabled;
		}
		set
		{
			// Speed must be zeroed here because Update skips all speed logic while disabled.
			if (value == false)
			{
				// reset
				_speed = 0.0f;
				MoveMe(_speed);
			}
			
			_isJoystickEnabled = value;	
		}
		
	}
	
	void Awake ()
	{
		_animator = GetComponent<Animator>();
	}
	
	public void Update()
	{
		if (_isJoystickEnabled == false)
		{
			DisableVFX();
			return;
		}
		
		_currentPosition = Input.mousePosition;
		if (Input.GetMouseButtonDown(MOUSE_BUTTON))
		{
			// check whether the touch began inside the menu
			_isPressedLocationValid = IsPressedLocationValid(_currentPosition);
			if (_isPressedLocationValid == true)
			{
				HandleTouchBegan();
			}
			else
			{
				DisableVFX();
				return;
			}
		}
		else if (_isPressedLocationValid == false)
		{
			DisableVFX();
			return;
		}
		else if (Input.GetMouseButtonUp(MOUSE_BUTTON))
		{
			HandleTouchEnded();
			DisableVFX();
			return;
		}
		else if (Input.GetMouseButton(MOUSE_BUTTON))
		{
		}
		else
		{
			DisableVFX();
			return;
		}
		
		if (touchVFX != null)
		{
			EnableVFX();
		}
		
		// Calculate the Direction Vector
		Vector2 dir = new Vector2(_currentPosition.x - _referencePoint.x, _currentPosition.y - _referencePoint.y);
		// The screen offset is laid onto the XZ plane, with screen y becoming z; the extra
		// rotation below turns it by the angle between world X and the camera's right axis.
		Vector3 direction = new Vector3(dir.x, 0, dir.y).normalized;
		
		// Rotate the Player
		transform.gameObject.transform.rotation = Quaternion.LookRotation(direction) * Quaternion.FromToRotation(new Vector3(1,0,0), Camera.main.transform.right);
		
		// calculate speed
		float speedVector = dir.magnitude;
		// For example, a 75 px offset gives 0.5 and a 300 px offset gives 2, which is clamped to
		// 1.
		_speed = speedVector / FULL_RUN_THRESHOLD;
		_speed = Mathf.Clamp(_speed, 0.0f, 1.0f);
		
		// Animate
		MoveMe(_speed);
	}
	
	public void LateUpdate()
	{
		if (_isTouchVFXEnabled)
		{
			// done in late update to make sure other calculations have completed
			touchVFX.transform.position = Camera.main.ScreenToWorldPoint( new Vector3( _currentPosition.x, _currentPosition.y, touchVFXDistance ) );
		}
	}
	
	private void HandleTouchBegan()
	{
		// store this as the reference point
		_referencePoint = Camera.main.WorldToScreenPoint( gameObject.transform.position );
	}
	
	private void HandleTouchStationary()
	{
		// Animate
		MoveMe(_speed);
	}
	
	private void HandleTouchEnded()
	{
		// reset
		_speed = 0.0f;
		MoveMe(_speed);
	}
	
    private void EnableVFX()
    {
        if (touchVFX != null && _isTouchVFXEnabled == false)
        {
            touchVFX.particleSystem.Play();
            touchVFX.SetActive(true);
            _isTouchVFXEnabled = true;
        }
    }
	
    private void DisableVFX()
    {
        if (touchVFX != null && _isTouchVFXEnabled == true)
        {
            touchVFX.particleSystem.Pause();
            touchVFX.SetActive(false);
            _isTouchVFXEnabled = false;
        }
    }
	
	private bool IsPressedLocationValid(Vector2 position)
	{
		Ray ray = UICamera.currentCamera.ScreenPointToRay(position);
		// Returns true only when the ray hits nothing on the UI camera's layer.
		return !Physics.Raycast(ray, Mathf.Infinity, 1 << UICamera.currentCamera.gameObject.layer);
	}
	
	private void MoveMe(float speed)
	{
		_animator.SetFloat("Locomotion/Speed", speed);
	}
}
