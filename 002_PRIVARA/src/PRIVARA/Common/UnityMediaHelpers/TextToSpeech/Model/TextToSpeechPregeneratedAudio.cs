namespace PRIVARA.Common.UnityMediaHelpers.TextToSpeech.Model
{
  /// <summary>
  /// A part played from a prerecorded audio item of the AudioController, by its name; nothing is
  /// downloaded for it.
  /// </summary>
  public class TextToSpeechPregeneratedAudio : TextToSpeechAudioBase
  {
    public string clipName;
  }
}
