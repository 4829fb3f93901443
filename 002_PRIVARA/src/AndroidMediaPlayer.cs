using UnityEngine;

/// <summary>
/// Video player for Android
/// </summary>
public class AndroidMediaPlayer : MediaPlayer
{
  /// <summary>
  /// Reports disabled, so this player does not count toward the media player limit.
  /// </summary>
  public override bool IsEnabled
  {
    get
    {
      return false;
    }
  }
}
