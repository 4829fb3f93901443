/*
 * Edits AudioClip sample data in place (normalizing and linear fades) or builds trimmed copies.
 * Each method reads the interleaved floats with GetData, changes them, and writes them back with
 * SetData or into a new clip. The two private scans find trim bounds aligned to whole frames, so
 * channel order is kept.
 */
using UnityEngine;

namespace PRIVARA.Common.UnityHelpers.Extensions
{
	public static class AudioClipExtentions
	{
		/// <summary>
		/// Scales all audio samples so that highest peak is max or the lowest peak is min, and the other peak is scaled by the same amout
		/// 
		/// Note, this updates in place!
		/// </summary>
		/// <param name="audioClip"></param>
		public static void NormalizeAudio(this AudioClip audioClip)
		{
	        // Holds one float per channel per frame, interleaved; a 2-channel clip of 1000 frames
	        // gives 2000 floats.
	        float[] samples = new float[audioClip.samples * audioClip.channels ];
	        audioClip.GetData(samples, 0);
			
			// Find peak.
			var max = 0.0f;
	        for (int i = 0; i < samples.Length; i++) {
	            if (Mathf.Abs(samples[i]) > max) {
	                max = Mathf.Abs(samples[i]);
	            }
	        }
			// Avoid dividing by zero.
			if(max == 0) return;
			
	        // Invert.
	        var invScale = 1 / max;
	        // Example: a peak of 0.5 gives invScale 2, so every sample doubles and the peak
	        // becomes 1.0.
	        for (var i = 0; i < samples.Length; i++) {
	            samples[i] *= invScale;
			}
			
	        audioClip.SetData(samples, 0);
		}
		
		public static void ApplyFadeIn(this AudioClip audioClip, float time, float offset)
		{
			// Fade length in interleaved floats: 0.5 s at 44100 Hz stereo gives 44100 floats. The
			// offset is in frames, so it is not multiplied by channels.
			var samples = new float[(int)(time * audioClip.frequency * audioClip.channels)];
			// Requiring at least 2 floats keeps the ramp's divisor, Length - 1, above zero.
			if(samples.Length <=1) return;

			audioClip.GetData(samples, (int)(offset * audioClip.frequency));
			
			// Gain rises from 0 at the first float to 1 at the last; with 5 floats the gains are
			// 0, 0.25, 0.5, 0.75 and 1.
			for (var i = 0; i < samples.Length; i++) {
				samples[i] *= i / (float)(samples.Length - 1);
			}
			
			audioClip.SetData(samples, (int)(offset * audioClip.frequency));
		}
		
		public static void ApplyFadeIn(this AudioClip audioclip, float time)
		{
			audioclip.ApplyFadeIn(time, 0);
		}
		
		public static void ApplyFadeOut(this AudioClip audioClip, float time, float offset)
		{
			var samples = new float[(int)(time * audioClip.frequency * audioClip.channels)];
			if(samples.Length <=1) return;
				
			audioClip.GetData(samples, (int)(offset * audioClip.frequency));
			
			for (var i = 0; i < samples.Length; i++) {
				// Mirror of the fade-in ramp: gain falls from 1 at the first float to 0 at the
				// last.
				samples[i] *= 1 - (i / (float)(samples.Length - 1));
			}
			
			audioClip.SetData(samples, (int)(offset * audioClip.frequency));
		}
		
		public static void ApplyFadeOut(this AudioClip audioClip, float time)
		{
			// Starts the fade time seconds before the end, so it covers the clip's last time
			// seconds.
			audioClip.ApplyFadeOut(time, audioClip.length - time);
		}

		/// <summary>
		/// Returns a new clip and leaves the source unchanged.
		/// </summary>
		public static AudioClip TrimAudioClip(this AudioClip audioClip, float threshold)
		{
	        float[] samples = new float[audioClip.samples * audioClip.channels];
	        audioClip.GetData(samples, 0);

			int startIndex = FirstNonSilenceSample(samples,threshold, audioClip.channels);
			int endIndex = LastNonSilenceSample(samples, threshold, audioClip.channels);
						
			
			int trimedAudioLength = endIndex - startIndex;
			
			var trimmedAudio = new float[trimedAudioLength];
			for(int i = 0 ; i < trimmedAudio.Length; i++)
			{
				trimmedAudio[i] = samples[i + startIndex];
			}
									
			// The frame count rounds up: 7 floats in 2 channels give (7 + 1) / 2 = 4 frames.
			AudioClip crimpedClip = AudioClip.Create("trimmedAudio", (trimedAudioLength + audioClip.channels - 1) / audioClip.channels, audioClip.channels, audioClip.frequency, false, false);
			
			crimpedClip.SetData(trimmedAudio,0);
			
			return crimpedClip;
		}

		/// <summary>
		/// Keeps the clip from its start by copying the first endIndex floats, so only trailing
		/// silence is removed.
		/// </summary>
		public static AudioClip TrimAudioClipLastPart(this AudioClip audioClip, float threshold)
		{
	        float[] samples = new float[audioClip.samples * audioClip.channels];
	        audioClip.GetData(samples, 0);

			int endIndex = LastNonSilenceSample(samples, threshold, audioClip.channels);
			
			
			int trimedAudioLength = endIndex;
			
			var trimmedAudio = new float[trimedAudioLength];
			for(int i = 0 ; i < trimmedAudio.Length; i++)
			{
				trimmedAudio[i] = samples[i];
			}
			
			AudioClip crimpedClip = AudioClip.Create("trimmedAudio", (trimedAudioLength + audioClip.channels - 1) / audioClip.channels, audioClip.channels, audioClip.frequency, false, false);
			
			crimpedClip.SetData(trimmedAudio,0);
			
			return crimpedClip;
		}

		/// <summary>
		/// Rounds the first loud float down to the start of its frame: with 2 channels, i = 5 gives
		/// 4. With no loud sample it returns 0.
		/// </summary>
		static private int FirstNonSilenceSample(float[] samples, float threshold, int channels)
		{
			int silenceStartIndex = 0;
			for(int i = 0; i < samples.Length;i++)
			{
				if(Mathf.Abs(samples[i]) > threshold)
				{
					//Round DOWN to an exact channel interval otherwise channels will flip
					if(i % channels == 0)
					{
						silenceStartIndex = i;
					}
					else
					{
						silenceStartIndex = i - (i % channels);
					}

					break;
				}
			}

			return silenceStartIndex;
		}
		
		/// <summary>
		/// Rounds the last loud float up to its frame's last channel: with 2 channels, i = 4 gives
		/// 4 + (2 - 0 - 1) = 5. With no loud sample it returns Length - 1.
		/// </summary>
		static private int LastNonSilenceSample(float[] samples, float threshold, int channels)
		{
			int silenceEndIndex = samples.Length-1;
			
			for(int i = samples.Length-1; i >0; i--)
			{
				if(Mathf.Abs(samples[i]) > threshold)
				{
					//Round UP to an exact channel interval otherwise channels will flip
					if(i % channels == (channels-1))
					{
						silenceEndIndex = i;
					}
					else
					{
						silenceEndIndex = i+ ((channels - (i % channels))-1);
					}
					break;
				}
			}
			
			return silenceEndIndex;
		}
	}
}
