/*
 * Turns one typed line into an action: the first word picks the command and the rest are its
 * arguments. Rewired button and axis changes are queued in pending for ApplyPending to run, while
 * key and mouse changes go straight to Input. Commands that take time step the game through
 * Frames. Lines starting with # are skipped, every other non-blank line is echoed to Game.output,
 * and malformed arguments are reported there.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>The typed commands: time, device input, mouse, show, quit.</summary>
public static class Commands
{
    /// <summary>Seconds a `press` lasts in all (one frame down, then released): a player's pace, longer than the menus' 0.15 s repeat delay.</summary>
    public static float pressLength = 0.2f;

    /// <summary>
    /// Run appends to this list, and ApplyPending runs its actions in the order they were added and
    /// then empties it.
    /// </summary>
    static readonly List<Action> pending = new List<Action>();

    /// <summary>Device changes are made at the start of the next frame, right after the devices' previous state is taken.</summary>
    public static void ApplyPending()
    {
        foreach (Action a in pending) a();
        pending.Clear();
    }

    public static void Run(string line)
    {
        // A null separator splits on any whitespace and empty entries are dropped, so "  press  j1
        // Jump" gives three words.
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        Game.output.WriteLine("> " + line.Trim());
        try
        {
            switch (w[0])
            {
                // Seconds become frames: with a frameLength of 0.02, wait 0.5 steps 25 frames.
                case "wait": Frames(Mathf.RoundToInt(Number(w[1]) / Host.frameLength)); break;
                case "frames": Frames(int.Parse(w[1])); break;
                case "press":
                    {
                        int d = Device(w[1]);
                        string e = w[2];
                        pending.Add(() => Rewired.ReInput.SetButton(d, e, true));
                        Frames(1);
                        pending.Add(() => Rewired.ReInput.SetButton(d, e, false));
                        // With pressLength 0.2 and frameLength 0.02 this steps 9 more frames, 10
                        // in all. Max keeps at least one frame after the release is queued.
                        Frames(Mathf.Max(1, Mathf.RoundToInt(pressLength / Host.frameLength) - 1));
                        break;
                    }
                case "hold": { int d = Device(w[1]); string e = w[2]; pending.Add(() => Rewired.ReInput.SetButton(d, e, true)); Frames(1); break; }
                case "release": { int d = Device(w[1]); string e = w[2]; pending.Add(() => Rewired.ReInput.SetButton(d, e, false)); Frames(1); break; }
                case "axis": { int d = Device(w[1]); string e = w[2]; float v = Number(w[3]); pending.Add(() => Rewired.ReInput.SetAxis(d, e, v)); Frames(1); break; }
                case "key":
                    {
                        var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                        // With no third word the key goes down, and any third word other than down
                        // sends it up.
                        bool down = w.Length < 3 || w[2] == "down";
                        Input.SetKey(key, down);
                        Frames(1);
                        break;
                    }
                case "mouse": Input.mousePositionValue = new Vector3(Number(w[1]), Number(w[2]), 0); Frames(1); break;
                case "show": View.Show(Game.output); break;
                case "quit": Application.Quit(); break;
                default: Game.output.WriteLine("unknown command: " + w[0]); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
        {
            // Only these parse and index errors are reported, for example press with no event
            // name. Other exceptions propagate.
            Game.output.WriteLine("bad command: " + line.Trim() + " (" + e.Message + ")");
        }
    }

    static void Frames(int n)
    {
        // Stops early once a quit has been requested.
        for (int i = 0; i < n && !Application.quitRequested; i++) Game.Step();
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>kb = keyboard+mouse of player 0 (-1), j1..jN = joystick index 0..N-1.</summary>
    static int Device(string s)
    {
        if (s == "kb") return -1;
        // j1 maps to 0. A j0, a non-number or an index past Game.joysticks falls through to the
        // throw.
        if (s.StartsWith("j") && int.TryParse(s.Substring(1), out int n) && n >= 1 && n <= Game.joysticks) return n - 1;
        throw new ArgumentException("device must be kb or j1..j" + Game.joysticks);
    }
}
