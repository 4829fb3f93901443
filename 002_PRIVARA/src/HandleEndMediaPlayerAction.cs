/*
 * Makes a PlayMaker state wait until the media player's movie stops. OnEnter resolves the
 * controller, subscribes to MovieStopped and does not finish; the callback calls Finish; OnExit
 * unsubscribes so a later stop cannot finish a state that has already been left. ErrorCheck
 * reports a missing controller in the editor.
 */
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityLogger;

/// <summary>
/// Video Player FSM action
/// </summary>
[ActionCategory("Media Player")]
[Tooltip("Performs an FSM transition when the video has finished playing.")]
public class HandleEndMediaPlayerAction : FsmStateAction
{
  #region arguments
  [ObjectType(typeof(MediaPlayerController))]
  public FsmObject mediaPlayerController;
  #endregion

  private MediaPlayerController _mediaPlayer;

  public override string ErrorCheck()
  {
    if (Owner != null && mediaPlayerController.Value == null && Owner.GetComponentInChildren(typeof(MediaPlayerController)) == null)
    {
      return "HandleEndMediaPlayerAction requires a MediaPlayerController component.";
    }

    return null;
  }

  public override void OnEnter()
  {
    base.OnEnter();

    // An explicitly assigned controller wins; otherwise the first MediaPlayerController found
    // among the owner's children is used.
    _mediaPlayer = mediaPlayerController.Value as MediaPlayerController;

    if (_mediaPlayer == null)
    {
      _mediaPlayer = Owner.GetComponentInChildren(typeof(MediaPlayerController)) as MediaPlayerController;
    }

    if (_mediaPlayer == null)
    {
      PRIVARADebug.Log("StopMediaPlayerAction.OnEnter", LogLevel.Warning, "No media player controller component found.");
      return;
    }

    _mediaPlayer.MovieStopped += OnMovieStopped;
  }

  public override void OnExit()
  {
    base.OnExit();

    if (_mediaPlayer != null)
    {
      // Null when OnEnter found no controller, so nothing was subscribed.
      _mediaPlayer.MovieStopped -= OnMovieStopped;
    }
  }

  #region movie stopped callback
  private void OnMovieStopped()
  {
    Finish();
  }
  #endregion
}
