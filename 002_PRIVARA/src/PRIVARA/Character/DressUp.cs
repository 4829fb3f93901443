using System.Collections.Generic;
using UnityEngine;

namespace PRIVARA.Character
{
	/// <summary>
	/// This component would be added to the scene to help out dressing up the character.
	/// </summary>
	[ExecuteInEditMode]
	public class DressUp : CharacterMerger
	{
		public GameObject currentItem;
		public GameObject mergedObject;
		public bool swapButtons;
		private List<GameObject> _shadows = new List<GameObject>();

		private bool _shadowVisible;
		public bool ShadowVisible
		{
			get
			{
				return _shadowVisible;
			}
			set
			{
				if (_shadowVisible != value)
				{
					_shadowVisible = value;
					foreach(GameObject go in _shadows)
					{
						// Shadow objects follow the flag; the setter skips the loop when the value
						// is unchanged.
						go.SetActive(value);
					}
				}
			}
		}

		void Awake()
		{
			// Turns off automatic merging on enable, so dressing works on separate parts.
			mergeAtStartup = false;
			foreach (SkinnedMeshRenderer smr in GetComponentsInChildren<SkinnedMeshRenderer>())
			{
				if (smr.name.IndexOf("shadow", System.StringComparison.OrdinalIgnoreCase) >= 0)
				{ // Collect shadows.
					_shadows.Add(smr.gameObject);
				}
			}
			// Match the flag to the shadows' starting state.
			_shadowVisible = _shadows.Exists(s => s.activeSelf);
		}
	}
}
