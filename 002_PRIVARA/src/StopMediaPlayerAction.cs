/*
 * PlayMaker action that tells a MediaPlayerController to stop and finishes at once. The controller
 * comes from the assigned object or, failing that, from the owner's children. When none is found
 * it logs a warning and returns without finishing the state.
 */
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityLogger;

/// <summary>
/// Stops the file in the media player. FSM event
/// </summary>
[ActionCategory("Media Player")]
[Tooltip("Stops the file currently playing in the media player.")]
public class StopMediaPlayerAction : FsmStateAction
{
  #region arguments
  [ObjectType(typeof (MediaPlayerController))]
  public FsmObject mediaPlayerController;
  #endregion

  public override string ErrorCheck()
  {
    if (Owner != null && mediaPlayerController.Value == null && Owner.GetComponentInChildren(typeof (MediaPlayerController)) == null)
    {
      return "StopMediaPlayerAction requires a MediaPlayerController component.";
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
      PRIVARADebug.Log("StopMediaPlayerAction.OnEnter", LogLevel.Warning, "No media player controller component found.");
      return;
    }

    // Finish follows immediately; the action does not wait for the stop to complete.
    player.Stop();
    Finish();
  }
}
