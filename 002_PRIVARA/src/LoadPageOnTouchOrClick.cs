/*
 * Advances to the next page when this object is clicked, or when a single touch ends over its
 * collider within 100 units of the main camera.
 */
using UnityEngine;

public class LoadPageOnTouchOrClick : MonoBehaviour
{
	public bool Navigatable = true;
	
	
	void Update() 
	{
		if ( Input.touchCount == 1 )
		{
			// If the touch has ended...
			if (Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
				RaycastHit hit = new RaycastHit();
				if (collider && collider.Raycast(ray, out hit, 100.0f))
				{
					OnMouseUp();
				}
			}
		}
	}


	private void OnMouseUp()
	{
		// None lets GetNextPage accept any following page; with Navigatable set, only navigatable
		// pages qualify.
		PageData.PageTypeFlag type = PageData.PageTypeFlag.None;

		if (Navigatable)
		{
			type |= PageData.PageTypeFlag.NavigatablePage;
		}

		SceneLoader.Instance.LoadNextPage(type);
	}

}
