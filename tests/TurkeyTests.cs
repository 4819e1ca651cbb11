using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Jobs 11 and 12: Turkey Hunt from the lobby to its final scores, and the endless single game.</summary>
public class TurkeyTests
{
    /// <summary>Main menu → Multiplayer → Turkey Hunt; joysticks 1-3 join and ready up (head, three letters); a press past the loading screen.</summary>
    static void StartHunt(Session s)
    {
        s.Do("press kb UI_Down", "press kb UI_Select", "press kb UI_Down", "press kb UI_Down", "press kb UI_Down", "press kb UI_Select", "wait 0.5",
             "press j2 UI_Select", "press j3 UI_Select");
        for (int pad = 1; pad <= 3; pad++) s.Do("press j" + pad + " UI_Select", "press j" + pad + " UI_Select", "press j" + pad + " UI_Select", "press j" + pad + " UI_Select");
        s.Do("wait 2", "press j1 UI_Select");
        Assert.False(Object.FindObjectOfType<TurkeyHuntGameManager>().isEndless);
    }

    /// <summary>Main menu → Single player → Turkey, and a press past the loading screen.</summary>
    static void StartSingle(Session s)
    {
        s.Do("press kb UI_Select", "press kb UI_Down", "press kb UI_Select", "wait 2", "press j1 UI_Select");
        Assert.True(Object.FindObjectOfType<TurkeyHuntGameManager>().isEndless);
    }

    /// <summary>Runs frames until the condition holds (at most the given game seconds).</summary>
    static void WaitFor(Session s, Func<bool> done, float seconds = 30)
    {
        for (float t = 0; t < seconds && !done(); t += Host.frameLength) Game.Step();
        Assert.True(done(), "timed out");
    }

    static Turkey[] Flying() { return Object.FindObjectsOfType<Turkey>().Where(b => b.currentState == Turkey.State.Flying).ToArray(); }

    static bool NoBirds() { return Object.FindObjectsOfType<Turkey>().Length == 0; }

    static Vector3 Gun(int pad) { return Session.PlayerNo(pad - 1).GetComponent<PlayerSpriteRotator>().gun.transform.position; }

    /// <summary>Tilts joystick pad's right stick toward a point and pulls the trigger.</summary>
    static void Fire(Session s, int pad, Vector3 at)
    {
        Vector3 d = (at - Gun(pad)).normalized;
        s.Do("axis j" + pad + " R_Horizontal " + d.x.ToString("0.0000", CultureInfo.InvariantCulture),
             "axis j" + pad + " R_Vertical " + d.y.ToString("0.0000", CultureInfo.InvariantCulture), "press j" + pad + " Primary");
    }

    /// <summary>Watches the flying bird nearest the pad's gun for a frame and fires ahead of it, as a player leads a moving target; false if none flies.</summary>
    static bool ShootBird(Session s, int pad)
    {
        Turkey bird = Flying().OrderBy(b => (b.transform.position - Gun(pad)).sqrMagnitude).FirstOrDefault();
        if (bird == null) return false;
        Vector3 a = bird.transform.position;
        s.Do("frames 1");
        if (bird == null || bird.currentState != Turkey.State.Flying) return false;
        Vector3 v = (bird.transform.position - a) / Host.frameLength, at = bird.transform.position;
        // Two frames to tilt the stick and one to fire, then the flight from the muzzle at the pistol's 15 units a second.
        for (int i = 0; i < 6; i++) at = bird.transform.position + v * (3 * Host.frameLength + ((at - Gun(pad)).magnitude - 0.75f) / 15f);
        Fire(s, pad, at);
        return true;
    }

    /// <summary>Once the round's birds are up, each pad in turn shoots until it has hit one or its three shots are gone.</summary>
    static void HuntRound(Session s, Func<int, int> score, params int[] pads)
    {
        WaitFor(s, () => Flying().Length == 2);
        s.Do("wait 1.5");
        foreach (int pad in pads)
        {
            int before = score(pad);
            for (int shot = 0; shot < 3 && score(pad) == before && ShootBird(s, pad); shot++) s.Do("wait 1");
        }
        WaitFor(s, NoBirds);
    }

    static int Count(string text, string pattern) { return Regex.Matches(text, pattern).Count; }

