using UnityEngine;

namespace PRIVARA.Common.UnityUISystem.NGUIExtensions
{
	public static class NguiUtils
	{
		/// <summary>
		/// The first T on the parents of gameObject, nearest first; gameObject itself is not
		/// searched.
		/// </summary>
		public static T GetComponentInParentsExcluding<T>(GameObject gameObject) where T : Component
		{
			for (Transform parent = gameObject.transform.parent; parent != null; parent = parent.parent)
			{
				T component = parent.GetComponent<T>();
				if (component != null)
				{
					return component;
				}
			}
			return null;
		}
	}
}
