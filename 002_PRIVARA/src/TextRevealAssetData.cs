/*
 * ScriptableObject holding one page's text reveal layout: per-reveal records, button locations,
 * and group lists for merging or music playback. SavePageText rebuilds the records from live
 * helper data. LoadAssetData finds the asset under Resources/TextReveals by a name built as
 * TextReveal, mode and page joined with underscores. GetSceneName takes the page part back out of
 * an asset name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIVARA.Common.Helpers.Extensions;
using UnityEngine;
using PRIVARA.Common.UnityLogger;
using System.IO;

public class TextRevealAssetData : ScriptableObject
{
    public List<TextReveals> pageTextReveals;
    public List<TextRevealButtonLocations> NextPrevRevealsLocation;
    public List<int> groupsMergedWithNext;
    public List<int> groupsToPlayAsMusic;

    /// <summary>
    /// Used for query the proper file to load.
    /// </summary>
    public TextRevealReadMode ReadMode = TextRevealReadMode.OriginalRead; 

    /// <summary>
    /// Collects group IDs into a list, checking each one for duplicates. Groups 0,0,1,2,2 give 3,
    /// and an empty list gives 0.
    /// </summary>
    public int NumberOfDistinctGroups
    {
        get
        {
            var numberOf = new List<int>();
            foreach (var pageTextReveal in this.pageTextReveals)
            {
                if (!numberOf.Contains(pageTextReveal.textRevealgroupID))
                {
                    numberOf.Add(pageTextReveal.textRevealgroupID);
                }
            }

            return numberOf.Count;

        }
    }

    public void SavePageText(List<TextRevealHelperData> textReveals)
    {
        // The old list is replaced, not merged. textRevealID is the position in the input, so IDs
        // run from 0 to n-1 in input order.
        this.pageTextReveals = new List<TextReveals>();

        var i = 0;

        foreach (var textRevealHelperData in textReveals)
        {
            var instance = new TextReveals();
            instance.textRevealID = i;
            instance.textRevealgroupID = textRevealHelperData.GroupID;
            instance.parentLocalPosition = textRevealHelperData.ParentObject.transform.localPosition;
            // Only the dictionary's word keys are stored; their font-index values are dropped.
            instance.SetTextReveals(textRevealHelperData.ChildLabels.Keys.ToArray());
            instance.WholeSentence = textRevealHelperData.FullSentence;

            this.pageTextReveals.Add(instance);

            i++;
        }
    }

    /// <summary>
    /// Keeps the text after the last underscore and strips .asset, so TextReveal_EasyRead_Page3
    /// gives Page3. With no underscore, the error is logged and the whole name is returned.
    /// </summary>
    public string GetSceneName()
    {
        string assetName = this.name;

        if (!assetName.Contains("_"))
        {
            PRIVARADebug.Log("TextRevealAssetData.GetSceneName", LogLevel.Error, "TextReveal asset does not have an appropriate path!");
        }

        int lastSlashIndex = assetName.LastIndexOf("_");

        var sceneName = assetName.Substring(lastSlashIndex + 1).Replace(".asset", string.Empty);
        return sceneName;
    }

    public static TextRevealAssetData LoadAssetData(TextRevealReadMode textRevealMode)
    {
        string currentSceneName = GetCurrentSceneNameWithTextRevealPrefix(textRevealMode);
        return LoadAssetData(currentSceneName, textRevealMode);
    }

    /// <summary>
    /// The extension is stripped because Resources.Load takes extensionless paths. For example,
    /// TextReveal_OriginalRead_Page3.asset loads TextReveals/TextReveal_OriginalRead_Page3. Null
    /// comes back when nothing of this type is found.
    /// </summary>
    public static TextRevealAssetData LoadAssetData(string fileName, TextRevealReadMode textRevealMode)
    {
        fileName = fileName.Replace(".asset", string.Empty);

        string resourcePath = Path.Combine("TextReveals/", fileName);

        PRIVARADebug.Log(string.Format("Loading from {0}", resourcePath));

        var textRevealAsset = Resources.Load(resourcePath, typeof(TextRevealAssetData)) as TextRevealAssetData;

        return textRevealAsset;
    }

    private static string GetCurrentSceneNameWithTextRevealPrefix(TextRevealReadMode textRevealMode)
    {
        string scenename = BookStaticData.Instance.GetCurrentPageName();

        // Any mode other than EasyRead maps to OriginalRead.
        string textRevealModeString = textRevealMode == TextRevealReadMode.EasyRead ? "EasyRead" : "OriginalRead";

        string noExtPrefix = string.Format("{0}_{1}_{2}", "TextReveal", textRevealModeString, scenename);

        string modeSuffix = string.Format("{0}{1}", noExtPrefix, ".asset");
        return modeSuffix;
    }
}
