/*
 * Manages modular clothing on a character. An item is equipped by deleting the existing meshes of
 * each body slot it covers, then recreating its renderers bound to this character's bones by name.
 * Body slots come from matching mesh names against the BodySlotType names. A "combined" default
 * mesh is found lazily and hidden once any item is equipped.
 */
using System;
using System.Collections.Generic;
using PRIVARA.Extensions;
using UnityEngine;

namespace PRIVARA.Character
{
	public class CustomisationsControllerCommon : MonoBehaviour
	{
		/// <summary>
		/// Checks this object, its parent and its grandparent for the Animator.
		/// </summary>
		private const int _animatorLookupDepth = 3;

		/// <summary>
		/// Separates "not looked up yet" from "looked up and found nothing", so a missing default
		/// mesh is not searched again.
		/// </summary>
		private bool _didDefaultMeshLookup;
		private SkinnedMeshRenderer _defaultMesh;

		public bool DefaultMeshVisible
		{
			get
			{
				return DefaultMesh != null && DefaultMesh.gameObject.activeInHierarchy;
			}
			set
			{
				if (DefaultMesh != null)
				{
					DefaultMesh.gameObject.SetActive(value);
				}
			}
		}

		public SkinnedMeshRenderer DefaultMesh
		{
			get
			{
				if (!_didDefaultMeshLookup)
				{
					// GetComponentsInChildren skips inactive objects by default, so a default mesh
					// that is inactive at the first lookup is never found.
					_defaultMesh = Array.Find(GetComponentsInChildren<SkinnedMeshRenderer>(), (r) => { return r.gameObject.name.IndexOf("combined", StringComparison.OrdinalIgnoreCase) >= 0; });
					_didDefaultMeshLookup = true;
				}
				return _defaultMesh;
			}
		}

		void Awake()
		{
			// Shows the default mesh, which also runs the first lookup.
			DefaultMeshVisible = true;
		}

		public void EquipModularItem(GameObject itemObject, bool addComponents = true)
		{

			// Each slot is erased once per item, so several meshes of the same slot in one item
			// all survive. For example, an item with two head meshes erases the old heads once and
			// adds both.
			List<BodySlotType> erasedBodySlots = new List<BodySlotType>();

			// For each module.
			SkinnedMeshRenderer[] meshObjects = itemObject.GetComponentsInChildren<SkinnedMeshRenderer>();

			for (int j = 0; j < meshObjects.Length; j++)
			{
				if(meshObjects[j].sharedMesh == null)
				{
					// Do nothing.
					continue;
				}

				// Names matching no slot yield BodySlotType.Count, so such meshes erase each other
				// as one shared slot.
				BodySlotType bsType = GetBodySlot(meshObjects[j].sharedMesh.name);

				if (!erasedBodySlots.Contains(bsType))
				{
					// Erase the slot before adding new mesh.
					EraseBodySlot(bsType);
					erasedBodySlots.Add(bsType);
				}
				// Show character outfit.
				if (addComponents)
				{
					// With addComponents false, the slot is still erased but nothing is added,
					// which removes that clothing.
					AddSkeletalMeshRenderer(meshObjects[j]);
				}
			}
			// The default mesh is hidden even when the item had no usable meshes.
			if (DefaultMeshVisible)
			{
				DefaultMeshVisible = false;
			}
		}

		/// <summary>
		/// Refreshes Mecanim. We have to toggle culling ON/OFF.
		/// </summary>
		protected bool RefreshAnimator()
		{
			Animator anim = this.GetComponentInParents<Animator>(_animatorLookupDepth);
			if (anim)
			{
				anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
				anim.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Creates a Skeletal mesh renderer gameobject for a module part.
		/// </summary>
		private void AddSkeletalMeshRenderer(SkinnedMeshRenderer originalRenderer)
		{

			GameObject go = new GameObject(originalRenderer.name, new Type[] { typeof(SkinnedMeshRenderer) });
			SkinnedMeshRenderer skinnedMesh = go.GetComponent<SkinnedMeshRenderer>();

			skinnedMesh.sharedMesh = originalRenderer.sharedMesh;
			skinnedMesh.sharedMaterials = originalRenderer.sharedMaterials;

			Transform[] temp = new Transform[originalRenderer.bones.Length];

			// Find bone transform.
			Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();

			for (int j = 0; j < temp.Length; j++)
			{
				// Bones are matched by name under this object, and the first match wins. A name
				// with no match leaves a null bone.
				temp[j] = Array.Find(transforms, (e) => { return e.name == originalRenderer.bones[j].name; });
			}
			skinnedMesh.bones = temp;
			skinnedMesh.rootBone = Array.Find(transforms, (e) => { return e.name == originalRenderer.rootBone.name; });

			// The transforms were collected before parenting, so the new object cannot match
			// itself by name.
			go.transform.parent = gameObject.transform;
			go.layer = gameObject.layer;
		}

		/// <summary>
		/// Erases an entire bodyslot per the parameter. 
		/// ex) It will remove all module meshes whose name has "Head".
		/// </summary>
		private void EraseBodySlot(BodySlotType bodySlot)
		{
			// Find all mesh renderers.
			SkinnedMeshRenderer[] renderers = GetComponentsInChildren<SkinnedMeshRenderer>();

			// Find duplicated bodyslots and remove them.
			foreach (SkinnedMeshRenderer smr in renderers)
			{
				// Shadow meshes are never erased.
				if (smr == null || smr.sharedMesh == null || smr.sharedMesh.name.IndexOf("shadow", StringComparison.OrdinalIgnoreCase) >= 0)
				{
					// Skip
					continue;
				}
				if (GetBodySlot(smr.sharedMesh.name) == bodySlot)
				{
					smr.gameObject.SetActive(false);
					// Immediate destruction keeps the renderer out of later
					// GetComponentsInChildren calls in the same equip.
					DestroyImmediate(smr.gameObject);
				}
			}
		}

		/// <summary>
		/// Gets the proper body slot.
		/// </summary>
		private BodySlotType GetBodySlot(string moduleParentName)
		{
			List<string> typeNames = new List<string>();

			foreach (string name in Enum.GetNames(typeof(BodySlotType)))
			{
				typeNames.Add(name);
			}

			// Names are tried in Enum.GetNames order (by underlying value), so a mesh name
			// containing two slot names maps to the earlier one. Matching is case-insensitive.
			foreach (string type in typeNames)
			{
				if (moduleParentName.IndexOf(type, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					return (BodySlotType)Enum.Parse(typeof(BodySlotType), type);
				}
			}
			return BodySlotType.Count;
		}

	}
}
