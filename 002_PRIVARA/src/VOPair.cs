/*
 * Pairs an audio clip with an XML text asset; the constructor sets both, clip first.
 */
using UnityEngine;

public class VOPair
{
	public TextAsset XMLFile { get; private set; }

	public AudioClip AudioFileClip { get; private set; }

	public VOPair(AudioClip audioClip, TextAsset xmlFile)
	{
		this.AudioFileClip = audioClip;
		this.XMLFile = xmlFile;
	}
}
