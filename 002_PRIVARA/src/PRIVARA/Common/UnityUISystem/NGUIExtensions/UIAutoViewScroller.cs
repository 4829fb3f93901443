/*
 * Scrolls an NGUI draggable panel at a fixed speed every frame until the first press on this
 * object, which stops the scrolling for good.
 */
using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.NGUIExtensions
{
	[AddComponentMenu("NGUI/Interaction/UI AutoViewScroller")]
	public class UIAutoViewScroller : MonoBehaviour
	{
		private bool _stopMoving = false;

		public UIDraggablePanel draggablePanel;

		public float scrollSpeed = -0.1f;

		private void Awake()
		{
			if (draggablePanel == null)
			{
				draggablePanel = this.GetComponent<UIDraggablePanel>();
			}
		}

		private void OnPress(bool isDown)
		{
			// Both press down and release set this flag, and nothing here clears it again.
			_stopMoving = true;
		}

		private void Update()
		{
			// The scroll amount scales with frame time, so at -0.1 and 60 fps each frame moves the
			// panel by -0.1/60. Scrolling is skipped on any frame where RestrictWithinBounds
			// returns true.
			if (!_stopMoving && !draggablePanel.RestrictWithinBounds(true))
			{
				draggablePanel.Scroll(scrollSpeed * Time.deltaTime);
			}
		}
	}
}
