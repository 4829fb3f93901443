using PRIVARA.Common.UnityUISystem.Core;
using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.UIComponents
{
	/// <summary>
	/// Put on a scene object to keep a 2D UI object over it: after each frame's moves, the object's
	/// place on screen, as its own camera sees it, becomes the UI object's place under the UI
	/// camera.
	/// </summary>
	public class UIOverhead : MonoBehaviour
	{
		public UISystemObject uiObject;

		private void LateUpdate()
		{
			Camera sceneCamera = UIManager.FindCamera(gameObject);
			Camera uiCamera = UIManager.FindCamera(uiObject.gameObject);
			if (sceneCamera == null || uiCamera == null)
			{
				return;
			}

			Vector3 screenPoint = sceneCamera.WorldToScreenPoint(transform.position);
			Vector3 position = uiCamera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
			// Only x and y follow, so the UI keeps its depth.
			uiObject.transform.position = new Vector3(position.x, position.y, uiObject.transform.position.z);
		}
	}
}
