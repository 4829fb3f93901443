using UnityEngine;

namespace PRIVARA.Common.UnityMediaHelpers.TextToSpeech.Model
{
  /// <summary>
  /// One part of a text to speech audio, played in turn with the others. Its clip is null until
  /// one is handed to it.
  /// </summary>
  public abstract class TextToSpeechAudioBase
  {
    private AudioClip _clip;

    public AudioClip Clip()
    {
      return _clip;
    }

    public void Clip(AudioClip clip)
    {
      _clip = clip;
    }
  }
}
