/*
 * Sets this object's collider to match the current reader's IsInteractionEnabled flag, checking it
 * every frame.
 */
using UnityEngine;

namespace PRIVARA.iBook
{
	public class Interaction : MonoBehaviour
	{
		private Collider _collider;

		private void Start()
		{
			_collider = this.gameObject.GetComponent<Collider>();
		}

		private void Update()
		{
			// An object with no collider is left untouched.
			if (_collider != null)
			{
				if (_collider.enabled && !ReaderManager.CurrentReader.IsInteractionEnabled)
				{
					_collider.enabled = false;
					return;
				}

				if (!_collider.enabled && ReaderManager.CurrentReader.IsInteractionEnabled)
				{
					_collider.enabled = true;
				}
			}
		}
	}
}
