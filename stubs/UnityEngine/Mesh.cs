// Plain stand-in for the Unity engine's meshes and skinned renderers: nothing is drawn; a mesh holds
// its vertex data and sub-mesh triangles, a skinned renderer its mesh and bones.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;
    }

    public struct BoneWeight
    {
        public int boneIndex0 { get; set; }

        public int boneIndex1 { get; set; }

        public int boneIndex2 { get; set; }

        public int boneIndex3 { get; set; }
    }

    public sealed class Mesh : Object
    {
        private List<int[]> _subMeshes = new List<int[]>();

        public Vector3[] vertices { get; set; } = new Vector3[0];

        public Vector3[] normals { get; set; } = new Vector3[0];

        public Vector4[] tangents { get; set; } = new Vector4[0];

        public Vector2[] uv { get; set; } = new Vector2[0];

        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];

        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];

        /// <summary>All sub-meshes' triangles; setting them makes one sub-mesh.</summary>
        public int[] triangles
        {
            get { return _subMeshes.SelectMany(t => t).ToArray(); }
            set { _subMeshes = new List<int[]> { value }; }
        }

        public int subMeshCount
        {
            get { return _subMeshes.Count; }
        }

        public int[] GetTriangles(int submesh)
        {
            return _subMeshes[submesh].ToArray();
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        public Transform[] bones { get; set; } = new Transform[0];

        public Transform rootBone { get; set; }
    }
}
