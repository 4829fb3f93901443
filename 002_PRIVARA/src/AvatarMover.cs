using PRIVARA.Common.EventSystem;
using PRIVARA.Common.EventSystem.Events;
using PRIVARA.PlayerInput;
using UnityEngine;

/// <summary>
/// Moves the avatar by the player's input: each MoveInputEvent sets the speed and direction of the
/// avatar's locomotion while movement is allowed.
/// </summary>
public class AvatarMover : MonoBehaviour
{
	private bool _movementAllowed = true;

	public bool MovementAllowed
	{
		get
		{
			return _movementAllowed;
		}
		set
		{
			// Input is ignored while movement is off, so the avatar is stopped here or it keeps
			// its last speed.
			if (value == false)
			{
				AvatarClient.Instance.AnimationControllerClient.MoveAvatar(0f, 0f);
			}

			_movementAllowed = value;
		}
	}

	void OnEnable()
	{
		this.AddListener<MoveInputEvent>(OnMoveInput);
	}

	void OnDisable()
	{
		this.RemoveListener<MoveInputEvent>(OnMoveInput);
	}

	void OnMoveInput(object sender, BaseEvent baseEvent)
	{
		MoveInputEvent moveInput = baseEvent as MoveInputEvent;
		if (moveInput == null || !_movementAllowed)
		{
			return;
		}

		AvatarClient.Instance.AnimationControllerClient.MoveAvatar(moveInput.speed, moveInput.direction);
	}
}
