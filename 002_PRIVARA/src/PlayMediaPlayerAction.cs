/*
 * PlayMaker action that starts playback on a MediaPlayerController with the configured loop flag
 * and volume. It finishes straight after the call; it does not wait for the movie, which
 * HandleEndMediaPlayerAction does. It uses the assigned controller or the first one among the
 * owner's children.
 */
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityLogger;

/// <summary>
/// Plays the file in the media player. FSM event
/// </summary>
[ActionCategory("Media Player")]
[Tooltip("Plays the file currently loaded in the media player.")]
public class PlayMediaPlayerAction : FsmStateAction
{
  #region arguments
  [RequiredField]
  public FsmBool loop;

  [RequiredField]
  public FsmFloat volume;

  [ObjectType(typeof(MediaPlayerController))]
  public FsmObject mediaPlayerController;
  #endregion

  public override string ErrorCheck()
  {
    if (Owner != null && mediaPlayerController.Value == null && Owner.GetComponentInChildren(typeof(MediaPlayerController)) == null)
    {
      return "PlayMediaPlayerAction requires a MediaPlayerController component.";
    }

    return null;
  }

  public override void OnEnter()
  {
    base.OnEnter();

    MediaPlayerController player = mediaPlayerController.Value as MediaPlayerController;

    if (player == null)
    {
      player = Owner.GetComponentInChildren(typeof (MediaPlayerController)) as MediaPlayerController;
    }

    if (player == null)
    {
      PRIVARADebug.Log("PlayMediaPlayerAction.OnEnter", LogLevel.Warning, "No media player controller component found.");
      return;
    }

    // Runs before Finish, so the state moves on once playback has been asked for.
    player.Play(loop.Value, volume.Value);
    Finish();
  }

  public override void Reset()
  {
    loop = null;
    // Reset gives a fixed volume of 1 rather than a variable reference, while loop is left unset.
    volume = new FsmFloat { Value = 1f, UseVariable = false };
  }
}
