#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PRIVARA.Common.Helpers.Extensions;
using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnityUISystem.Core;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

/// <summary>
/// Helper methods regarding text reveal management
/// </summary>
public class TextRevealHelper
{
    /// <summary>
    /// Only exact matches count: a lone full stop, or a full stop followed by a closing quote.
    /// </summary>
    private static readonly string[] InvalidWords = new[] {".", ".\""};

    /// <summary>
    /// Returns the object with a TextRevealType component or null if not found
    /// </summary>
    /// <returns></returns>
    public static TextRevealType FindParent()
    {
        // Only active objects are found; with several in the scene, which one is returned is not
        // defined.
        var newParent = Object.FindObjectOfType(typeof (TextRevealType)) as TextRevealType;

        if (newParent == null)
        {
            PRIVARADebug.Log("TextRevealHelper.FindParent", LogLevel.Error, "No object with a TextRevealType component was found");
            return null;
        }

        return newParent;
    }

    /// <summary>
    /// Loads the text reveal asset data of the current page for the given read mode, or null if it is not found
    /// </summary>
    /// <param name="textRevealMode"></param>
    /// <returns></returns>
    public static TextRevealAssetData LoadAssets(TextRevealReadMode textRevealMode)
    {
        var ts = TextRevealAssetData.LoadAssetData(textRevealMode);
        return ts;
    }

