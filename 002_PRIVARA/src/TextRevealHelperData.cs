/*
 * Runtime record for one instantiated text reveal: index, group, parent object, sentence, merge
 * and music flags, and a map from word entries to font indexes. The constructor sets the default
 * font index to Cardo's position in FontManager.availableFonts.
 */
#region

using System;
using System.Collections.Generic;
using PRIVARA.Common.Helpers.Extensions;
using UnityEngine;

#endregion

public class TextRevealHelperData
{
    private const string _defaultFontName = "Cardo";

    public const int NEW_TEXT_REVEAL_INDEX = -1;
    public int IndexId;
    public int GroupID;
    public bool mergeWithNext;
    public bool isMusicType;
    public UILabel InstantiatedLabel;
    public GameObject ParentObject;
    public int CurrentDefaultFontIndex;
    public int currentFontSize;
    public FontStyle currentStyle;
    public string FullSentence = string.Empty;
    /// <summary>
    /// TextRevealWord has no equality override, so keys match by reference.
    /// </summary>
    public Dictionary<TextRevealWord, int> ChildLabels = new Dictionary<TextRevealWord, int>();

    public TextRevealHelperData()
    {
        var defaultFontIndex = FontManager.availableFonts.IndexOf(_defaultFontName);


        // Fonts Arial and Cardo give index 1; if Cardo is absent, the first font, 0, is used.
        CurrentDefaultFontIndex = defaultFontIndex == -1 ? 0 : defaultFontIndex;
    }
}

public class TextRevealWord
{
    public UILabel uiLabel { get; set; }
    public bool isJoinedWithNext { get; set; }
}
