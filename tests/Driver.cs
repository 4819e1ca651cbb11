using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the example program in-process and types its commands, as a player at the console does.</summary>
public sealed class Session
{
    public readonly string DataPath;
    readonly StringWriter output = new StringWriter();

    public Session(int joysticks = 4, string dataPath = null)
    {
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Game.Start(DataPath, joysticks, 1, "Tester", output);
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string c in commands) Game.Do(c);
        var text = output.GetStringBuilder();
        return text.ToString(start, text.Length - start);
    }

    /// <summary>The boot sequence with one press for the dev message, ending in the main menu.</summary>
    public Session ToMenu()
    {
        string text = Do("wait 6", "press kb UI_Select", "wait 9");
        Assert.Contains("[scene 1]", text);
        return this;
    }

    /// <summary>The player object with this player number.</summary>
    public static Player PlayerNo(int n) { return UnityEngine.Object.FindObjectsOfType<Player>().First(p => p.playerNumber == n); }
}
