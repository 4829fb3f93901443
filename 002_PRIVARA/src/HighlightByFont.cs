using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PRIVARA.Common;
using UnityEngine;

public class HighlightByFont : MonoBehaviour
{
	private const int HIGHLIGHT_DELAY_SECONDS = 1;
	public UILabel[] labels;
	public UIFont[] ReplaceWithFont;

	private List<UILabel[]> _allSentences;
	private int _currentWordIndex;
	private UIFont[] previousFonts;

	private void Awake()
	{
		_allSentences = new List<UILabel[]>();
		foreach (var label in labels)
		{
			if (label == null)
			{
				UnityEngine.Debug.LogWarning(string.Format("A Label was specified in the inspector, but its value is null. ObjectName = {0}", transform.name));
				continue;
			}
			_allSentences.Add(SplitIntoLabelPerWord.SplitLabelByWords(label));
		}

		previousFonts = new UIFont[_allSentences.Count];

		StartCoroutine(RemoveOriginalLabel());
		StartCoroutine(HighlightUpdate());
	}

	private IEnumerator RemoveOriginalLabel()
	{
		foreach (var label in labels)
		{
			Destroy(label.gameObject);
		}

		yield return null;
	}

	private IEnumerator HighlightUpdate()
	{
		while (true)
		{
			var index = 0;
			foreach (var word in _allSentences)
			{

				// Restarts at the first word when past the end; each sentence wraps on its own.
				var wordIndex = _currentWordIndex % word.Length;
				if (wordIndex == 0 && word.Length > 1)
				{
					// The last two clones are compared so the last word does not keep the
					// highlight font after wrapping; only applies to sentences of two or more words.
					var originalLabelTemplate = word[word.Length - 2];
					var destinationLabel = word[word.Length - 1];

					// If the font has changed, make them the same.
					if (destinationLabel.bitmapFont != originalLabelTemplate.bitmapFont)
					{
						destinationLabel.bitmapFont = originalLabelTemplate.bitmapFont;
					}
				}
				// Set Previous word's font to the previous font
				//Previous label of the word
				UILabel previousLabel = wordIndex == 0 ? null : word[wordIndex - 1];
				UILabel currentLabel = word[wordIndex];
				if (previousLabel != null)
				{
					// Restores the font the previous word had before it was highlighted.
					previousLabel.bitmapFont = previousFonts[index];
				}

				//set the font to highlighted for the label that is to be highlighted
				//store this in the list of previous fonts
				previousFonts[index] = currentLabel.bitmapFont;
				//set the current Label's font to be highlighted
				currentLabel.bitmapFont = ReplaceWithFont[index];

				index++;
			}

			_currentWordIndex++;


			yield return new WaitForSeconds(HIGHLIGHT_DELAY_SECONDS);
		}
	}
}
