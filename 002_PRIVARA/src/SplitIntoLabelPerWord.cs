/*
 * Rebuilds a label as one cloned label per word, placed where the words would sit. The text is
 * split into lines at newlines and into words at spaces. Each line is measured with the label's
 * TrueType or bitmap font and aligned by the label's original pivot, and the clones are returned
 * in reading order.
 */
using System.Collections.Generic;
using UnityEngine;

public class SplitIntoLabelPerWord
{
	private static string[] SplitByNewLine(string text)
	{
		return text.Split(new[] { "\n", System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries);
	}

	public static UILabel[] SplitLabelByWords(UILabel label)
	{
		UILabel[] labels;

		labels = Split(label);
		return labels;
	}

	public static UILabel[] SplitLabelByWords(UILabel labels, UIFont[] fontToUse)
	{
		UILabel[] labelsToReturn;
		labelsToReturn = Split(labels, fontToUse);
		return labelsToReturn;
	}

	private static UILabel[] Split(UILabel uiLabel, UIFont[] fonts = null)
	{
		// The original pivot decides line alignment; the label is then set to Center so the clones
		// copied from it are placed by their centres.
		var labelPivot = uiLabel.pivot;
		uiLabel.pivot = UIWidget.Pivot.Center;

		var list = new List<string[]>();
		var fullText = uiLabel.processedText;

		var sentences = SplitByNewLine(fullText);
		foreach (var sentence in sentences)
		{
			list.Add(sentence.Split(new char[]{' '}, System.StringSplitOptions.RemoveEmptyEntries));	
		}

		// A space's width is added after every word, both when measuring a line and when stepping
		// to the next word.
		var spaceWidth = 0f;
		CharacterInfo ttfCharacterInfo = new CharacterInfo();
		var needsToCalculateTTFWidth = false;
		var ttfFont = uiLabel.trueTypeFont;
		var bitmapFont = uiLabel.bitmapFont;

		if (ttfFont != null)
		{
			ttfFont.GetCharacterInfo(' ', out ttfCharacterInfo, uiLabel.fontSize);
			spaceWidth = ttfCharacterInfo.width;
			needsToCalculateTTFWidth = true;
		}
		else if(bitmapFont != null)
		{
			spaceWidth = bitmapFont.CalculatePrintedSize(" ", uiLabel.fontSize, false, UIFont.SymbolStyle.None).x;
		}
		else
		{
			throw new System.InvalidOperationException("The label has no font set up");
		}

		//compute the top of the ILabel with the related position
		var y = uiLabel.transform.localPosition.y;
		var x = uiLabel.transform.localPosition.x;

		// currentY is the label's top edge. Each line gets an equal slice of the height, divided
		// as integers, so height 100 over 3 lines gives 33.
		var currentY = y + uiLabel.height/2;
		var wordHeight = uiLabel.height/list.Count;

		var h = 0;

		var labels = new List<UILabel>();
		var tempWordIndex = 0;
		foreach (var sentence in list)
		{
			var totalSentenceLength = 0f;

			foreach (var word in sentence)
			{
				if (needsToCalculateTTFWidth)
				{
					totalSentenceLength += GetWordLength(uiLabel, word) + spaceWidth;
				}
				else
				{
					totalSentenceLength += bitmapFont.
						CalculatePrintedSize(word.Trim(), uiLabel.fontSize, false, UIFont.SymbolStyle.None).x + spaceWidth;
				}
			}

			// Offset of the line's first word from the label's left edge: a width of 400 and a
			// measured line of 300 give 50 when centred, 100 for Right and 0 for Left.
			float currentWidth = 0;
			if(labelPivot == UIWidget.Pivot.Left)
			{
				currentWidth = 0;
			}
			else if(labelPivot == UIWidget.Pivot.Right)
			{
				currentWidth = uiLabel.width - totalSentenceLength;
			}
			else
			{
				currentWidth = (uiLabel.width - totalSentenceLength)/ 2f;
			}
			
			foreach (var word in sentence)
			{
				Vector2 wordSize = Vector2.zero;
				if (needsToCalculateTTFWidth)
				{
					wordSize = new Vector2(GetWordLength(uiLabel, word), uiLabel.fontSize);
				}
				else
				{
					wordSize = uiLabel.bitmapFont.CalculatePrintedSize(word, uiLabel.fontSize, false, UIFont.SymbolStyle.None);
				}

				// Each word sits half its own height below the top of its line's slice.
				var currentHeight = currentY - h*wordHeight - (wordSize.y/2);

				// Word centre from the label's left edge plus the running offset, using local x of
				// the label.
				var widthInCua = x - (uiLabel.width / 2) + (wordSize.x / 2) + currentWidth;
				// With x 0, width 400, offset 50 and a 60-wide word, the centre lands at -200 + 30
				// + 50 = -120, and the offset then grows by 60 plus a space.
				currentWidth += wordSize.x + spaceWidth;

				Vector3 localPosition = new Vector3(widthInCua, currentHeight, .5f);
				var clone = UnityEngine.Object.Instantiate(uiLabel.gameObject) as GameObject;
				UILabel clonedUILabel = clone.GetComponent<UILabel>();
				clonedUILabel.text = word;

				clone.transform.parent = uiLabel.transform.parent;
				clone.transform.localPosition = localPosition;

				Vector3 localScale = uiLabel.transform.localScale;
				clone.transform.localScale = new Vector3(wordSize.x * localScale.x, wordSize.y * localScale.y, 0);

				// Clones are named by a running index counted across all lines, followed by the
				// word.
				var newName = string.Format("{0}.{1}", tempWordIndex, word.Replace("\n",string.Empty).Replace(System.Environment.NewLine,string.Empty));
				clone.name = newName;
				clone.layer = uiLabel.gameObject.layer;
				clonedUILabel.MakePixelPerfect();
				labels.Add(clonedUILabel);

				tempWordIndex++;
			}

			h++;
		}

		return labels.ToArray();
	}

	/// <summary>
	/// Adds up each character's width from the TrueType font at the label's size.
	/// </summary>
	private static float GetWordLength(UILabel uiLabel, string word)
	{
		var length = 0f;
		
		foreach (var c in word)
		{
			CharacterInfo info;
			uiLabel.trueTypeFont.GetCharacterInfo(c, out info, uiLabel.fontSize);
			length += info.width;
		}
		
		return length;
	}
}
