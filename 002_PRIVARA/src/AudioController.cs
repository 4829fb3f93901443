using System;
using System.Linq;

using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnityMediaHelpers.Audio.AudioControllerHelpers;

using UnityEngine;

/// <summary>
/// The one place the app plays audio through: it holds the categories and their items, plays, stops
/// and finds audio objects by audio ID, and hands music and playlists to the MusicController.
/// </summary>
public class AudioController : MonoBehaviour
{
    /// <summary>
    /// The single instance.
    /// </summary>
    private static AudioController _instance;

    /// <summary>
    /// The categories with their audio items.
    /// </summary>
    public AudioCategory[] AudioCategories = new AudioCategory[0];

    /// <summary>
    /// Music crossfade and playlist settings; the playlist names its audio items by ID.
    /// </summary>
    public MusicSettings musicSettings = new MusicSettings();

    /// <summary>
    /// Master volume, pooling, persistence, the default audio object prefab and the item dictionary.
    /// </summary>
    [SerializeField]
    private AudioControllerProperties _properties = new AudioControllerProperties();

    /// <summary>
    /// Whether the item dictionary matches the categories.
    /// </summary>
    private bool _categoriesValidated;

    /// <summary>
    /// Gets the instance, creating one when there is none.
    /// </summary>
    public static AudioController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("AudioController").AddComponent<AudioController>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Time since launch, in seconds, stamped on an item when it plays.
    /// </summary>
    public static double systemTime
    {
        get { return Time.realtimeSinceStartup; }
    }

    /// <summary>
    /// Gets or sets the master volume; a change reaches the audio objects at once.
    /// </summary>
    public float Volume
    {
        get
        {
            return _properties.Volume;
        }

        set
        {
            _properties.Volume = value;
            AudioControllerHelper.ApplyVolumeChange(FindObjectsOfType<AudioObject>());
        }
    }

    /// <summary>
    /// Gets or sets the prefab played when neither the item nor its category names one.
    /// </summary>
    public GameObject AudioObjectPrefab
    {
        get { return _properties.audioObjectPrefab; }
        set { _properties.audioObjectPrefab = value; }
    }

    public bool UsePooledAudioObjects
    {
        get { return _properties.usePooledAudioObjects; }
    }

    /// <summary>
    /// Returns the instance without creating one.
    /// </summary>
    public static AudioController GetInstance()
    {
        return _instance;
    }

    public static AudioObject Play(string audioID)
    {
        return Play(audioID, 1f, 0f);
    }

    public static AudioObject Play(string audioID, float volume)
    {
        return Play(audioID, volume, 0f);
    }

    public static AudioObject Play(string audioID, float volume, float delay)
    {
        return Play(audioID, volume, Vector3.zero, null, delay);
    }

    /// <summary>
    /// Plays the audio at the parent's place and as its child, so that it follows the parent.
    /// </summary>
    public static AudioObject Play(string audioID, Transform parentObj)
    {
        return Play(audioID, 1f, parentObj.position, parentObj, 0f);
    }

    public static AudioObject Play(string audioID, Vector3 worldPosition)
    {
        return Play(audioID, 1f, worldPosition, null, 0f);
    }

    /// <summary>
    /// Stops every playing object of the audio ID at once.
    /// </summary>
    public static void Stop(string audioID)
    {
        Stop(audioID, 0f);
    }

    public static void Stop(string audioID, float fadeOutTime)
    {
        foreach (AudioObject audioObject in GetPlayingAudioObjects(audioID))
        {
            audioObject.Stop(fadeOutTime);
        }
    }

    public static bool IsPlaying(string audioID)
    {
        return GetPlayingAudioObjects(audioID).Length > 0;
    }

    public static AudioObject[] GetPlayingAudioObjects()
    {
        return FindObjectsOfType<AudioObject>().Where(audioObject => audioObject.IsPlaying()).ToArray();
    }

    public static AudioObject[] GetPlayingAudioObjects(string audioID)
    {
        return GetPlayingAudioObjects().Where(audioObject => audioObject.audioID == audioID).ToArray();
    }

    public static AudioObject[] GetPlayingAudioObjectsInCategory(string categoryName)
    {
        return GetPlayingAudioObjects().Where(audioObject => audioObject.category != null && audioObject.category.Name == categoryName).ToArray();
    }

    /// <summary>
    /// Creates the audio object of one chosen subitem without playing it; null when the ID is unknown.
    /// </summary>
    public static AudioObject CreateAudioObject(string audioID)
    {
        return CreateAudioObject(audioID, 1f, Vector3.zero, null, 0f, 0f);
    }

    public static AudioObject CreateAudioObject(string audioID, float volume, Vector3 worldPosition, Transform parentObj, float delay, float startTime)
    {
        AudioItem audioItem = GetAudioItem(audioID);
        if (audioItem == null)
        {
            return null;
        }

        return AudioObjectCreation.CreateAudioObjectFromAudioItem(audioItem, volume, worldPosition, parentObj, delay, startTime, Instance.AudioObjectPrefab, Instance.UsePooledAudioObjects);
    }

    public static AudioCategory GetCategory(string name)
    {
        return AudioControllerHelper.GetCategory(name, Instance.AudioCategories);
    }

    public static float GetCategoryVolume(string name)
    {
        return GetCategory(name).Volume;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        GetCategory(name).Volume = volume;
    }

    /// <summary>
    /// Returns the item with the audio ID, or null.
    /// </summary>
    public static AudioItem GetAudioItem(string audioID)
    {
        AudioController controller = Instance;
        AudioControllerHelper.ValidateCategories(ref controller._categoriesValidated, ref controller._properties.audioItems, controller.AudioCategories);

        AudioItem audioItem;
        controller._properties.audioItems.TryGetValue(audioID, out audioItem);
        return audioItem;
    }

