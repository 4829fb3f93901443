/*
 * While the attached LootItem is being dragged, moves the object so that its collider bounds stay
 * inside the screen area seen by the UI camera. Start finds that camera, starts a coroutine that
 * checks once per frame, and stores the screen corners in world space that the checks compare
 * against.
 */
using System.Collections;
using PRIVARA.Common.UnityUISystem.Core;
using UnityEngine;

namespace PRIVARA.iBook
{
	public class KeepOnScreen : MonoBehaviour
	{
		private Camera _uiCam;

		private LootItem _lootItem;

		private Vector3 _distanceMax, _distanceMin;

		private void Start()
		{
			_uiCam = UIManager.FindCamera(this.gameObject);
			_lootItem = this.GetComponent<LootItem>();

			StartCoroutine(KeepUIOnScreen());

			// The top-right and bottom-left screen corners are converted to world space only here,
			// once.
			_distanceMax = _uiCam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0.0f));
			_distanceMin = _uiCam.ScreenToWorldPoint(Vector3.zero);
		}

		private IEnumerator KeepUIOnScreen()
		{
			while (true)
			{
				if (_lootItem.IsBeingDragged)
				{
					CheckAndPlaceOnScreen();
				}
				yield return null;
			}
		}

		/// <summary>
		/// Each of the four sides is corrected on its own. If the object is wider than the screen,
		/// both x checks run and the left-side one wins because it runs last; the same holds for
		/// height, where the bottom check wins.
		/// </summary>
		private bool CheckAndPlaceOnScreen()
		{
			bool wasOffScreen = false;
			// x right bound
			if (transform.collider.bounds.max.x > _distanceMax.x)
			{
				// For example, a bounds max x of 5.3 against a limit of 5.0 moves the object 0.3
				// to the left.
				float distance = transform.collider.bounds.max.x - _distanceMax.x;
				transform.position = transform.position - new Vector3(distance, 0, 0);
				wasOffScreen = true;
			}
			// x left bound
			if (transform.collider.bounds.min.x < _distanceMin.x)
			{
				float distance = _distanceMin.x - transform.collider.bounds.min.x;
				transform.position = transform.position + new Vector3(distance, 0, 0);
				wasOffScreen = true;
			}
			// y top bound.
			if (transform.collider.bounds.max.y > _distanceMax.y)
			{
				float distance = transform.collider.bounds.max.y - _distanceMax.y;
				transform.position = transform.position - new Vector3(0, distance, 0);
				wasOffScreen = true;
			}
			// y bottom bound.
			if (transform.collider.bounds.min.y < _distanceMin.y)
			{
				float distance = _distanceMin.y - transform.collider.bounds.min.y;
				transform.position = transform.position + new Vector3(0, distance, 0);
				wasOffScreen = true;
			}
			return wasOffScreen;
		}
	}
}
