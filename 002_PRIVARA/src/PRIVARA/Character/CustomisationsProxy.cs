/*
 * Static helpers that instantiate a clothing prefab with its renderers disabled and hand the copy
 * to the root's CustomisationsControllerCommon. Attaching erases the matching body slots and adds
 * the item's meshes; detaching only erases them. The copy is destroyed afterwards.
 */
using UnityEngine;

namespace PRIVARA.Character
{
	public class CustomisationsProxy : MonoBehaviour
	{
		public static void AttachClothing(GameObject clothingObj, GameObject rootGo)

		{
			GameObject go = (GameObject)Instantiate(clothingObj);
			// Disable renderers.
			SkinnedMeshRenderer[] smrs = go.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			for(int i=0;i<smrs.Length;++i)
			{
				// Disabled so that the temporary copy is never drawn.
				smrs[i].enabled = false;
			}
			var root = rootGo.GetComponent<CustomisationsControllerCommon>();

			if (root != null)
			{
				root.EquipModularItem(go);
				DestroyImmediate(go);
			}
		}

		public static void DetachClothing(GameObject clothingObj, GameObject rootGo)
		{
			GameObject go = (GameObject)Instantiate(clothingObj);
			// Disable renderers.
			SkinnedMeshRenderer[] smrs = go.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			for (int i = 0; i < smrs.Length; ++i)
			{
				smrs[i].enabled = false;
			}

			var root = rootGo.GetComponent<CustomisationsControllerCommon>();
			if (root != null)
			{
				// False erases the slots this item covers without adding its meshes.
				root.EquipModularItem(go, false);
				DestroyImmediate(go);
			}
		}
	}
}
