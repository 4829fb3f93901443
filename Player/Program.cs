// The start: does the engine's part for the app's first (Bootstrap) scene and no more. It builds
// the objects that scene holds, with the project's own classes, then runs the engine stand-in's
// frame loop until Application.Quit or for the number of frames given on the command line.
using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnitySettings;
using UnityEngine;

public static class Program
{
    private const int DEFAULT_FRAMES = 300;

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

        Engine.RealTime = true;
        Engine.Run(frames);
        Engine.Shutdown();
    }
}
