using System.Collections.Generic;
using PRIVARA.Common.EventSystem;
using PRIVARA.Common.UnityLogger;
using PRIVARA.iBook.BookFeatures.TextHighlighting;
using UnityEngine;

namespace PRIVARA.Common.GameFramework
{
    /// <summary>
    /// Loads the reveal data of a page: the voice-over clips of its text reveals, each with the cue
    /// file of the same name, from Resources/Pages/(page)/VOs/(read mode). Once loaded, it posts
    /// BundleLoadedForPageEvent with the page name and the clip and cue pairs.
    /// </summary>
    public class BookBundleManager
    {
        private static BookBundleManager _instance;

        public static BookBundleManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new BookBundleManager();
                return _instance;
            }
        }

        public void LoadRevealData(TextRevealAssetData textRevealAssetData)
        {
            string pageName = textRevealAssetData.GetSceneName();
            string voPath = string.Format("{0}{1}/{2}/{3}", TextHighlightingUtility.PAGES_RESOURCES_PATH, pageName,
                                          TextHighlightingUtility.VO_FOLDER_NAME, textRevealAssetData.ReadMode);

            var cueFiles = new Dictionary<string, TextAsset>();
            foreach (TextAsset cueFile in Resources.LoadAll(voPath, typeof(TextAsset)))
            {
                cueFiles[cueFile.name] = cueFile;
            }

            var textCueAudioPairs = new List<TextCueAudioPair>();
            foreach (AudioClip clip in Resources.LoadAll(voPath, typeof(AudioClip)))
            {
                TextAsset cueFile;
                cueFiles.TryGetValue(clip.name, out cueFile);
                var voPair = new VOPair(clip, cueFile);
                textCueAudioPairs.Add(new TextCueAudioPair(voPair.AudioFileClip, TextHighlightingUtility.ImportCues(voPair.XMLFile)));
            }

            PRIVARADebug.Log("BookBundleManager.LoadRevealData", LogLevel.Debug, "Loaded {0} voice-overs from {1}", textCueAudioPairs.Count, voPath);
            this.PostEvent(new BundleLoadedForPageEvent { pageName = pageName, textCueAudioPairs = textCueAudioPairs });
        }
    }
}
