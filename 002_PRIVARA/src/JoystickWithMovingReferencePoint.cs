/*
 * Drives a floating on-screen joystick from the first touch: the press point becomes the reference
 * shown by the outer ring, and the inner knob follows the finger. While the finger moves, the drag
 * angle sets the steering, and the angle zone or drag distance sets a speed eased with Lerp; both
 * are sent upward as the JoystickInput message. A finger past the ring radius drags the reference
 * after it. Release or cancel sends zeros, a stationary finger resends the last values, and no
 * touch hides both textures.
 */
using UnityEngine;
using PRIVARA.Common.EventSystem;
using PRIVARA.PlayerInput;

public class JoystickWithMovingReferencePoint : MonoBehaviour
{
	public GUITexture outerRingTexture;
	public GUITexture innerJoystickTexture;
	
	private Vector2 _referencePoint;
	private Vector2 _currentPoint;
	private float _speed;
	private float _normalizedDirection;
	
	
	private const float SLOW_WALK_PERCENTAGE_THRESHOLD = 0.3f;
	private const float WALK_PERCENTAGE_THRESHOLD = 0.6f;
	private const float SLOW_WALK_SPEED = 0.3f;
	private const float WALK_SPEED = 0.6f;
	private const float RUN_SPEED = 1f;
	private const float WALK_BACK_SPEED = -1f;
	private const float SPEED_MULTIPLIER = 10f;
	private int _forwardDirectionClippingAngle = 20;
	private int _backwardClippingAngle = 10;
	/// <summary>
	/// Read once in Awake; half of it is the joystick radius used for the speed bands and for
	/// dragging the reference point.
	/// </summary>
	private int _outerRingTextureHeight;

	
	void Awake()
	{
		HideJoystickTextures();
		GetTextureWidths();
	}
	
	
	// Update is called once per frame
	public void Update() 
	{
		if (Input.touches.Length == 0)
		{
			HideJoystickTextures();
			
			return;
		}
		
		ShowJoystickTextures();
		
		Touch firstTouch = Input.touches[0]; 
		
		//if it's our first touch, we need to make it our reference point
		if (firstTouch.phase == TouchPhase.Began)
		{
			_referencePoint = firstTouch.position;
			
			MoveInnerTexture(_referencePoint);
			MoveOuterTexture(_referencePoint);
		}

		if (firstTouch.phase == TouchPhase.Canceled || firstTouch.phase == TouchPhase.Ended)
		{
			_normalizedDirection = 0f;
			_speed = 0f;
			
			SendMessageUpwards("JoystickInput", new Vector2(_normalizedDirection, _speed));
			
			return;
		}

		if (firstTouch.phase == TouchPhase.Stationary)
		{
			SendMessageUpwards("JoystickInput", new Vector2(_normalizedDirection, _speed));
			
			return;
		}

		Vector2 distance = new Vector2(firstTouch.position.x - _referencePoint.x, firstTouch.position.y - _referencePoint.y);

		var angle = GetAngleInDegrees(distance);
		_normalizedDirection = GetNormalizedDirection(angle);

		_currentPoint = firstTouch.position;

		// Measured before the reference moves, so a finger beyond the ring is still over 0.6
		// radius here and picks run speed in the forward zone.
		var fingerDistance = Vector2.Distance(_currentPoint, _referencePoint);
		
		if (ShouldMoveReferencePoint(fingerDistance))
		{
			// The new point lies on the line to the finger, so the angle computed above still
			// holds.
			_referencePoint = GetNewReferencePoint(firstTouch);
			
			MoveOuterTexture(_referencePoint);
		}
		
		MoveInnerTexture(firstTouch.position);
		
		// These zones override the steering from GetNormalizedDirection: 0–20 or 340–360 degrees
		// sends speed 0 with direction 1, 160–200 sends speed 0 with direction -1, 200–340 eases
		// toward walking backwards, and 20–160 picks a forward speed from the finger distance.
		if (IsWithinRange(angle, 0, _forwardDirectionClippingAngle) || IsWithinRange(angle, 360 - _forwardDirectionClippingAngle, 360))
		{
			_speed = 0;
			_normalizedDirection = 1;
		}
		else if (IsWithinRange(angle, 180 - _forwardDirectionClippingAngle, 180 + _forwardDirectionClippingAngle))
		{
			_speed = 0;
			_normalizedDirection = -1;
		}
		else if (IsWithinRange(angle, 180 + _backwardClippingAngle, 360 - _backwardClippingAngle)) // if we're just between the backwards clipping angles, and forward clipping angles, we're walking backwards
		{
			// Lerp clamps t to 1: at 60 fps the speed moves about a sixth of the way per frame,
			// and once deltaTime reaches 0.1 s it jumps straight to the target.
			_speed = Mathf.Lerp(_speed, WALK_BACK_SPEED, SPEED_MULTIPLIER * Time.deltaTime);
		}
		else
		{
			// With a 128 px ring (radius 64): up to 19.2 px gives 0.3, up to 38.4 px gives 0.6,
			// and farther gives 1.
			if (fingerDistance <= _outerRingTextureHeight / 2f * SLOW_WALK_PERCENTAGE_THRESHOLD)
			{
				_speed = Mathf.Lerp(_speed, SLOW_WALK_SPEED, SPEED_MULTIPLIER * Time.deltaTime);
			}
			else if (fingerDistance <= _outerRingTextureHeight / 2f * WALK_PERCENTAGE_THRESHOLD)
			{
				_speed = Mathf.Lerp(_speed, WALK_SPEED, SPEED_MULTIPLIER * Time.deltaTime);
			}
			else
			{
				_speed = Mathf.Lerp(_speed, RUN_SPEED, SPEED_MULTIPLIER * Time.deltaTime);
			}
		}
		
		SendMessageUpwards("JoystickInput", new Vector2(_normalizedDirection, _speed));
		
	}
	
