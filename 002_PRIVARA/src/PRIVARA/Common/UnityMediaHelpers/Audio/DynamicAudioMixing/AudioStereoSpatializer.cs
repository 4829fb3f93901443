/*
 * Delays one channel of interleaved two-channel audio relative to the other by
 * delayBetweenChannels frames. A positive value delays the even indices (channel 0) and a negative
 * value delays the odd ones. A copy of each buffer is kept, so the delayed channel continues
 * across buffer boundaries.
 */
using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.Audio.DynamicAudioMixing
{
	[AddComponentMenu("Audio/PRIVARA_StereoSpatializer")]
	public class AudioStereoSpatializer : MonoBehaviour 
	{
		public int delayBetweenChannels;
		
		private float[] previousData;

		private void Awake()
		{
			int dspBufferSize;
			int numBuffers;
			AudioSettings.GetDSPBufferSize(out dspBufferSize, out numBuffers);

			// Initial history buffer sized from the DSP settings. After the first callback it is
			// replaced by a copy of the last buffer, sized to match it.
			previousData = new float[dspBufferSize * numBuffers];
		}

		private void OnAudioFilterRead(float[] data, int channels)
		{
			// Unmodified copy of the input. Shifted samples read from it, so values already
			// overwritten in data are never read back.
			float[] tempData = new float[data.Length];
			for (int itemIndex = 0; itemIndex < data.Length; itemIndex++)
			{
				tempData[itemIndex] = data[itemIndex];
			}

			int evenOrOdd = 0;
			if (delayBetweenChannels < 0)
				evenOrOdd = 1;

			// Example: a delay of 3 gives an offset of 6 interleaved values, which is three
			// frames. The clamp keeps the offset below the buffer length.
			int numSamples = Mathf.Clamp(Mathf.Abs(delayBetweenChannels) * 2,0, data.Length - 1);

			for (int i = evenOrOdd; i < data.Length; i += 2)
			{
				if (i >= numSamples)
				{
					data[i] = tempData[i - numSamples];
				}
				else if (i < numSamples)
				{
					// Positions before the offset take samples from the end of the previous buffer
					// at the same channel parity.
					data[i] = previousData[previousData.Length - numSamples + i];
				}
			}

			previousData = new float[tempData.Length];
			for (int item = 0; item < tempData.Length; item++)
			{
				previousData[item] = tempData[item];
			}
		}
	}
}
