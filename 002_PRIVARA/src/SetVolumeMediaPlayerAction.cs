/*
 * PlayMaker action that passes a volume to a MediaPlayerController and finishes at once. The
 * controller comes from the assigned object or, failing that, from the owner's children. Without a
 * controller it logs a warning and returns without calling Finish.
 */
using HutongGames.PlayMaker;
using PRIVARA.Common.UnityLogger;

/// <summary>
/// Sets the volume of the media player. FSM event
/// </summary>
[ActionCategory("Media Player")]
[Tooltip("Sets the volume of the media player.")]
public class SetVolumeMediaPlayerAction : FsmStateAction
{
  #region arguments
  [RequiredField]
  public FsmFloat volume;

  [ObjectType(typeof (MediaPlayerController))]
  public FsmObject mediaPlayerController;
  #endregion

  public override string ErrorCheck()
  {
    if (Owner != null && mediaPlayerController.Value == null && Owner.GetComponentInChildren(typeof (MediaPlayerController)) == null)
    {
      return "SetVolumeMediaPlayerAction requires a MediaPlayerController component.";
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
      PRIVARADebug.Log("SetVolumeMediaPlayerAction.OnEnter", LogLevel.Warning, "No media player controller component found.");
      return;
    }

    // The value is passed through unchanged; any clamping is left to the controller.
    player.SetAudioVolume(volume.Value);
    Finish();
  }

  public override void Reset()
  {
    // Defaults to a fixed volume of 1 instead of a variable reference.
    volume = new FsmFloat { Value = 1f, UseVariable = false };
  }
}
