// Plain stand-in for the Unity engine's audio types: a clip holds its samples and their format;
// nothing is played out.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float[] _data;

        public int samples { get; private set; }

        public int channels { get; private set; }

        public int frequency { get; private set; }

        public float length
        {
            get { return frequency == 0 ? 0f : samples / (float)frequency; }
        }

        /// <summary>A clip of lengthSamples sample frames, silent until SetData.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, _data = new float[lengthSamples * channels] };
        }

        /// <summary>Copies interleaved samples from the sample frame offsetSamples on.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            Array.Copy(_data, start, data, 0, Math.Max(0, Math.Min(data.Length, _data.Length - start)));
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            Array.Copy(data, 0, _data, start, Math.Max(0, Math.Min(data.Length, _data.Length - start)));
            return true;
        }
    }
}
