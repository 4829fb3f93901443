// Plain stand-in for the Unity engine's meshes, skinned renderers and 2D textures: nothing is drawn;
// a mesh holds its vertex data and sub-mesh triangles, a skinned renderer its mesh and bones, and a
// texture atlas lays its textures out in rows.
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

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Lays the textures out in rows, in order, in the smallest power-of-two square that holds
        /// them; past the maximum size they are halved until they fit. The atlas takes that size,
        /// and each texture's place comes back as a rect in 0..1 atlas space.
        /// </summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
        {
            for (float scale = 1f; ; scale /= 2f)
            {
                for (int size = 1; size <= maximumAtlasSize; size *= 2)
                {
                    var places = Place(textures, padding, size, scale);
                    if (places != null)
                    {
                        width = size;
                        height = size;
                        return places.Select(r => new Rect(r.x / size, r.y / size, r.width / size, r.height / size)).ToArray();
                    }
                }
            }
        }

        private static Rect[] Place(Texture2D[] textures, int padding, int size, float scale)
        {
            var places = new Rect[textures.Length];
            int x = 0, y = 0, rowHeight = 0;
            for (int i = 0; i < textures.Length; i++)
            {
                int w = (int)Math.Ceiling(textures[i].width * scale);
                int h = (int)Math.Ceiling(textures[i].height * scale);
                if (x + w > size)
                {
                    x = 0;
                    y += rowHeight + padding;
                    rowHeight = 0;
                }

                if (w > size || y + h > size)
                {
                    return null;
                }

                places[i] = new Rect(x, y, w, h);
                x += w + padding;
                rowHeight = Math.Max(rowHeight, h);
            }

            return places;
        }
    }
}