    /// <summary>
    /// Rebuilds the item dictionary from the categories.
    /// </summary>
    public static void InitializeAudioItems()
    {
        AudioController controller = Instance;
        AudioControllerHelper.InvalidateCategories(ref controller._categoriesValidated);
        AudioControllerHelper.ValidateCategories(ref controller._categoriesValidated, ref controller._properties.audioItems, controller.AudioCategories);
    }

    public static void AddToCategory(AudioCategory category, AudioItem audioItem)
    {
        category.AudioItems = category.AudioItems.Concat(new[] { audioItem }).ToArray();
        AudioControllerHelper.InvalidateCategories(ref Instance._categoriesValidated);
    }

    /// <summary>
    /// Adds an item of one subitem that plays the clip.
    /// </summary>
    public static AudioItem AddToCategory(AudioCategory category, AudioClip audioClip, string audioID)
    {
        AudioItem audioItem = new AudioItem { Name = audioID, subItems = new[] { new AudioSubItem { Clip = audioClip } } };
        AddToCategory(category, audioItem);
        return audioItem;
    }

    public static void RemoveAudioItem(string audioID)
    {
        AudioItem audioItem = GetAudioItem(audioID);
        if (audioItem != null)
        {
            audioItem.category.AudioItems = audioItem.category.AudioItems.Where(item => item != audioItem).ToArray();
            AudioControllerHelper.InvalidateCategories(ref Instance._categoriesValidated);
        }
    }

    public static MusicObject PlayMusic(string audioID)
    {
        return PlayMusic(audioID, MusicChangeMode.Immediate);
    }

    /// <summary>
    /// Changes to the music when the mode says; without music playing it starts at once.
    /// </summary>
    public static MusicObject PlayMusic(string audioID, MusicChangeMode musicChangeMode)
    {
        AudioItem audioItem = GetMusicItem(audioID);
        return audioItem == null ? null : MusicController.Instance.PlayMusic(audioItem, Vector3.zero, null, 1f, Instance._properties, Instance.musicSettings, musicChangeMode);
    }

    /// <summary>
    /// Changes to the music after the delay, starting at the start time in its clip.
    /// </summary>
    public static MusicObject PlayMusic(string audioID, float delay, float startTime)
    {
        AudioItem audioItem = GetMusicItem(audioID);
        return audioItem == null ? null : MusicController.Instance.PlayMusic(audioItem, Vector3.zero, null, 1f, delay, startTime, Instance._properties, Instance.musicSettings);
    }

    /// <summary>
    /// Returns the audio object of the current music, or null.
    /// </summary>
    public static AudioObject GetCurrentMusic()
    {
        MusicObject currentMusic = MusicController.Instance.CurrentMusic;
        return currentMusic != null ? currentMusic.audioObject : null;
    }

    public static bool StopMusic(float fadeOutTime)
    {
        return MusicController.Instance.StopMusic(fadeOutTime);
    }

    /// <summary>
    /// Plays the playlist from its start; each track that plays to its end is followed by the next.
    /// </summary>
    public static MusicObject PlayMusicPlaylist()
    {
        return MusicController.Instance.PlayMusicPlaylist(Vector3.zero, null, Instance._properties, Instance.Playlist());
    }

    public static MusicObject PlayNextMusicOnPlaylist()
    {
        return MusicController.Instance.PlayNextMusicOnPlaylist(0f, Vector3.zero, null, Instance._properties, Instance.Playlist());
    }

    public static MusicObject PlayPreviousMusicOnPlaylist()
    {
        return MusicController.Instance.PlayPreviousMusicOnPlaylist(0f, Vector3.zero, null, Instance._properties, Instance.Playlist());
    }

    /// <summary>
    /// Called by an audio object of the playlist when its track has played to the end.
    /// </summary>
    internal static void NotifyPlaylistTrackCompleteleyPlayed(AudioObject audioObject)
    {
        MusicController.Instance.NotifyPlaylistTrackCompleteleyPlayed(audioObject.GetComponent<MusicObject>(), Instance._properties, Instance.Playlist());
    }

    private static AudioObject Play(string audioID, float volume, Vector3 worldPosition, Transform parentObj, float delay)
    {
        AudioItem audioItem = GetAudioItem(audioID);
        if (audioItem == null)
        {
            PRIVARADebug.Log("AudioController.Play", LogLevel.Warning, "Audio item '{0}' does not exist.", audioID);
            return null;
        }

        return PlayFunctions.PlayAudioItem(audioItem, volume, worldPosition, parentObj, delay, 0f, false, Instance.AudioObjectPrefab, Instance.UsePooledAudioObjects);
    }

    private static AudioItem GetMusicItem(string audioID)
    {
        AudioItem audioItem = GetAudioItem(audioID);
        if (audioItem == null)
        {
            PRIVARADebug.Log("AudioController.PlayMusic", LogLevel.Warning, "Audio item '{0}' does not exist.", audioID);
        }

        return audioItem;
    }

    /// <summary>
    /// The music settings with the playlist's audio items looked up by their IDs.
    /// </summary>
    private MusicSettings Playlist()
    {
        musicSettings.MusicPlaylistAudioItems = Array.ConvertAll(musicSettings.MusicPlaylist ?? new string[0], GetAudioItem);
        return musicSettings;
    }

    private void Awake()
    {
        _instance = this;
        if (_properties.isPersistent)
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
