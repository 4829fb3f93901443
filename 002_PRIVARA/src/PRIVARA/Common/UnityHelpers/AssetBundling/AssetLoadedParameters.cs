/*
 * Holds a loaded asset plus the parent, local position and rotation for placing it.
 */
using UnityEngine;

namespace PRIVARA.Common.UnityHelpers.AssetBundling
{
	public class AssetLoadedParameters
	{
		public Object Asset { get; set; }
		public Transform Parent { get; set; }
		public Vector3 LocalPosition { get; set; }
		public Quaternion LocalRotation { get; set; }
	}
}