	private void MoveInnerTexture(Vector2 innerTextureCentrePosition)
	{
		MoveTexturesWithOffset(innerTextureCentrePosition, innerJoystickTexture);
	}
	
	private void MoveOuterTexture(Vector2 outerTextureCentrePosition)
	{
		MoveTexturesWithOffset(outerTextureCentrePosition, outerRingTexture);
	}
	
	private void MoveTexturesWithOffset(Vector2 centrePos, GUITexture textureToMove)
	{
		Rect r = textureToMove.pixelInset;
		// Subtracting half the texture's pixel size centres it on the point; the inset's width and
		// height are kept.
		r.x = centrePos.x - textureToMove.texture.width / 2f;
		r.y = centrePos.y - textureToMove.texture.height / 2f;
		textureToMove.pixelInset = r;
	}
	
	private bool ShouldMoveReferencePoint(float fingerDistanceDelta)
	{
		if (fingerDistanceDelta > _outerRingTextureHeight / 2f)
		{
			return true;
		}
		
		return false;
	}
	
	private Vector2 GetNewReferencePoint(Touch currentTouch)
	{
		var diffVectorToCurrentTouchPosition = (currentTouch.position - _referencePoint).normalized;
		var diffMagnitude = (currentTouch.position - _referencePoint).magnitude;
		
		// Example: with radius 64 and the finger 100 px right of the reference, the reference
		// moves 36 px right, which leaves the finger on the ring edge.
		var remainder = diffMagnitude - _outerRingTextureHeight / 2f;
		
		var newReferencePoint = (remainder * diffVectorToCurrentTouchPosition);
		var newReferencePointScreenSpace = _referencePoint + newReferencePoint;	
		
		return newReferencePointScreenSpace;
	}
	
	private float GetNormalizedDirection(float angle)
	{
		int FORWARD_DIRETION_CLIP_MIN = (90 - _forwardDirectionClippingAngle);
		int FORWARD_DIRETION_CLIP_MAX = (90 + _forwardDirectionClippingAngle);
		
		// Clip bounds are 70 and 110. The value falls from 1 at 0 degrees to 0 at 70, and from 0
		// at 110 to -1 at 180; 180–190 gives -1, 350–360 gives 1, and anything else, including NaN
		// from a zero drag, gives 0.
		if (IsWithinRange(angle, 0, FORWARD_DIRETION_CLIP_MIN))
		{
			return 1.0f - angle / FORWARD_DIRETION_CLIP_MIN;
		}
		
		if (IsWithinRange(angle, FORWARD_DIRETION_CLIP_MIN, FORWARD_DIRETION_CLIP_MAX))
		{
			return 0;
		}
		
		if (IsWithinRange(angle, FORWARD_DIRETION_CLIP_MAX, 180))
		{
			return -((angle - FORWARD_DIRETION_CLIP_MAX) / (180 - FORWARD_DIRETION_CLIP_MAX));
		}
		
		if (IsWithinRange(angle, 180, 180 + _backwardClippingAngle))
		{
			return -1;
		}
		
		if (IsWithinRange(angle, 360 - _backwardClippingAngle, 360))
		{
			return 1;
		}
		
		return 0;
	}
	
	private float GetAngleInDegrees(Vector2 fingerMovementDistance)
	{
		var x = fingerMovementDistance.x;
		var y = fingerMovementDistance.y;
		
		// Counterclockwise from +x in 0–360: (0, -3) gives atan(infinity) = 90, then 90 + 180 =
		// 270.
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
	
	private bool IsWithinRange(float numberToCheck, int bottom, int top)
	{
		return numberToCheck >= bottom && numberToCheck <= top;
	}
	
	private void ShowJoystickTextures()
	{
		outerRingTexture.enabled = true;
		innerJoystickTexture.enabled = true;
	}
	
	private void HideJoystickTextures()
	{
		outerRingTexture.enabled = false;
		innerJoystickTexture.enabled = false;
	}
	
	private void GetTextureWidths()
	{
		//this uses OuterRIngtexture for the 'dynamic width' reference point
		//so make sure the outerRingTextureHeight is as big as your reference point texture
		_outerRingTextureHeight = outerRingTexture.texture.height;
	}
	
}
