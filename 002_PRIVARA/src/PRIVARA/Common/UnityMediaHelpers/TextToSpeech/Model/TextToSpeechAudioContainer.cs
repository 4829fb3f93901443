using System.Collections.Generic;

namespace PRIVARA.Common.UnityMediaHelpers.TextToSpeech.Model
{
  /// <summary>
  /// The parts of one text to speech audio, in playback order.
  /// </summary>
  public class TextToSpeechAudioContainer
  {
    public List<TextToSpeechAudioBase> textToSpeechAudioParts = new List<TextToSpeechAudioBase>();

    /// <summary>
    /// True once every spoken part holds its downloaded clip; prerecorded parts need no download.
    /// </summary>
    public bool IsFinishedDownloading()
    {
      return textToSpeechAudioParts.TrueForAll(part => !(part is TextToSpeechString) || part.Clip() != null);
    }
  }
}
