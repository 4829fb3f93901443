/*
 * Pairs an audio clip with its text cue data. Both can only be set by the constructor, which takes
 * the clip first and the cue data second.
 */
using PRIVARA.iBook.BookFeatures.TextHighlighting;
using UnityEngine;

public class TextCueAudioPair
{
	public TextCueData TextCueInfo { get; private set; }

	public AudioClip AudioFileClip { get; private set; }

	public TextCueAudioPair(AudioClip audioClip, TextCueData textCueData)
	{
		this.AudioFileClip = audioClip;
		this.TextCueInfo = textCueData;
	}
}