    static int MonkeyGibs() { return Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name.StartsWith("MonkeyGibs")); }

    [Fact]
    public void HuntFromLobbyToFinalScoresWithMissedRoundMonkeyAndRematch()
    {
        var s = new Session().ToMenu();
        StartHunt(s);
        var gm = Object.FindObjectOfType<PersistentGameManager>();
        var level = Object.FindObjectOfType<LevelManager>();
        var monkey = Object.FindObjectOfType<TreeMonkey>();
        var score = Object.FindObjectOfType<ScoreScreenManager>();
        WaitFor(s, () => level.startText.text == "Hunt!");
        Assert.Contains("StartText: Hunt!", s.Do("show"));

        // Round 1: two birds fly in, the guns hold three shots; nobody fires, so it is missed and the monkey laughs.
        WaitFor(s, () => Flying().Length == 2);
        string round1 = s.Do("frames 1", "show");
        Assert.Equal(2, Count(round1, "bird at .* Flying"));
        Assert.Equal(9, Count(round1, @"TurkeyBullet\d \[bulletOn\]"));
        WaitFor(s, () => monkey.GetComponent<CircleCollider2D>().enabled);
        string missed = s.Do("show");
        Assert.Contains("StartText: Missed!", missed);
        Assert.Matches(@"TreeMonkey \[monkeyLaugh_\d\]", missed);
        Assert.Contains("sting playing", missed);
        // Player 1 shoots the laughing monkey: blood on the tree, one set of gibs; a second shot at the dead monkey kills nothing more.
        Vector3 head = monkey.transform.position + (Vector3)monkey.GetComponent<CircleCollider2D>().offset;
        Fire(s, 1, head);
        Assert.Contains("TreeMonkey [treeBlood]", s.Do("wait 0.5", "show"));
        Fire(s, 1, head);
        s.Do("wait 0.5");
        Assert.Equal(1, MonkeyGibs());
        Assert.True(Steamworks.SteamUserStats.GetAchievement("ACH_HEHADITCOMING", out bool monkeyAward) && monkeyAward);

        // Rounds 2-10: players 1 and 2 shoot, player 3 never does; each kill lights the round's marker.
        WaitFor(s, NoBirds);
        for (int round = 2; round <= 10; round++)
        {
            HuntRound(s, pad => gm.players[pad - 1].kills, 1, 2);
            if (round == 2) Assert.Contains("TurkeyRound2A [turkeyRound_On]", s.Do("show"));
        }
        WaitFor(s, () => score.rematchHolder.activeSelf);
        string final = s.Do("show");
        int bob = gm.players[0].kills, amy = gm.players[1].kills;
        Assert.True(bob > amy && amy > 0 && gm.players[2].kills == 0, final);
        Assert.Equal(bob, Count(final, @"turkey1\.image\d+ \[drumstickOn\]"));
        Assert.Equal(amy, Count(final, @"turkey2\.image\d+ \[drumstickOn\]"));
        Assert.Equal(0, Count(final, @"turkey3\.image\d+ \[drumstickOn\]"));
        Assert.Contains("turkeyTitle: BOB Wins the game!", final);
        Assert.Contains("rematchNo: No   <selected>", final);

        // No rematch: back to the menu; a new hunt from the lobby starts with no kills from the last one.
        s.Do("press kb UI_Select", "wait 1");
        Assert.Equal(1, Host.currentScene);
        StartHunt(s);
        Assert.Contains("scores: BOB 0 wins 0 kills; AMY 0 wins 0 kills; JOE 0 wins 0 kills;", s.Do("show"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void FinalScoresNameTheWinnerUnlessTheTopScoreIsShared()
    {
        var s = new Session().ToMenu();
        var gm = Object.FindObjectOfType<PersistentGameManager>();
        var score = Object.FindObjectOfType<ScoreScreenManager>();
        // The last round of a hunt with kills 6/3/3: a tie below the top is no draw.
        StartHunt(s);
        // Before it: a pickup gun spends one shot a trigger pull, and with friendly fire off a stomp still kills a bird.
        WaitFor(s, () => Flying().Length == 2);
        Player bob = Session.PlayerNo(0);
        var gun = bob.GetComponent<GunController>();
        gun.currentGun = 1; gun.currentAmmo = 5;
        s.Do("press j1 Primary");
        Assert.Equal(4, gun.currentAmmo);
        gm.friendlyFireAllowed = false;
        Turkey bird = Flying()[0];
        bob.transform.position = bird.transform.position + new Vector3(0, 0.98f, 0);
        bob.velocity = new Vector3(0, -1, 0);
        s.Do("frames 1");
        Assert.True(bird.isDead);
        Assert.Empty(Host.errors);
        gm.currentRound = 9;
        gm.players[0].kills = 6; gm.players[1].kills = 3; gm.players[2].kills = 3;
        WaitFor(s, () => score.rematchHolder.activeSelf, 20);
        Assert.Contains("turkeyTitle: BOB Wins the game!", s.Do("show"));

        // Rematch (Yes) loads a new hunt straight away; a last round with kills 3/6/6: the shared top score is a draw.
        Assert.Contains("[scene ", s.Do("press kb UI_Left", "press kb UI_Select", "wait 1"));
        Assert.Equal(0, gm.currentRound);
        Assert.Equal(0, gm.players[0].kills);
        gm.currentRound = 9;
        gm.players[0].kills = 3; gm.players[1].kills = 6; gm.players[2].kills = 6;
        WaitFor(s, () => score.rematchHolder.activeSelf, 20);
        Assert.Contains("turkeyTitle: It's a Draw!", s.Do("show"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void SingleGamesEndOnTheThirdMissAndTheSecondBeatsTheFirst()
    {
        var s = new Session().ToMenu();
        LevelManager level = null;
        var score = Object.FindObjectOfType<ScoreScreenManager>();
        Func<int, int> current = pad => Object.FindObjectOfType<TurkeyHuntGameManager>().currentNumberKills;

        // Game 1: one bird in round 1, then three missed rounds.
        StartSingle(s);
        level = Object.FindObjectOfType<LevelManager>();
        Assert.Contains("TurkeyScore: Fails 0 / 3  Current Score 0  /  Best Score 0", s.Do("show"));
        HuntRound(s, current, 1);
        WaitFor(s, () => level.startText.text == "Fail!");
        Assert.Contains("TurkeyScore: Fails 1 / 3  Current Score 1  /  Best Score 0", s.Do("frames 1", "show"));
        // Paused, only the pause panel shows; resumed, the turkey HUD comes back, not the multiplayer one.
        string paused = s.Do("press j1 Start", "show");
        Assert.Contains("PauseTitle: Paused", paused);
        Assert.DoesNotContain("TurkeyScore", paused);
        string resumed = s.Do("press j1 Start", "show");
        Assert.Contains("TurkeyScore: Fails 1 / 3", resumed);
        Assert.DoesNotContain("P1Name", resumed);
        WaitFor(s, () => level.startText.text == "One More Chance!");
        WaitFor(s, () => level.startText.text == "Game Over!");
        WaitFor(s, () => score.turkeySingleFinish.text != "");
        string first = s.Do("show");
        Assert.Contains("turkeySingleScore: Score 1", first);
        Assert.Contains("turkeySingleTitle: New Personal Best!", first);
        Assert.Contains("turkeySingleFinish: PRESS ANY BUTTON TO FINISH", first);
        s.Do("press j1 Jump", "wait 1");
        Assert.Equal(1, Host.currentScene);

        // Game 2: two birds, more than the best of 1 shown on the HUD.
        StartSingle(s);
        Assert.Contains("Best Score 1", s.Do("show"));
        HuntRound(s, current, 1, 1);
        Assert.Equal(2, current(1));
        WaitFor(s, () => score.turkeySingleFinish.text != "", 60);
        string second = s.Do("show");
        Assert.Contains("turkeySingleScore: Score 2", second);
        Assert.Contains("turkeySingleTitle: New Personal Best!", second);
        // The best score is saved apart from the lifetime hit count (the achievement's).
        string stats = File.ReadAllText(Path.Combine(s.DataPath, "save_s.dat"));
        Assert.Contains("\"turkeySingleBestScore\":2", stats);
        Assert.Contains("\"numberOfTurkeyHuntKills\":3", stats);
        s.Do("press j1 Start", "wait 1");
        Assert.Equal(1, Host.currentScene);
        Assert.Empty(Host.errors);
    }
}
