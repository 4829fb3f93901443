using System.Linq;
using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.NGUIExtensions
{
	/// <summary>
	/// Lays its active children out evenly on a circle, the first at the top and the others
	/// clockwise, when it starts and whenever repositionNow is set.
	/// </summary>
	[AddComponentMenu("NGUI/Interaction/UI CircularGrid")]
	public class UICircularGrid : MonoBehaviour
	{
		public float radius = 100f;

		/// <summary>
		/// Cleared by the next Update, which repositions.
		/// </summary>
		public bool repositionNow;

		private void Start()
		{
			Reposition();
		}

		private void Update()
		{
			if (repositionNow)
			{
				repositionNow = false;
				Reposition();
			}
		}

		public void Reposition()
		{
			var children = transform.Cast<Transform>().Where(child => child.gameObject.activeSelf).ToList();
			for (int i = 0; i < children.Count; i++)
			{
				// For example, four children sit at the top, right, bottom and left.
				float angle = 2f * Mathf.PI * i / children.Count;
				children[i].localPosition = new Vector3(Mathf.Sin(angle) * radius, Mathf.Cos(angle) * radius, children[i].localPosition.z);
			}
		}
	}
}
