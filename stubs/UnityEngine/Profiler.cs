// Plain stand-in for the Unity engine's Profiler: the managed heap's real figures, and the memory
// that a texture's pixels or an audio clip's samples would take.
using System;

namespace UnityEngine
{
    public static class Profiler
    {
        public static uint GetMonoUsedSize()
        {
            return (uint)GC.GetTotalMemory(false);
        }

        public static uint usedHeapSize
        {
            get { return GetMonoUsedSize(); }
        }

        public static uint GetMonoHeapSize()
        {
            return (uint)Math.Max(GC.GetTotalMemory(false), GC.GetGCMemoryInfo().TotalCommittedBytes);
        }

        public static int GetRuntimeMemorySize(Object o)
        {
            var texture = o as Texture;
            var clip = o as AudioClip;
            return texture != null ? texture.width * texture.height * 4 : clip != null ? clip.samples * clip.channels * sizeof(float) : 0;
        }
    }
}
