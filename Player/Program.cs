// The start: does the engine's part for the app's first (Bootstrap) scene and no more. It builds
// the objects that scene holds, with the project's own classes, then runs the engine stand-in's
// frame loop until Application.Quit or for the number of frames given on the command line.
using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnitySettings;
using PRIVARA.Common.UnityUISystem.Core;
using UnityEngine;

public static class Program
{
    private const int DEFAULT_FRAMES = 300;
    private const int UI_LAYER = 5;

    public static void Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : DEFAULT_FRAMES;

        var bootstrap = new GameObject("Bootstrap");
        bootstrap.AddComponent<PRIVARASettings>();
        bootstrap.AddComponent<PRIVARADebug>();
        CreateUIRoot();

        Engine.RealTime = true;
        Engine.Run(frames);
        Engine.Shutdown();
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
