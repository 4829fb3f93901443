using System;
using System.Collections.Generic;
using UnityEngine;

namespace PRIVARA.Character
{
	/// <summary>
	/// This class is a refactor of SkinnedMeshCombiner's CombineMesh function.
	/// Basically it takes all the sub-SkinnedMeshRenderer of character object and merges into one.
	/// 1. Some parts are broken up for re-use. 
	/// 2. Removed recursion in the original method
	/// 3. Instead of merging each sub-SMR each seperately, we collect them all and merge it at the end, which tend to be faster.
	/// 4. Removed materials merging. Instead, lets take all textures of all materials and create a single texture atlas.
	/// </summary>
	public class CharacterMerger : CustomisationsControllerCommon
	{
		private const int _animatorLookupDepth = 3;
		private GameObject _merged;
		private SkinnedMeshRenderer[] _dependantRenderers;

		public bool createSeparateObject;
		public bool mergeAtStartup = true;
		public bool attachOffscreenMotor = true;
		public GameObject Merged { get { return _merged; } }
		public bool HasMergedMesh { get { return _merged != null; } }
		private int _textureSize = 1024;


		void OnEnable()
		{
			if (Application.isPlaying)
			{
				if (mergeAtStartup && !HasMergedMesh)
				{
					Merge();
				}
			}
		}

		/// <summary>
		/// Suffix for merged mesh names so each merged mesh gets a distinct name, e.g. Character_0,
		/// Character_1; shared by all instances.
		/// </summary>
		private static int Counter = 0;

		/// <summary>
		/// Gets the depth of a bone in the hierarchy. The shallowest root bone is used for the merged mesh.
		/// </summary>
		private static int BoneLevel(Transform target)
		{
			// Counts the bone itself plus every ancestor, so a bone directly under a scene root
			// has level 1 and a null bone has level 0.
			if (target != null)
			{
				return 1 + BoneLevel(target.parent);
			}
			return 0;
		}

		/// <summary>
		/// Create a single, merged mesh. 
		/// </summary>
		public GameObject Merge()
		{
			// Includes renderers on this object and all children, inactive ones excluded; an empty
			// result aborts the merge and returns null.
			_dependantRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
			if (_dependantRenderers == null || _dependantRenderers.Length == 0)
			{
				return null;
			}
			Transform[] transforms;
			Matrix4x4[] bindPoses;
			Transform rootBone = null;
			// With a child whose name contains "combined", its skeleton and bind poses are used as
			// is; otherwise bones and bind poses are concatenated from every part.
			if (DefaultMesh == null)
			{
				List<Transform> transformList = new List<Transform>();
				List<Matrix4x4> matrixList = new List<Matrix4x4>();
				// Start far above any real depth so the first non-shadow renderer always sets the
				// root bone.
				int boneLevel = 1000000;
				for(int i=0;i<_dependantRenderers.Length;++i)
				{
					SkinnedMeshRenderer smr = _dependantRenderers[i];
					if (smr.name.IndexOf("shadow", StringComparison.OrdinalIgnoreCase) >= 0)
					{ // Skip shadows.
						continue;
					}
					if (smr.sharedMesh == null)
					{
						continue;
					}
					// Bones and bind poses are appended in the same order, so bone i stays paired
					// with bind pose i; duplicates across parts are kept.
					transformList.AddRange(smr.bones);
					matrixList.AddRange(smr.sharedMesh.bindposes);
					int level = BoneLevel(smr.rootBone);
					// Strict comparison keeps the first renderer found among those at equal depth.
					if(boneLevel > level)
					{
						rootBone = smr.rootBone;
						boneLevel = level;
					}
				}
				transforms = transformList.ToArray();
				bindPoses = matrixList.ToArray();
			}
			else
			{
				transforms = DefaultMesh.bones;
				bindPoses = DefaultMesh.sharedMesh.bindposes;
				rootBone = DefaultMesh.rootBone;
			}

			// Collect the textures from all Skinned Mesh Rendereres. We will create an atlas out of these textures.
			List<Texture2D> sourceMaterialTextures = new List<Texture2D>();
			for (int i = 0; i < _dependantRenderers.Length; ++i)
			{
				SkinnedMeshRenderer smr = _dependantRenderers[i];
				if (smr.name.IndexOf("shadow", StringComparison.OrdinalIgnoreCase) >= 0)
				{ // Skip shadows.
					continue;
				}
				foreach(Material material in smr.sharedMaterials)
				{
					if (material.mainTexture == null)
					{
						continue;
					}
					Texture2D texture = material.mainTexture as Texture2D;
					// Textures are deduplicated by name, so two different textures sharing a name
					// both map to the first one's atlas area.
					if (sourceMaterialTextures.Find((texure) => { return texure.name == texture.name; }))
					{
						continue;
					}
					sourceMaterialTextures.Add(texture);
				}
				// Parts are hidden as soon as their textures are read, before the merged renderer
				// exists.
				smr.gameObject.SetActive(false);
			}

			// Create merged mesh.
			if (createSeparateObject)
			{
				_merged = new GameObject(string.Format("{0} (Merged)", name));
				_merged.transform.parent = transform;
			}
			else
			{
				// Without a separate object the renderer is added to this GameObject, which must
				// not already hold a SkinnedMeshRenderer.
				_merged = gameObject;
			}

			SkinnedMeshRenderer currentRenderer = _merged.AddComponent<SkinnedMeshRenderer>();

			// Create a texture atlas using Unity's Pack Textures
			var atlasTexture = new Texture2D(64, 64); // Scaled by Unity pack textures.
			// Packs with no padding into at most _textureSize (1024) pixels per side; the returned
			// rects are in 0..1 atlas space and follow the order of sourceMaterialTextures.
			Rect[] texturePackResult = atlasTexture.PackTextures(sourceMaterialTextures.ToArray(), 0, _textureSize, true);

			// Settings are copied from the first renderer's material even if that renderer is a
			// shadow.
			currentRenderer.sharedMaterial = CreateAtlasMaterial(atlasTexture, _dependantRenderers[0].sharedMaterial);
			// The texture array passed here must be in the same order as the one packed, since
			// CollectSubmeshes maps names to rects by index.
			currentRenderer.sharedMesh = CollectSubmeshes(_dependantRenderers, texturePackResult, transforms, bindPoses, sourceMaterialTextures.ToArray());
			currentRenderer.bones = transforms;
			currentRenderer.rootBone = rootBone;

			// Lets an Animator up to three levels up pick up the new renderer's bones.
			RefreshAnimator();
			sourceMaterialTextures = null;
			// Delete all the other SkinnedMeshRenderer components.
			if (mergeAtStartup)
			{
				// Only on a startup merge are the parts destroyed; otherwise they stay hidden so
				// Unmerge can show them again.
				foreach (SkinnedMeshRenderer smr in _dependantRenderers)
				{
					Destroy(smr.gameObject);
				}
				// Destroy our dependencies on the S.M.Rs, which lets the gameObjects get deleted.
				_dependantRenderers = null;

				// Frees meshes and textures no longer referenced by the destroyed parts.
				Resources.UnloadUnusedAssets();
			}

			return _merged;
		}

