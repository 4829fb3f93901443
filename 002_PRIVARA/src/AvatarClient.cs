using UnityEngine;

/// <summary>
/// The player's avatar, reached through Instance: its animation controller, its mover and its
/// transform.
/// </summary>
public class AvatarClient : MonoBehaviour
{
	public static AvatarClient Instance { get; private set; }

	public AnimationControllerClient AnimationControllerClient
	{
		get
		{
			return GetComponentInChildren<AnimationControllerClient>();
		}
	}

	public AvatarMover Mover
	{
		get
		{
			return GetComponent<AvatarMover>();
		}
	}

	void Awake()
	{
		Instance = this;
	}
}
