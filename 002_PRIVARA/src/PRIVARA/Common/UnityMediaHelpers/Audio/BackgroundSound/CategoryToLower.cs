using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.BackgroundSound
{
	/// <summary>
	/// Category to lower that keeps track of distance and volume
	/// </summary>
	[System.Serializable]
	public class CategoryToLower
	{
		public string categoryName;
		public float minimumDistance;
	
		/// <summary>
		/// Filled in by LowerCategoriesProximity at Start, so they are hidden from the inspector.
		/// </summary>
		[HideInInspector]
		public float rollOffDistance;
		[HideInInspector]
		public float originalVolume;
	}
}
