/*
 * Sets the DSP buffer size, buffer count and output sample rate once, in Start.
 */
using UnityEngine;

public class AudioSettingsChange : MonoBehaviour
{
	public int bufferSize = 2048;
	public int numOfBuffers = 4;
	public int sampleRate = 44100;
	
	void Start()
	{
		AudioSettings.SetDSPBufferSize(bufferSize, numOfBuffers);
		AudioSettings.outputSampleRate = sampleRate;
	}
}
