/*
 * Parses cue XML text into TextCueData. Sample rate and length come from the first eventlist
 * element, and each cue element becomes one TextCue. A null asset returns empty data with
 * SampleRate 0, so Timing on its cues would throw.
 */
#region

using System.Xml;
using UnityEngine;

#endregion

namespace PRIVARA.iBook.BookFeatures.TextHighlighting
{
    public static class TextHighlightingUtility
    {
        private const string CUE_NODENAME = "cue";
        private const string CUE_NODENAME_READ = "//cue";
        private const string DOCUMENT_NODENAME = "document";

        private const string EVENTLIST_NODENAME = "eventlist";
        private const string EVENTLIST_NODENAME_READ = "//eventlist";
        private const string LENGTH_ATTRIBUTE = "length";
        private const string POSITION_ATTRIBUTE = "position";
        private const string SAMPLERATE_ATTRIBUTE = "rate";
        internal const string PAGES_RESOURCES_PATH = "Pages/";
        internal const string VO_FOLDER_NAME = "VOs";

        public static TextCueData ImportCues(TextAsset audioFileXML)
        {
            var data = new TextCueData();

            if (audioFileXML == null)
                return data;

            var doc = new XmlDocument();
            // With no resolver, external resources referenced by the XML are not fetched while
            // loading.
            doc.XmlResolver = null;
            doc.LoadXml(audioFileXML.text);

            // The //eventlist query searches the whole document and takes the first match. If
            // there is none, node is null and the next line throws.
            var node = doc.DocumentElement.SelectSingleNode(EVENTLIST_NODENAME_READ);

            // Both attributes must be integer text, or int.Parse throws. For example, rate 44100
            // with length 88200 gives LengthInSeconds 2.
            data.SampleRate = int.Parse(node.Attributes[SAMPLERATE_ATTRIBUTE].InnerText);
            data.Length = int.Parse(node.Attributes[LENGTH_ATTRIBUTE].InnerText);

            var nodeList = doc.DocumentElement.SelectNodes(CUE_NODENAME_READ);

            foreach (XmlNode nodeItem in nodeList)
            {
                var cue = new TextCue(data);
                // One value seeds both fields, so a cue at 22050 with rate 44100 has Timing and
                // SavedTiming 0.5 until Position is edited.
                var savedPos = int.Parse(nodeItem.Attributes[POSITION_ATTRIBUTE].InnerText);
                cue.Position = savedPos;
                cue.SavedPosition = savedPos;
                data.Cues.Add(cue);
            }

            return data;
        }
    }
}
