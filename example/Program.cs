using System;
using System.IO;
using UnityEngine;

/// <summary>The host program: settings, boot into build index 0, the frame loop and the command reader (tests call Start and Do).</summary>
public static class Game
{
    /// <summary>Where everything the program prints goes (a test may swap it before Start).</summary>
    public static TextWriter output = Console.Out;
    /// <summary>Game seconds run after the end of input before the program gives up waiting for Application.Quit.</summary>
    public static float safetyLimit = 30f;
    public static int joysticks = 4;
    /// <summary>Number of Rewired game players (one lobby panel each).</summary>
    public const int players = 8;

    static int lastLoad = -1;

    public static int Main(string[] args)
    {
        string data = Setting(args, "--data", "GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-data"));
        int sticks = int.Parse(Setting(args, "--joysticks", "GAME_JOYSTICKS", "4"));
        int seed = int.Parse(Setting(args, "--seed", "GAME_SEED", "1"));
        string steamUser = Setting(args, "--steam-user", "GAME_STEAM_USER", null);
        Start(data, sticks, seed, steamUser);
        string line;
        while (!Application.quitRequested && (line = Console.In.ReadLine()) != null) Do(line);
        if (!Application.quitRequested) RunToEnd();
        output.WriteLine(Application.quitRequested ? "[quit]" : "[end: " + safetyLimit + " s without input]");
        return 0;
    }

    static string Setting(string[] args, string flag, string variable, string fallback)
    {
        int i = Array.IndexOf(args, flag);
        if (i >= 0 && i + 1 < args.Length) return args[i + 1];
        string v = Environment.GetEnvironmentVariable(variable);
        return string.IsNullOrEmpty(v) ? fallback : v;
    }

    /// <summary>Applies the settings, sets up the devices, registers the scenes and loads build index 0.</summary>
    public static void Start(string dataPath, int joystickCount = 4, int seed = 1, string steamUser = null, TextWriter writer = null)
    {
        if (writer != null) output = writer;
        Directory.CreateDirectory(dataPath);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        if (steamUser != null) Environment.SetEnvironmentVariable("GAME_STEAM_USER", steamUser);
        joysticks = joystickCount;

        Host.Reset();
        Application.quitRequested = false;
        UnityEngine.Random.InitState(seed);
        Screen.SetResolution(1920, 1080, true);
        QualitySettings.vSyncCount = 0;
        Rewired.ReInput.Setup(players, joystickCount);
        Host.frameStart = FrameStart;
        Scenes.RegisterAll();
        lastLoad = -1;
        Host.LoadScene(0);
        ReportLoad();
    }

    static void FrameStart()
    {
        Rewired.ReInput.Tick();
        Input.Tick();
        Commands.ApplyPending();
    }

    /// <summary>Runs one typed command.</summary>
    public static void Do(string command) { Commands.Run(command); }

    /// <summary>One frame, then a line if a scene was loaded in it.</summary>
    public static void Step()
    {
        Host.Step();
        ReportLoad();
    }

    /// <summary>Runs frames until Application.Quit or the safety limit.</summary>
    public static void RunToEnd()
    {
        for (float t = 0; t < safetyLimit && !Application.quitRequested; t += Host.frameLength) Step();
    }

    static void ReportLoad()
    {
        if (Host.loadCount == lastLoad) return;
        lastLoad = Host.loadCount;
        output.WriteLine("[scene " + Host.currentScene + "]");
    }
}
