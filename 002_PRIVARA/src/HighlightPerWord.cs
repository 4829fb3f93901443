/*
 * Breaks each assigned label into one label per word and destroys the original labels. Then, every
 * second, it moves one highlight widget per sentence onto that sentence's next word and sizes it
 * to that word. The highlight array is indexed in step with labels, so it needs at least as many
 * entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HighlightPerWord : MonoBehaviour
{
	private const int HIGHLIGHT_DELAY_SECONDS = 1;
	public UILabel[] labels;
	public UIWidget[] highlight;

	private List<UILabel[]> _allSentences;
	private int _currentWordIndex;

	private readonly Vector3 _positionOffset = new Vector3(0, -5.5f, 0);

	private string[] SplitByNewLine(string text)
	{
		return text.Split(new[] { "\n", System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries);
	}

	private void Awake()
	{
		_allSentences = new List<UILabel[]>();
		foreach (var label in labels)
		{
			_allSentences.Add(SplitIntoLabelPerWord.SplitLabelByWords(label));
		}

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
		yield return new WaitForEndOfFrame();

		while (true)
		{
			var index = 0;
			foreach (var word in _allSentences)
			{
				// Each sentence wraps on its own: at step 7, a three-word sentence highlights its
				// word 1.
				var wordIndex = _currentWordIndex % word.Length;
				var currentLabel = word[wordIndex];

				highlight[index].transform.parent = currentLabel.transform;
				// The highlight is parented to the word so it moves with it, and sits 5.5 units
				// below the word's centre.
				highlight[index].transform.localPosition = Vector3.zero + _positionOffset;

				highlight[index].width = currentLabel.width;
				highlight[index].height = currentLabel.height;

				index++;
			}

			_currentWordIndex++;

			yield return new WaitForSeconds(HIGHLIGHT_DELAY_SECONDS);
		}
	}
}
