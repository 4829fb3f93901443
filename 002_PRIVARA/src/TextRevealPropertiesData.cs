/*
 * Serializable data records for text reveals. They hold each word label's text, style and
 * transform, a group of such words with its position and sentence, and per-group wait settings.
 * SetTextReveals builds a group's word list by copying fields from the UILabel of each given word,
 * in array order.
 */
using UnityEngine;

using System.Collections.Generic;


[System.Serializable]
public class TextRevealProperties
{
    public int indexID;
    public string text;
    public string fontName;
    public int fontSize;
	public FontStyle fontStyle;

    public Vector3 localPosition;
    public Vector3 localScale;
    public Quaternion localRotation;

    public UILabel.Effect textEffect;
    public Color textColor;
    public Color effectColor;
    public Vector2 effectDistance;

    public bool isJoinedWithNext;
}



[System.Serializable]
public class TextReveals
{
    public int textRevealID;
    public int textRevealgroupID;

    public Vector3 parentLocalPosition;

    public string WholeSentence;
    public List<TextRevealProperties> textRevealsProperties;


    public void SetTextReveals(TextRevealWord[] labels)
    {
        // This replaces any earlier list, so calling it again drops the previous entries. An empty
        // array leaves an empty list.
        textRevealsProperties = new List<TextRevealProperties>();
        // indexID numbers entries from 0 in array order; three words get 0, 1 and 2.
        int indexer = 0;
        foreach (var label in labels)
        {
            // This takes the transform's world rotation, while position and scale below are read
            // as local values.
            Quaternion rotationCopy = label.uiLabel.transform.rotation;
            // Text is trimmed of surrounding whitespace, and the font is recorded by the TrueType
            // font's name only.
            TextRevealProperties trp = new TextRevealProperties() { indexID = indexer++, text = label.uiLabel.text.Trim(), fontName = label.uiLabel.trueTypeFont.name, fontSize = label.uiLabel.fontSize, fontStyle = label.uiLabel.fontStyle, localPosition = label.uiLabel.transform.localPosition, localScale = label.uiLabel.transform.localScale, localRotation = rotationCopy, textColor = label.uiLabel.color, textEffect = label.uiLabel.effectStyle, effectColor = label.uiLabel.effectColor, effectDistance = label.uiLabel.effectDistance, isJoinedWithNext = label.isJoinedWithNext };
            textRevealsProperties.Add(trp);
       }
    }
}

[System.Serializable]
public class WaitTimeForNextTextRevealData
{
	/// <summary>
	///  means which text reveal will wait
	/// </summary>
    public int TextRevealGroupId;
    public float WaitTime;
    public bool HideNext;
    public bool HidePrev;
}
