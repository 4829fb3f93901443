// Plain stand-in for the Unity engine's audio import: a PCM WAV file (8 or 16 bits a sample)
// becomes a clip of its samples, as Resources and WWW read it.
using System;

namespace UnityEngine
{
    public sealed partial class AudioClip
    {
        internal void LoadWav(byte[] wav)
        {
            int bits = 16;
            for (int chunk = 12; chunk + 8 <= wav.Length; chunk += 8 + BitConverter.ToInt32(wav, chunk + 4))
            {
                string id = System.Text.Encoding.ASCII.GetString(wav, chunk, 4);
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(wav, chunk + 10);
                    frequency = BitConverter.ToInt32(wav, chunk + 12);
                    bits = BitConverter.ToInt16(wav, chunk + 22);
                }
                else if (id == "data")
                {
                    int bytesPerSample = bits / 8;
                    int length = Math.Min(BitConverter.ToInt32(wav, chunk + 4), wav.Length - chunk - 8) / bytesPerSample;
                    _data = new float[length];
                    for (int i = 0; i < length; i++)
                    {
                        int at = chunk + 8 + i * bytesPerSample;
                        _data[i] = bytesPerSample == 1 ? (wav[at] - 128) / 128f : BitConverter.ToInt16(wav, at) / 32768f;
                    }

                    samples = length / channels;
                }
            }
        }
    }
}
