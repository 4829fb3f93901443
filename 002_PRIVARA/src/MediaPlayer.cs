/*
 * Shared base for the media-player components. It counts the enabled players and records the
 * renderer's bounds in Awake as the largest screen area. On Load it validates the movie URL, stops
 * any playback and starts a coroutine that downloads an optional loading image. When that image
 * arrives and nothing is playing, it is scaled to keep its aspect ratio and placed on the
 * renderer's material. Play, Stop and SetAudioVolume are empty here and left for subclasses;
 * subclasses report the end of a movie through OnMovieStopped. OnDestroy undoes the count and
 * frees the loading texture and any material instance it caused.
 */
using System;
using System.Collections;
using System.Globalization;
using PRIVARA.Common.UnityHelpers;
using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnitySettings;
using UnityEngine;

/// <summary>
/// Base class for IOS/Android media players.
/// </summary>
public abstract class MediaPlayer : MonoBehaviour
{
    #region MediaPlayer Constants
    /// <summary>
    /// Going above this count only logs a warning in Awake; the extra player is still created.
    /// </summary>
    private const int MAX_MEDIAPLAYERS = 2;
    #endregion

    /// <summary>
    /// Shared by all subclasses: the enabled players that are not destroyed.
    /// </summary>
    private static int _currentMediaPlayers = 0;

    /// <summary>
    /// World-space size of the renderer captured in Awake, before ResizeScreen changes the scale;
    /// ResizeScreen uses it as the reference area for both ratios.
    /// </summary>
    protected float _maxScreenWidth;
    protected float _maxScreenHeight;

    /// <summary>
    /// When true, ResizeScreen leaves the scale alone and the image fills the whole bounds.
    /// </summary>
    protected bool _canStretch;

    protected string _loadingTextureUrl;
    protected Texture2D _loadingTexture;

    protected bool _isPlaying;
    /// <summary>
    /// Set only by the MediaPlayerTexture setter, so OnDestroy destroys the material only when this
    /// code changed it.
    /// </summary>
    protected bool _isMediaPlayerTextureSet;

    /// <summary>
    /// Raised through OnMovieStopped; stays null until someone subscribes.
    /// </summary>
    public Action MovieStopped;

    /// <summary>
    /// Only players returning true take part in the shared count; the Android and iOS players
    /// return false.
    /// </summary>
    public virtual bool IsEnabled
    {
        get { return true; }
    }

    public Texture MediaPlayerTexture
    {
        get
        {
            return renderer.material.mainTexture;
        }

        set
        {
            // Reading renderer.material gives this renderer its own material instance, which is
            // why OnDestroy destroys it when this flag is set.
            _isMediaPlayerTextureSet = true;
            renderer.material.mainTexture = value;
        }
    }

    #region MonoBehaviour methods
    private void OnDisable()
    {
        PRIVARADebug.Log("MediaPlayer.OnDisable", LogLevel.Info, "Media player was disabled.");
    }

    private void Awake()
    {
        // Must match the decrement in OnDestroy so the shared count stays balanced across every
        // subclass.
        if (IsEnabled)
        {
            _currentMediaPlayers++;
        }

        if (_currentMediaPlayers > MAX_MEDIAPLAYERS)
        {
            PRIVARADebug.Log("MediaPlayer.Awake", LogLevel.Warning, String.Format("There are more than {0} media players in the scene.", _currentMediaPlayers));
        }

        if (renderer == null)
        {
            throw new InvalidOperationException(String.Format("MediaPlayer was added to game object '{0}' which does not have a renderer.", gameObject.name));
        }

        // Taken before any resize, so later aspect calculations compare against the unscaled size.
        _maxScreenWidth = transform.renderer.bounds.size.x;
        _maxScreenHeight = transform.renderer.bounds.size.y;
    }

    protected virtual void OnDestroy()
    {
        if (IsEnabled)
        {
            _currentMediaPlayers--;
        }

        DestroyUnityObject(ref _loadingTexture);

        if (_isMediaPlayerTextureSet)
        {
            _isMediaPlayerTextureSet = false;
            Destroy(renderer.material);
        }
    }
    #endregion

    #region public methods
    public virtual void Load(string movieUrl, bool canStretch)
    {
        Load(null, movieUrl, canStretch);
    }

