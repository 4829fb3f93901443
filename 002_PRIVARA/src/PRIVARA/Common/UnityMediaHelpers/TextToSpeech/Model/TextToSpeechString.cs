namespace PRIVARA.Common.UnityMediaHelpers.TextToSpeech.Model
{
  /// <summary>
  /// A part spoken by the text to speech service; its clip is the audio downloaded for the text.
  /// </summary>
  public class TextToSpeechString : TextToSpeechAudioBase
  {
    public string textToSpeechString;
  }
}
