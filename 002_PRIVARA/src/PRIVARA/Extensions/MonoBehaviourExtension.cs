using UnityEngine;


namespace PRIVARA.Extensions
{
	public static class MonoBehaviourExtension
	{
		/// <summary>
		/// Gets a component attached on a parent or parent of the parent gameobjects.
		/// </summary>
		public static T GetComponentInParents<T>(this MonoBehaviour behaviour, int lookupDepth = 3) where T : Component
		{
			Transform currTransform = behaviour.transform;
			// Checks this object first, then parents; depth 3 means this object plus two
			// ancestors.
			for (int i = 0; i < lookupDepth && currTransform; ++i, currTransform = currTransform.parent)
			{
				var component = currTransform.GetComponent<T>();
				if (component)
				{
					return component;
				}
			}
			return null;
		}
	}
}