		void OnDisable()
		{
			if (Application.isPlaying)
			{
			}
		}

		/// <summary>
		/// Hides the merged mesh and starts showing dependants again.
		/// </summary>
		public void Unmerge()
		{
			// A separate merged object is only deactivated, not destroyed; when it is this
			// GameObject, only its merged renderer is removed.
			if (HasMergedMesh)
			{
				if (_merged != gameObject)
				{
					_merged.SetActive(false);
				}
				else
				{
					Destroy(GetComponent<SkinnedMeshRenderer>());
				}
				_merged = null;
			}
			if (_dependantRenderers != null)
			{
				foreach (SkinnedMeshRenderer renderer in _dependantRenderers)
				{
					if (renderer != null)
					{
						renderer.gameObject.SetActive(true);
					}
				}
			}
			_dependantRenderers = null;
		}
		
		/// <summary>
		/// Just a helper version of Unity's SkinnedMeshRenderer.combined.
		/// We use their logic to collect all meshes from the sub SkinnedMeshRenderer meshes and combine into one mesh/vertex buffer.
		/// </summary>
		private Mesh CollectSubmeshes(SkinnedMeshRenderer[] renderers, Rect[] areas, Transform[] bones, Matrix4x4[] bindposes, Texture2D[] textures)
		{
			// Both arrays are required; a null result leaves the merged renderer without a mesh.
			if (areas == null || renderers == null)
			{
				return null;
			}

			List<Vector3> combinedVertices = new List<Vector3>();
			List<Vector2> combinedUvs = new List<Vector2>();
			List<int> combinedTriangles = new List<int>();
			List<BoneWeight> combinedBoneWeights = new List<BoneWeight>();

			List<Vector3> combinedNormals = new List<Vector3>();
			List<Vector4> combinedTangents = new List<Vector4>();

			for(int renderIndex=0;renderIndex<renderers.Length;++renderIndex)
			{
				SkinnedMeshRenderer smr = renderers[renderIndex];
				if (smr.name.IndexOf("shadow", StringComparison.OrdinalIgnoreCase) >= 0)
				{ // Skip shadows.
					continue;
				}
				Mesh currentMesh = smr.sharedMesh;
				Material[] itMaterials = smr.sharedMaterials;
				if (currentMesh == null)
				{ continue; }
					
				// Vertices from earlier parts come first, so this part's triangle indices must be
				// shifted by their count.
				int indexOffset = combinedVertices.Count;
				
				// Cache object references for faster access time inside loop.
				int[] currentMeshTriangles = new int[currentMesh.triangles.Length];
				Vector2[] currentMeshUvs = new Vector2[currentMesh.uv.Length];
				bool[] uvCounted = new bool[currentMesh.uv.Length];
				int[] currentIndices = new int[smr.bones.Length];
				BoneWeight[] currentWeights = new BoneWeight[currentMesh.boneWeights.Length];
				
				Array.Copy(currentMesh.triangles, currentMeshTriangles, currentMesh.triangles.Length);
				Array.Copy(currentMesh.uv, currentMeshUvs, currentMesh.uv.Length);
				Array.Copy(currentMesh.boneWeights, currentWeights, currentMesh.boneWeights.Length);
				
				// Match current bones in use to new bind pose index.
				for (int j=0;j<currentIndices.Length;++j)
				{
					// Maps each local bone slot to its position in the combined bone list; a bone
					// not found falls back to index 0.
					currentIndices[j] = Array.IndexOf(bones, smr.bones[j]);

					if(currentIndices[j] < 0)
					{
						currentIndices[j] = 0;
					}
				}

				// Each sub mesh has it's own count of triangle indices. Each mesh as a whole has a 
				// triangle index offset. It might have been possible to just use the entire array
				// but out-of-bounds triangle indexes were encountered. Sub mesh based approach didn't 
				// exhibit the problem.
				for(int j=0;j<currentMeshTriangles.Length;++j)
				{
					// Example: a part added after 500 vertices turns its triangle 0,1,2 into
					// 500,501,502.
					currentMeshTriangles[j] += indexOffset;
				}

				// UV re-calculation begin. We want to shift all the textures up/right to match the boundaries of the atlased texture.
				for(int subMeshIndex=0;subMeshIndex<currentMesh.subMeshCount;++subMeshIndex)
				{
					// Assumes one material per submesh; submeshes without a texture keep their
					// original UVs.
					if (itMaterials[subMeshIndex].mainTexture == null)
					{ continue; }
					
					int[] indices = currentMesh.GetTriangles(subMeshIndex);
					Rect area = areas[Array.FindIndex(textures, (t) => { return t.name == itMaterials[subMeshIndex].mainTexture.name; })];
					
					Vector2 areaSize = new Vector2(area.width, area.height);
					Vector2 areaPutDelta = new Vector2(area.x, area.y);
					
					foreach (int indicie in indices)
					{
						// A vertex shared between submeshes is remapped only once, otherwise its
						// UV would be scaled twice.
						if (uvCounted[indicie]) { continue; }
						// Example: uv (0.5, 0.5) in area x=0.5, y=0, w=0.5, h=0.5 becomes (0.75,
						// 0.25).
						currentMeshUvs[indicie] = Vector2.Scale(currentMeshUvs[indicie], areaSize) + areaPutDelta;
						uvCounted[indicie] = true;
					}
				}
				
				// UV re-calculation end.

				for(int boneindex=0;boneindex<currentWeights.Length;++boneindex)
				{
					BoneWeight weight = currentWeights[boneindex];
					
					// Remaps each of the four influences from local bone slot to combined bone
					// index.
					weight.boneIndex0 = currentIndices[weight.boneIndex0];
					weight.boneIndex1 = currentIndices[weight.boneIndex1];
					weight.boneIndex2 = currentIndices[weight.boneIndex2];
					weight.boneIndex3 = currentIndices[weight.boneIndex3];
					
					currentWeights[boneindex] = weight;
				}

				combinedVertices.AddRange(currentMesh.vertices);

				// Normals and tangents are appended per part, so every part needs them for the
				// lists to line up with the vertices.
				combinedNormals.AddRange(currentMesh.normals);
				combinedTangents.AddRange(currentMesh.tangents);
				
				combinedUvs.AddRange(currentMeshUvs);
				combinedBoneWeights.AddRange(currentWeights);
				combinedTriangles.AddRange(currentMeshTriangles);
			}

			// All parts become one submesh with one atlas material, so every triangle draws from
			// the atlas.
			Mesh combinedMesh = new Mesh()
			{
				name = string.Format("Character_{0}", Counter++),
				vertices = combinedVertices.ToArray(),
				normals = combinedNormals.ToArray(),
				tangents = combinedTangents.ToArray(),
				uv = combinedUvs.ToArray(),
				boneWeights = combinedBoneWeights.ToArray(),
				triangles = combinedTriangles.ToArray(),
				bindposes = bindposes
			};
			
			return combinedMesh;
		}

		/// <summary>
		/// Instantiates a instance of the template material (which is the default model material - we copy all settings from here)
		/// and set the texture with our texture atlas to the new material.
		/// </summary>
		private Material CreateAtlasMaterial(Texture2D texture, Material template)
		{
			// A copy is made so setting the atlas does not change the shared template material.
			Material material = Instantiate(template) as Material;
			material.name = "Merged material";
			material.mainTexture = texture;
			return material;
		}

	}
}
