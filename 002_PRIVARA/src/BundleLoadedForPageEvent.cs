/*
 * Event carrying a page name and the text cue and audio pairs that belong to it.
 */
using System.Collections.Generic;
using PRIVARA.Common.EventSystem.Events;
public class BundleLoadedForPageEvent : BaseEvent
{
		public string pageName;

		public List<TextCueAudioPair> textCueAudioPairs;
}
