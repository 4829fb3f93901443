using PRIVARA.Common.UnityUISystem.Core;
using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.UIComponents
{
	/// <summary>
	/// This component can be used to make sure the membered transform's scale and position is
	/// not altered even though it is a child of a some other transform. 
	/// </summary>
	public class RevertUITransform : MonoBehaviour 
	{	
		public bool resetScale = true;
		public bool resetZPosition = true;
		public float zOffset;
		
		// Cached member(s).
		private Camera _uiCamera;
		
		private void Start()
		{
			_uiCamera = UIManager.FindCamera(gameObject);
		}
		
		/// <summary>
		/// Runs in LateUpdate so it corrects whatever other scripts changed during Update.
		/// </summary>
		private void LateUpdate()
		{
			if(resetScale)
			{
				// Uses the root's scale, not the direct parent's. Example: a root scale of 0.5
				// gives a local scale of 2. A zero root axis divides by zero and gives infinity.
				var parentScale = gameObject.transform.root.localScale;
				gameObject.transform.localScale = new Vector3(1.0f/parentScale.x, 1.0f/parentScale.y, 1.0f/parentScale.z);
			}
			
			if(resetZPosition)
			{
				// Midpoint depth between the near and far clip planes, offset from the camera z.
				var nearPlaneZOffset = _uiCamera.transform.position.z + (_uiCamera.farClipPlane - _uiCamera.nearClipPlane)/2.0f;
				gameObject.transform.localPosition = Vector3.zero;
				var pos = gameObject.transform.position;
				// World z is divided by the local z scale, so resetScale affects the final depth.
				pos.z = (nearPlaneZOffset+zOffset)/gameObject.transform.localScale.z;
				gameObject.transform.position = pos;
			}
		}
	}
}
