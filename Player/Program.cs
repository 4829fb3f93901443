// The start: does the engine's part for the app's first (Bootstrap) scene and no more. It builds
// the objects that scene holds, with the project's own classes, then runs the engine stand-in's
// frame loop until Application.Quit or for the number of frames given on the command line.
using System;
using PRIVARA.Common.UnityHelpers.AssetBundling;
using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnitySettings;
using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.iBook;
using UnityEngine;
using Sounds = PRIVARA.MiniGames.Audio.Code.Tools.SoundNames;

public static partial class Program
{
    private const int DEFAULT_FRAMES = 300;
    private const int UI_LAYER = 5;

    /// <summary>Sample rate of the silent placeholder clips.</summary>
    private const int CLIP_FREQUENCY = 8000;

    public static void Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : DEFAULT_FRAMES;

        var bootstrap = new GameObject("Bootstrap");
        bootstrap.AddComponent<PRIVARASettings>();
        bootstrap.AddComponent<PRIVARADebug>();
        bootstrap.AddComponent<HidePlayMakerLabels>();
        bootstrap.AddComponent<CheatKey>();
        bootstrap.AddComponent<DebugStats>();
        bootstrap.AddComponent<FeedbackController>();
        bootstrap.AddComponent<CustomUniRateGUI>();
        bootstrap.AddComponent<AssetManager>();
        bootstrap.AddComponent<ApplicationManager>();
        CreateAudioController();
        CreateBook(CreateUIRoot());

        Engine.RealTime = true;
        Engine.Run(frames);
        Engine.Shutdown();
    }

    /// <summary>
    /// The scene's AudioController: the audio object prefab it plays through (an inactive template)
    /// and the categories and items the app plays by name, each with a silent placeholder clip.
    /// </summary>
    public static AudioController CreateAudioController()
    {
        var prefab = new GameObject("AudioObject");
        prefab.SetActive(false);
        prefab.AddComponent<AudioObject>();
        prefab.AddComponent<PoolableObject>();

        var gameObject = new GameObject("AudioController");
        gameObject.SetActive(false);
        prefab.transform.parent = gameObject.transform;
        var audioController = gameObject.AddComponent<AudioController>();
        audioController.AudioObjectPrefab = prefab;
        audioController.AudioCategories = new[]
        {
            Category("VoiceOver", 5f, "textToSpeech"),
            Category(Sounds.Category.Music, 60f, Sounds.Music.IN_GAME_MUSIC, Sounds.MediaPlayer.MOVIEAUDIO),
            Category(Sounds.Category.Ambience, 30f),
            Category(Sounds.Category.SoundFX, 1f, Sounds.Archeology.NOHIT, Sounds.BugCatching.NETSWISH, Sounds.Character.REGULAR_FOOTSTEP,
                Sounds.Fishing.STRUGGLE, Sounds.Fishing.SUCCESS, Sounds.Fishing.FAIL, Sounds.Fishing.BOBBER_FAIL, Sounds.Fishing.FISHING_TIME_OUT,
                Sounds.MoonShard.MOONSHARD_IDLE, Sounds.MoonShard.MOONSHARD_RANGED_ARM, Sounds.MoonShard.MOONSHARD_RANGED_SHOOT,
                Sounds.PhraseChat.OPEN, Sounds.PhraseChat.CLOSE, Sounds.PhraseChat.SPEECH, Sounds.Robot.STOP, Sounds.Robot.START, Sounds.Robot.LOOP,
                Sounds.Spyling.SPYLING_IDLE),
            Category("MinkusSFX", 1f, "minkusGameClick", "minkusGameSucceed"),
            Category(Sounds.Category.UI, 0.5f, Sounds.UI.POSITIVE, Sounds.UI.NEGATIVE, Sounds.UI.INVALID, Sounds.UI.INVALID_3D),
        };
        gameObject.SetActive(true);
        return audioController;
    }

    /// <summary>Music loops and is kept across scene loads; other sounds play once from the pool.</summary>
    private static AudioCategory Category(string name, float clipLength, params string[] audioIDs)
    {
        bool music = name == Sounds.Category.Music;
        return new AudioCategory
        {
            Name = name,
            AudioItems = Array.ConvertAll(audioIDs, audioID => new AudioItem
            {
                Name = audioID,
                Loop = music,
                DestroyOnLoad = !music,
                subItems = new[] { new AudioSubItem { Clip = AudioClip.Create(audioID, (int)(clipLength * CLIP_FREQUENCY), 1, CLIP_FREQUENCY, false, false) } }
            })
        };
    }

    /// <summary>
    /// The scene's UI: a root holding the UI manager and the locale listener, and under it the
    /// orthographic camera that draws the UI layer and takes its touches.
    /// </summary>
    public static GameObject CreateUIRoot()
    {
        var uiRoot = new GameObject("UI Root") { layer = UI_LAYER };
        var cameraObject = new GameObject("Camera") { layer = UI_LAYER };
        cameraObject.transform.SetParent(uiRoot.transform, false);
        var uiCamera = cameraObject.AddComponent<UICamera>();
        uiCamera.eventReceiverMask = 1 << UI_LAYER;
        var camera = cameraObject.GetComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 1f;
        camera.nearClipPlane = -10f;
        camera.farClipPlane = 10f;
        camera.cullingMask = 1 << UI_LAYER;

        uiRoot.AddComponent<UIRoot>();
        uiRoot.AddComponent<UIManager>();
        uiRoot.AddComponent<UILocaleChanged>();
        // The scene's starting language: the default locale's.
        Localization.language = "en-us";
        return uiRoot;
    }
}
