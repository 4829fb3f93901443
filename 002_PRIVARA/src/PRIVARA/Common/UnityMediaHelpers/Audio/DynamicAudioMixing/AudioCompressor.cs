/*
 * Applies a hard-knee compressor to every sample that passes through Unity's audio filter
 * callback, then multiplies it by makeupGain. Only the part of a sample's magnitude above the
 * threshold is divided by ratio, and the sign is kept.
 */
using UnityEngine;
using PRIVARA.Common.UnityMediaHelpers.Audio;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing
{
	[AddComponentMenu("Audio/PRIVARA_DynamicCompressor")]
	public class AudioCompressor : MonoBehaviour 
	{
		[SerializeField]
		private float _threshold = 0.1f;

		public float ratio = 1f;
		public float makeupGain = 1f;

		public float threshold
		{
			get { return _threshold; }
			// The setter keeps threshold at or above 0.1. Values written to the serialized field
			// directly do not pass through this clamp.
			set { _threshold = Mathf.Clamp(value, 0.1f, float.MaxValue); }
		}

		public void OnAudioFilterRead(float[] data, int channels)
		{
			for (int itemIndex = 0; itemIndex < data.Length; itemIndex++)
			{
				data[itemIndex] = CompressPcm(data[itemIndex], ratio, threshold) * makeupGain;
			}
		}

		/// <summary>
		/// Example with threshold 0.1 and ratio 2: a sample of 0.5 becomes 0.1 + 0.4 / 2 = 0.3, and
		/// -0.5 becomes -0.3. A sample of 0.05 passes unchanged, and ratio 1 leaves every sample
		/// unchanged.
		/// </summary>
		private float CompressPcm(float pcmData, float ratio, float threshold)
		{
			if (Mathf.Abs(pcmData) > threshold)
			{
				if (pcmData > 0)
					return threshold + ((pcmData - threshold) / ratio);
				else
					return -threshold + ((pcmData + threshold) / ratio);
			}
			else			
			return pcmData;
		}
	}
}
