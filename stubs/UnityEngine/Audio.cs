// Plain stand-in for the Unity engine's audio types: a clip holds its samples and their format; a
// source keeps time as frames pass (its delay, its place in the clip, looping or ending) and hands
// each frame's samples to the OnAudioFilterRead of the scripts beside it. Nothing is played out.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed partial class AudioClip : Object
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

    public sealed class AudioSource : Behaviour
    {
        private float _volume = 1f;
        private float _delay;

        public AudioClip clip { get; set; }

        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }

        public float pitch { get; set; } = 1f;

        public float pan { get; set; }

        public bool loop { get; set; }

        public float maxDistance { get; set; } = 500f;

        /// <summary>The place in the clip, in seconds.</summary>
        public float time { get; set; }

        /// <summary>True from Play until Pause, Stop or the end of a clip that does not loop, a delay included.</summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            PlayDelayed(0f);
        }

        /// <summary>Plays on from the current time once the delay has passed.</summary>
        public void PlayDelayed(float delay)
        {
            _delay = delay;
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
        }

        /// <summary>Nothing is played out, and a one-shot leaves the source's own clip and time as they are.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        /// <summary>One frame of audio for every playing source on an active game object.</summary>
        internal static void Mix(float seconds)
        {
            if (AudioListener.pause)
            {
                return;
            }

            foreach (var source in FindObjectsOfType<AudioSource>().Where(s => s.isPlaying && s.enabled && s.clip != null))
            {
                source.Advance(seconds);
            }
        }

        private void Advance(float seconds)
        {
            _delay -= seconds;
            if (_delay > 0f)
            {
                return;
            }

            float played = Math.Min(-_delay, seconds) * pitch;
            _delay = 0f;
            Filter(played);
            time += played;
            if (time >= clip.length)
            {
                if (loop)
                {
                    time = Mathf.Repeat(time, clip.length);
                }
                else
                {
                    Stop();
                }
            }
        }

        /// <summary>The samples played this frame, at the source's volume, through each script's OnAudioFilterRead.</summary>
        private void Filter(float seconds)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var filters = GetComponents<MonoBehaviour>().Where(b => b.enabled).Select(b => new { b, method = b.GetType().GetMethod("OnAudioFilterRead", flags) }).Where(f => f.method != null).ToArray();
            if (filters.Length == 0)
            {
                return;
            }

            var data = new float[(int)(seconds * clip.frequency) * clip.channels];
            clip.GetData(data, (int)(time * clip.frequency));
            for (int i = 0; i < data.Length; i++)
            {
                data[i] *= volume;
            }

            foreach (var filter in filters)
            {
                filter.method.Invoke(filter.b, new object[] { data, clip.channels });
            }
        }
    }

    public sealed class AudioListener : Behaviour
    {
        /// <summary>While true, every source holds its place: time stops and isPlaying stays as it was.</summary>
        public static bool pause { get; set; }
    }

    /// <summary>Holds its settings; the samples pass unfiltered.</summary>
    public sealed class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;

        public float lowpassResonaceQ { get; set; } = 1f;
    }

    public static class AudioSettings
    {
        private static int _bufferLength = 1024;
        private static int _numBuffers = 4;

        /// <summary>The audio clock, in seconds; it advances with the frames.</summary>
        public static double dspTime
        {
            get { return Time.realtimeSinceStartup; }
        }

        public static int outputSampleRate { get; set; } = 44100;

        public static void GetDSPBufferSize(out int bufferLength, out int numBuffers)
        {
            bufferLength = _bufferLength;
            numBuffers = _numBuffers;
        }

        public static void SetDSPBufferSize(int bufferLength, int numBuffers)
        {
            _bufferLength = bufferLength;
            _numBuffers = numBuffers;
        }
    }
}
