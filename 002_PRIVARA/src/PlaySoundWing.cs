/*
 * Plays a wing sound at each turn of a flapping motion. Update compares the rotation's z component
 * with the last frame's. A flag switches between playing when z is falling below maxVariable and
 * when z is rising above minVariable, so each stroke plays once.
 */
using UnityEngine;

public class PlaySoundWing : MonoBehaviour
{

	public string soundToPlay;
	public float maxVariable;
	public float minVariable;
	public float volumeMultiplier;

	private float _currentRotationZ;
	private float _previousRotatonZ;

	private bool _wingIsGoingDown = true;


	void Update()
	{
		// This is the quaternion's z component, not an Euler angle.
		_currentRotationZ = gameObject.transform.rotation.z;

		if(_wingIsGoingDown)
		{
			if(_currentRotationZ < maxVariable && _currentRotationZ < _previousRotatonZ)
			{
				AudioController.Play(soundToPlay, volumeMultiplier);
				_wingIsGoingDown = false;
			}
		}

		if(!_wingIsGoingDown)
		{
			if(_currentRotationZ > minVariable && _currentRotationZ > _previousRotatonZ)
			{
				AudioController.Play(soundToPlay, volumeMultiplier);
				_wingIsGoingDown = true;
			}
		}

		// Stored for the direction check on the next frame. The first frame compares against 0.
		_previousRotatonZ = _currentRotationZ;
	}

}
