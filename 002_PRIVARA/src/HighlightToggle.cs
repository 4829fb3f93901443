/*
 * Highlights narrated text one entry at a time by putting a colour tag built from highlightColor
 * in front of that entry's label text, then stripping it again. StartHighlight resets state and
 * starts a single HighlightUpdate coroutine. That coroutine moves on when the audio time reaches
 * the next cue's timing, and after the last entry it either stops or restarts when shouldLoop is
 * set. StopHighlight and disabling the component remove the tag from every label.
 */
using System.Collections;
using PRIVARA.Common;
using PRIVARA.Common.BI;
using PRIVARA.Common.EventSystem.Events;
using PRIVARA.Common.UnityLogger;
using PRIVARA.iBook;
using PRIVARA.iBook.BookFeatures.TextHighlighting;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class HighlightToggle : MonoBehaviour
{
	public bool shouldLoop = false;

	public Color highlightColor;

	/// <summary>
	/// One entry per highlighted step; each entry lists the labels that are coloured together.
	/// </summary>
	public UILabel[][] textRevealLabels;

	public TextCueData cueData;

	public AudioObject audioObject;

	private bool highlight;
	private int _currentHighlightedIndex;
	private string _highlightHexValue;

	public void StartHighlight()
	{
		highlight = true;
		_highlightHexValue = GetColorAsRGBString(highlightColor);
		ResetHighlight();
	}

	public void StopHighlight()
	{
		highlight = false;
		ResetAllText();
	}

	private void OnDisable()
	{
		ResetAllText();
	}

	private string GetColorAsRGBString(Color value)
	{
		var rHex = ConvertToHexColor(value.r);
		var gHex = ConvertToHexColor(value.g);
		var bHex = ConvertToHexColor(value.b);

		return string.Format("[{0}{1}{2}]", rHex, gHex, bHex);
	}

	private string ConvertToHexColor(float value)
	{
		// Each channel is scaled to 0-255, truncated, and padded to two hex digits: 0.5 gives 127,
		// written 7F; 0.02 gives 5, written 05.
		var result = ((int)(value * 255)).ToString("X");

		return result.Length == 2 ? result : string.Format("0{0}", result);
	}

	private IEnumerator HighlightUpdate()
	{
		while (highlight)
		{
			var wasLastWordHighlighted = _currentHighlightedIndex > textRevealLabels.Length - 1;

			if (wasLastWordHighlighted)
			{
				ResetText(_currentHighlightedIndex - 1);
				break;
			}

			if (cueData == null || _currentHighlightedIndex > cueData.Length)
			{
				PRIVARADebug.Log("No highlight data for text reveal");
				yield break;
			}

			// Only highlight the words if narration is on.
			if (ReaderManager.CurrentReader.Settings.NarrationOn)
			{
				HighlightNextWord();
			}
			else
			{
				ResetAllText();
				yield break;
			}

			var timeToPlayNext = 0f;

			// The current entry stays highlighted until the audio reaches the following cue's
			// start; the last entry waits for the clip's full length.
			if (_currentHighlightedIndex < textRevealLabels.Length - 1)
			{
				timeToPlayNext = cueData.Cues[_currentHighlightedIndex + 1].Timing;
					
			}
			else
			{
				timeToPlayNext = audioObject.clipLength;
			}

			var isTimeForNextHighlight = false;
			while (audioObject.IsPlaying() &&
			       !isTimeForNextHighlight)
			{
				if (audioObject.audioTime >= timeToPlayNext)
				{
					isTimeForNextHighlight = true;
				}

				yield return null;
			}

			_currentHighlightedIndex++;
		}

		if (shouldLoop && highlight)
		{
			_currentHighlightedIndex = 0;
			StartCoroutine(HighlightUpdate());
		}
	}

	private void ResetAllText()
	{
		for (var i = 0; i < textRevealLabels.Length; i++)
		{
			ResetText(i);
		}
	}

	private void ResetText(int index)
	{
		// Skips negative indexes. It also does nothing before StartHighlight has built the tag, so
		// an OnDisable before any highlighting leaves the text unchanged.
		if (index < 0 ||
		    string.IsNullOrEmpty(_highlightHexValue))
		{
			return;
		}

		var labelsToReset = textRevealLabels[index];
		foreach (var uiLabel in labelsToReset)
		{
			// Replace strips every copy of the tag from the label.
			uiLabel.text = uiLabel.text.Replace(_highlightHexValue, string.Empty);
		}
	}

	private void HighlightNextWord()
	{
		// Need to remove highlight from previous word
		var isNotFirstWord = _currentHighlightedIndex > 0;

		if (isNotFirstWord)
		{
			ResetText(_currentHighlightedIndex - 1);
		}

		var labelsToReset = textRevealLabels[_currentHighlightedIndex];
		foreach (var uiLabel in labelsToReset)
		{
			uiLabel.text = string.Format("{0}{1}", _highlightHexValue, uiLabel.text);
		}
	}

	private void ResetHighlight()
	{
		// Stopping coroutines first keeps only one HighlightUpdate loop running; the audio time is
		// rewound unless this audio object is the music currently playing.
		StopAllCoroutines();
		highlight = true;
		_currentHighlightedIndex = 0;
		ResetAllText();

		if (AudioController.GetCurrentMusic() != audioObject)
		{
			audioObject.audioTime = 0f;
		}

		StartCoroutine(HighlightUpdate());
	}
}