    public virtual void Load(string loadingImageUrl, string movieUrl, bool canStretch)
    {
        // The base uses the movie URL only for this check; a null or empty URL throws.
        if (String.IsNullOrEmpty(movieUrl))
        {
            throw new ArgumentNullException("movieUrl");
        }

        if (!String.IsNullOrEmpty(loadingImageUrl))
        {
            // A path relative to the streaming assets folder becomes an absolute URL before it is
            // downloaded.
            loadingImageUrl = UrlHelpers.GetStreamingAssetsPathAbsoluteUrl(loadingImageUrl);
        }

        if (_isPlaying)
        {
            Stop();
        }

        _canStretch = canStretch;
        // With no loading image, StartDownloadingLoadingTexture only clears the stored URL and
        // leaves any texture already shown.
        StartDownloadingLoadingTexture(loadingImageUrl);
    }

    public virtual void Play(bool loop, float volume)
    {

    }

    public virtual void Stop()
    {

    }

    public virtual void SetAudioVolume(float volume)
    {

    }
    #endregion

    #region protected methods
    /// <summary>
    /// The field is passed by ref so the caller's reference is cleared too; a second call finds
    /// null and does nothing.
    /// </summary>
    protected void DestroyUnityObject<T>(ref T obj) where T : UnityEngine.Object
    {
        if (obj != null)
        {
            Destroy(obj);
            obj = null;
        }
    }

    protected void DestroyWWWObject(ref WWW www)
    {
        if (www != null)
        {
            www.Dispose();
            www = null;
        }
    }

    protected void ResizeScreen(Texture texture)
    {
        if (_canStretch)
        {
            return;
        }

        // Calculate scale based on bounds, so we avoid image distortion.
        float screenRatio = _maxScreenWidth / _maxScreenHeight;
        // Example: bounds 16 by 9 give a screenRatio of about 1.78; a 4:3 texture gives a
        // mediaRatio of about 1.33.
        float mediaRatio = texture.width / (float)texture.height;

        if (_maxScreenWidth < _maxScreenHeight)
        {
            // Portrait bounds, for example 9 by 16 (ratio 0.5625) with a 16:9 texture: the y scale
            // becomes about 0.32. The object is then shifted up by the renderer's half height
            // times that scale.
            transform.localScale = new Vector3(1, screenRatio / mediaRatio, 1);
            transform.localPosition += Vector3.up * renderer.bounds.extents.y * transform.localScale.y;
        }
        else
        {
            // Landscape or square bounds: with the 16:9 bounds and 4:3 texture above, the x scale
            // becomes 0.75, narrowing the image instead of stretching it.
            transform.localScale = new Vector3(mediaRatio / screenRatio, 1, 1);
        }
    }
    #endregion

    #region movie stopped event
    protected void OnMovieStopped()
    {
        if (MovieStopped != null)
        {
            MovieStopped();
        }
    }
    #endregion

    #region private methods
    private void StartDownloadingLoadingTexture(string url)
    {
        if (String.IsNullOrEmpty(url))
        {
            _loadingTextureUrl = String.Empty;
            return;
        }

        // The comparison ignores case; when the URL only differs by case, or not at all, no new
        // download is started.
        if (String.Compare(_loadingTextureUrl, url, true, CultureInfo.InvariantCulture) != 0)
        {
            _loadingTextureUrl = url;

            // Stopping by name ends a still-running download, so only the newest URL is fetched;
            // stopping by name works only because the coroutine is started by name as well.
            StopCoroutine("DownloadLoadingTexture");
            StartCoroutine("DownloadLoadingTexture");
        }
    }

    private IEnumerator DownloadLoadingTexture()
    {
        using (WWW www = new WWW(_loadingTextureUrl))
        {
            yield return www;

            if (!String.IsNullOrEmpty(www.error))
            {
                PRIVARADebug.Log("MediaPlayer.SetLoadingTexture", LogLevel.Warning, "Error while downloading loading texture '{0}': {1}", _loadingTextureUrl, www.error);
                yield break;
            }

            // The stored URL changed while this request was waiting, so this result is dropped in
            // favour of the newer download.
            if (String.Compare(_loadingTextureUrl, www.url, true, CultureInfo.InvariantCulture) != 0)
            {
                yield break;
            }

            _loadingTexture = www.texture;
        }

        SetLoadingTexture();
    }

    private void SetLoadingTexture()
    {
        // A loading image that arrives after playback has begun is kept but not shown.
        if (_loadingTexture != null && _isPlaying == false)
        {
            ResizeScreen(_loadingTexture);
            MediaPlayerTexture = _loadingTexture;
        }
    }
    #endregion
}
