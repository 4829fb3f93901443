using UnityEngine;

using PRIVARA.Common.UnityLogger;

/// <summary>
/// Mobile media player for IOS
/// </summary>
public class IOSMediaPlayer : MediaPlayer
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
