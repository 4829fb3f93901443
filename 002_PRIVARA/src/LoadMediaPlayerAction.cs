using HutongGames.PlayMaker;
using PRIVARA.Common.UnityLogger;

/// <summary>
/// Media player - Loads video FSM action
/// </summary>
[ActionCategory("Media Player")]
[Tooltip("Loads a file in the media player.")]
public class LoadMediaPlayerAction : FsmStateAction
{
  #region arguments
  public FsmString loadingImageUrl;
  [RequiredField]
  public FsmString pcMovieUrl;
  [RequiredField]
  public FsmString iOSMovieUrl;
  [RequiredField]
  public FsmString androidMovieUrl;
  [RequiredField]
  public FsmBool canStretchMovie;

  [ObjectType(typeof(MediaPlayerController))]
  public FsmObject mediaPlayerController;
  #endregion

  /// <summary>
  /// Returns the movie URL for the current platform.
  /// </summary>
  private string MovieURL
  {
    get
    {
#if UNITY_IOS || UNITY_IPHONE
      return iOSMovieUrl.Value;
#elif UNITY_ANDROID
      return androidMovieUrl.Value;
#else
      return pcMovieUrl.Value;
#endif
    }
  }

  public override string ErrorCheck()
  {
    if (Owner != null && mediaPlayerController.Value == null && Owner.GetComponentInChildren(typeof(MediaPlayerController)) == null)
    {
      return "LoadMediaPlayerAction requires a MediaPlayerController component.";
    }

    return null;
  }

  public override void OnEnter()
  {
    base.OnEnter();
    PRIVARADebug.Log("LoadMediaPlayerAction.OnEnter", LogLevel.Info, string.Format("Loading video from {0} ", MovieURL));

    MediaPlayerController player = mediaPlayerController.Value as MediaPlayerController;

    if (player == null)
    {
      player = Owner.GetComponentInChildren(typeof (MediaPlayerController)) as MediaPlayerController;
    }

    if (player == null)
    {
      PRIVARADebug.Log("LoadMediaPlayerAction.OnEnter", LogLevel.Warning, "No media player controller component found.");
      return;
    }

    // Checked here because Load throws ArgumentNullException on an empty movie URL.
    if (string.IsNullOrEmpty(MovieURL))
    {
      PRIVARADebug.Log("LoadMediaPlayerAction.OnEnter", LogLevel.Warning, "The movie URL is required.");
      return;
    }

    // Finishes at once after starting the load; it does not wait for the load to complete.
    player.Load(loadingImageUrl.Value, MovieURL, canStretchMovie.Value);
    Finish();
  }

  public override void Reset()
  {
    loadingImageUrl = null;
    pcMovieUrl = null;
    iOSMovieUrl = null;
    androidMovieUrl = null;
    canStretchMovie = null;
  }
}
