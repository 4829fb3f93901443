using UnityEngine;

/// <summary>
/// Minkus in the scene, reached through Instance.
/// </summary>
public class MinkusAnimationManager : MonoBehaviour
{
	public static MinkusAnimationManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}
}