    /// <summary>
    /// Generates the required gameobjects based on the textRevealData parameter and places them as children of the 'instantiateIn' parameter
    /// </summary>
    /// <param name="textRevealsData"></param>
    /// <param name="instantiateIn"></param>
    /// <param name="previousSprite"></param>
    /// <param name="nextSprite"></param>
    /// <param name="buttonByGroup">When generated an outputs the buttons.  The index of this is tied to the Group ID of the HighlightedTextData assigned to this book.</param>
    /// <returns></returns>
    /// <exception cref="MissingComponentException"></exception>
    public static List<TextRevealHelperData> InstantiateFromAssetData(TextRevealAssetData textRevealsData, TextRevealType instantiateIn, UISprite previousSprite, UISprite nextSprite, out Dictionary<int, TextRevealButton[]> buttonByGroup)
    {
        // Checked before the data, so a missing parent throws even when there is nothing to build.
        if (instantiateIn == null)
        {
            throw new MissingComponentException("The parameter of type 'TextRevealType' is null");
        }

        // Both return paths assign the out dictionary, so callers always get an empty dictionary
        // rather than null.
        if (textRevealsData == null)
        {
            Debug.Log("Cannot initialize loaded data. There is no data.");
            buttonByGroup = new Dictionary<int, TextRevealButton[]>();
            return new List<TextRevealHelperData>();
        }

        buttonByGroup = new Dictionary<int, TextRevealButton[]>();

        // instantiate textReveal object
        var textReveals = new List<TextRevealHelperData>();

        // indexCounter counts every reveal; buttonCounter counts only groups that received buttons
        // and indexes NextPrevRevealsLocation, groupsMergedWithNext and groupsToPlayAsMusic.
        var indexCounter = 0;
        var buttonCounter = 0;

        foreach (var textRevealInstance in textRevealsData.pageTextReveals)
        {
            // create new textreveal data
            var textRevealData = new TextRevealHelperData();

            // instantiate the new object
            var parentTextReveal = new GameObject(string.Format("{0}_{1}", "TextReveal", textRevealInstance.textRevealID));

            // assign this object's parent
            parentTextReveal.transform.parent = instantiateIn.transform;

            // reassign the position of the parent textreveal to the saved local position
            parentTextReveal.transform.localPosition = textRevealInstance.parentLocalPosition;
            parentTextReveal.transform.localScale = Vector2.one;

            textRevealData.GroupID = textRevealInstance.textRevealgroupID;
            textRevealData.IndexId = indexCounter;
            textRevealData.ParentObject = parentTextReveal;
            textRevealData.FullSentence = textRevealInstance.WholeSentence;
            // Looked up by buttonCounter, not GroupID. Example: reveals in groups 0, 0, 1 read the
            // flags at indices 0, 1, 1.
            textRevealData.mergeWithNext = textRevealsData.groupsMergedWithNext.Contains(buttonCounter) ? true : false;
            textRevealData.isMusicType = textRevealsData.groupsToPlayAsMusic.Contains(buttonCounter) ? true : false;

            StringBuilder buildString = new StringBuilder();
            int currentHighlightedFontIndex = -1;

            foreach (var textRevealProperties in textRevealInstance.textRevealsProperties)
            {
                var wordGameObject = new GameObject(string.Format("{0}.{1}", textRevealProperties.indexID, textRevealProperties.text));
                // Words take the parent's layer; NGUI cameras choose what to draw by layer.
                wordGameObject.layer = instantiateIn.gameObject.layer;

                // assign this object's parent
                wordGameObject.transform.parent = parentTextReveal.transform;

                // reassign the position of the parent textreveal to the saved local position
                wordGameObject.transform.localPosition = textRevealProperties.localPosition;
                wordGameObject.transform.localScale = textRevealProperties.localScale;
                wordGameObject.transform.rotation = textRevealProperties.localRotation;

                var uiLabel = wordGameObject.AddComponent<UILabel>();
                uiLabel.depth = 3000;
                // If no font is returned, the name comparison below throws NullReferenceException.
                uiLabel.trueTypeFont = FontManager.GetFont(textRevealProperties.fontName);
                uiLabel.fontSize = textRevealProperties.fontSize;
                uiLabel.fontStyle = textRevealProperties.fontStyle;
                uiLabel.text = textRevealProperties.text;
                uiLabel.color = textRevealProperties.textColor;
                uiLabel.effectStyle = textRevealProperties.textEffect;
                uiLabel.effectColor = textRevealProperties.effectColor;
                uiLabel.effectDistance = textRevealProperties.effectDistance;
                // The label sizes itself to its text, so the saved position places the word
                // without wrapping.
                uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;

                // Each word is followed by a space; the trailing one is trimmed when the sentence
                // is rebuilt.
                buildString.AppendFormat("{0} ", textRevealProperties.text);

                // check available fonts
                int currentIndex = 0;
                // currentIndex ends at this word's font position in availableFonts, or
                // availableFonts.Count when the font is not listed. Only the first listed font
                // seen sets the reveal's default. Example: fonts [A, B] with words in B then A
                // give a default of 1.
                foreach (var availableFont in FontManager.availableFonts)
                {
                    if (uiLabel.trueTypeFont.name == availableFont)
                    {
                        if (currentHighlightedFontIndex == -1)
                        {
                            currentHighlightedFontIndex = currentIndex;
                        }

                        break;
                    }

                    currentIndex++;
                }

                // Each word is a new TextRevealWord, so keys never collide; the value is the font
                // index found above.
                textRevealData.ChildLabels.Add(new TextRevealWord { uiLabel = uiLabel, isJoinedWithNext = textRevealProperties.isJoinedWithNext }, currentIndex);
            }

            // A saved WholeSentence wins; only an empty one is rebuilt from the words, e.g. "The"
            // and "cat." give "The cat.".
            if (string.IsNullOrEmpty(textRevealData.FullSentence))
            {
                textRevealData.FullSentence = buildString.ToString().Trim();
            }

            // Replaces the constructor's default; stays -1 when no word used a listed font,
            // including a reveal with no words.
            textRevealData.CurrentDefaultFontIndex = currentHighlightedFontIndex;

            // add the data to the list
            textReveals.Add(textRevealData);

            // instantiate the next and previous buttons
            if (!buttonByGroup.ContainsKey(textRevealInstance.textRevealgroupID) && (buttonCounter < textRevealsData.NextPrevRevealsLocation.Count))
            {
                var buttonLocation = textRevealsData.NextPrevRevealsLocation[buttonCounter];

                // The clones are parented to the group's first reveal, so destroying that
                // ParentObject removes them too.
                var previousButton = ((GameObject) Object.Instantiate(previousSprite.gameObject)).GetComponent<UISprite>();
                previousButton.transform.parent = parentTextReveal.transform;
                previousButton.transform.localPosition = buttonLocation.Prevlocation;
                previousButton.transform.localScale = Vector3.one;

                var nextButton = ((GameObject) Object.Instantiate(nextSprite.gameObject)).GetComponent<UISprite>();
                nextButton.transform.parent = parentTextReveal.transform;
                nextButton.transform.localPosition = buttonLocation.Nextlocation;
                nextButton.transform.localScale = Vector3.one;

                // Index 0 is previous, index 1 is next.
                buttonByGroup.Add(textRevealInstance.textRevealgroupID, new[]
                {
                    new TextRevealButton {Sprite = previousButton},
                    new TextRevealButton {Sprite = nextButton},
                });

                buttonCounter++;
            }

            indexCounter++;

            ((UISystemObject) parentTextReveal.transform.parent.GetComponent(typeof (UISystemObject))).SetState(ObjectState.Initializing);
        }

        return textReveals;
    }

    /// <summary>
    /// Removes all the generated UIObjects
    /// </summary>
    /// <param name="instantiatedTextReveals"></param>
    public static void RemoveAllLoadedTextReveals(List<TextRevealHelperData> instantiatedTextReveals)
    {
        // A null list is ignored.
        if (instantiatedTextReveals == null)
        {
            return;
        }

        foreach (var textRevealHelperData in instantiatedTextReveals)
        {
            // DestroyImmediate removes each reveal with its words and buttons before this method
            // returns.
            Object.DestroyImmediate(textRevealHelperData.ParentObject);
        }
    }

    /// <summary>
    /// Any other word passes, including null and other punctuation such as ",".
    /// </summary>
    public static bool IsWordValid(string word)
    {
        foreach (var invalidWord in InvalidWords)
        {
            if (word == invalidWord)
            {
                return false;
            }
        }

        return true;
    }
}
