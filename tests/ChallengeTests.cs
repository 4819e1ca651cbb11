/*
 * Drives the game through Session's console commands (menu presses, stick axes, waits and "show"
 * dumps) and checks the printed text, scene numbers, save files and achievements for the challenge
 * grid, challenge levels 1 and 2 and the tutorial. Each Session.Do returns only what its own
 * commands printed, so every assertion sees just the output since its last call. The tests share
 * static state such as Host, SteamUserStats.achievements and PlayerPrefs, and the assembly-wide
 * setting that disables parallel tests keeps them from interleaving. Save data goes to a fresh
 * temp folder per Session unless one is passed in.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 13, 14 and 15: the challenge grid, a challenge level and the tutorial.</summary>
public class ChallengeTests
{
    // Single player → Challenge: the grid.
    static readonly string[] toGrid = { "press kb UI_Select", "press kb UI_Select" };
    // From the spawn point: right at the far target, up-right, then straight up (the three targets of the challenge layout).
    static readonly string[] shootAllTargets =
    {
        "axis kb R_Horizontal 1", "press kb Primary", "wait 0.5", "axis kb R_Vertical 1", "press kb Primary", "wait 0.5",
        "axis kb R_Horizontal 0.01", "press kb Primary", "axis kb R_Vertical 0", "axis kb R_Horizontal 0", "wait 3",
    };

    /// <summary>
    /// Builds one level's JSON record for save_spd.dat, with cleared always false and grenades
    /// always 0; for example Progress(true, 2, 3, 0, true) gives
    /// {"unlocked":true,"cleared":false,"myClearTime":2,"myShots":3,"myDeaths":0,"myGrenades":0,"aced":true}.
    /// </summary>
    static string Progress(bool unlocked, float time, int shots, int deaths, bool aced)
    {
        return "{\"unlocked\":" + (unlocked ? "true" : "false") + ",\"cleared\":false,\"myClearTime\":" + time + ",\"myShots\":" + shots
            + ",\"myDeaths\":" + deaths + ",\"myGrenades\":0,\"aced\":" + (aced ? "true" : "false") + "}";
    }

    [Fact]
    public void GridShowsStarsFromSavedBestsMovesOnlyIntoUnlockedLevelsAndStartsLevelOneWithTutorialPanel()
    {
        // A unique folder, so no other test's save leaks in; the same path goes to Session so the
        // game boots reading the records written here.
        string data = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        // Level targets (Content): time 10/15/20, shots 4/6/8, deaths 0. Level 2 met deaths and shots but not the time.
        File.WriteAllText(Path.Combine(data, "save_spd.dat"), "{\"levels\":[" + Progress(true, 2, 3, 0, true) + "," + Progress(true, 30, 6, 0, false) + ","
            + Progress(true, 999, 999, 999, false) + "," + Progress(false, 999, 999, 999, false) + "]}");
        var s = new Session(dataPath: data).ToMenu();

        string grid = s.Do(toGrid.Concat(new[] { "show" }).ToArray());
        // Level 1 was aced; level 2 met deaths 0/0 and shots 6/6 but took 30 against its 15, so it
        // gets the life-and-ammo star.
        Assert.Contains("challenge1 [challenge_AcedStar]", grid);
        Assert.Contains("challenge2 [challenge_LifeAmmoStar]", grid);
        // Level 3 met no target, and level 4 is locked, so it shows as disabled.
        Assert.Contains("challenge3 [challenge_NoStars]", grid);
        Assert.Contains("challenge4 [challenge_Disabled]", grid);
        // The cursor opens on Level 3, and Right from there stays put because level 4 is locked.
        Assert.Contains("challenge3Label: Level 3   <selected>", grid);
        Assert.Contains("challenge3Label: Level 3   <selected>", s.Do("press kb UI_Right", "show"));
        // Two Lefts from level 3 reach level 1.
        Assert.Contains("challenge1Label: Level 1   <selected>", s.Do("press kb UI_Left", "press kb UI_Left", "show"));

        // Select loads level 1; after 2 s the loading screen shows the challenge tutorial text and
        // waits for a press.
        string loading = s.Do("press kb UI_Select", "wait 2", "show");
        Assert.Contains("tutorialSinglePlayerChallengeText", loading);
        Assert.Contains("ready: Press any button to start", loading);
        s.Do("press kb UI_Select", "wait 1");
        // A second Select starts the level, which is scene 12.
        Assert.Equal(12, Host.currentScene);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void LevelWithDeathSavesBestsAndCollectableThenRetryAcesNextLoadsLevelTwoAndRestartShowsStars()
    {
        // Achievements are static and shared across tests, so they are cleared before this test
        // checks which ones it unlocks.
        Steamworks.SteamUserStats.achievements.Clear();
        var s = new Session().ToMenu();
        s.Do(toGrid);
        // Select level 1, wait past loading, Select to start, then let it play 4 s.
        s.Do("press kb UI_Select", "wait 2", "press kb UI_Select", "wait 4");
        Assert.Equal(12, Host.currentScene);
        string start = s.Do("show");
        // The level clock has run 0.7 s of the 10 s target by this point.
        Assert.Contains("ChallengeTime: 0.7/10", start);
        Assert.Contains("collectables: collectable_01", start);
        // A grenade lobbed off the level behind the spawn counts against the level's target.
        Assert.Contains("ChallengeGrenades: 1/0   <red>", s.Do("axis kb R_Horizontal -1", "axis kb R_Vertical 1", "hold kb Secondary", "wait 0.2", "release kb Secondary",
            "axis kb R_Horizontal 0", "axis kb R_Vertical 0", "show"));

        // Right over the collectable and the crumbling blocks into the water.
        string fell = s.Do("axis kb L_Horizontal 1", "wait 1.2", "axis kb L_Horizontal 0", "wait 0.6", "show");
        // The third crumbling block has broken under the player, and the collectable is no longer
        // listed because it was picked up on the way.
        Assert.Contains("CrumblingBlock3 gone", fell);
        Assert.DoesNotContain("collectables:", fell);
        string dead = s.Do("wait 2", "show");
        Assert.Contains("ChallengeDeaths: 1/0   <red>", dead);
        // Carriage returns are stripped so the "\n" can prove no red marker follows 0/4: shots are
        // still within target.
        Assert.Contains("ChallengeShots: 0/4\n", dead.Replace("\r", ""));
        Assert.Contains("respawning", dead);
        string back = s.Do("wait 1", "show");
        // After respawning, the player is back at the spawn point, and the platform and blocks are
        // reset to their starting state.
        Assert.Contains("player 1 BOB at (-15.00, -1.05) alive", back);
        Assert.Contains("MovingPlatform (-4.8, -2.0); CrumblingBlock1 stage 0; CrumblingBlock2 stage 0; CrumblingBlock3 stage 0;", back);

        string score = s.Do(shootAllTargets.Concat(new[] { "show" }).ToArray());
        Assert.Contains("challengeTitle: Challenge Complete!", score);
        Assert.Contains("deathAchieved: You = 1", score);
        Assert.Contains("ammoAchieved: Shots = 3 / Grenades = 1", score);
        // One death against a target of 0 leaves the death medal off, while the 7.9 s clear earns
        // the speed medal.
        Assert.Contains("deathMedal [medalOff]", score);
        Assert.Contains("speedMedal [medalOn]", score);
        Assert.Contains("singleNext: Next Level   <selected>", score);
        string save = File.ReadAllText(Path.Combine(s.DataPath, "save_spd.dat"));
        // The first record now holds cleared, time 7.9, 3 shots, 1 death, 1 grenade and aced
        // false, and the second level is already unlocked.
        Assert.StartsWith("{\"levels\":[{\"unlocked\":true,\"cleared\":true,\"myClearTime\":7.9,\"myShots\":3,\"myDeaths\":1,\"myGrenades\":1,\"aced\":false},{\"unlocked\":true,", save);
        Assert.True(Steamworks.SteamUserStats.achievements.ContainsKey("ACH_CLEARED_1"));
        Assert.False(Steamworks.SteamUserStats.achievements.ContainsKey("ACH_ACED_1"));
        Assert.Contains("{\"id\":\"collectable_01\",\"collected\":true}", File.ReadAllText(Path.Combine(s.DataPath, "save_c.dat")));

        // Retry: the collectable stays gone; no death this time aces the level.
        Assert.Contains("singleRetry: Retry   <selected>", s.Do("press kb UI_Left", "show"));
        // Retrying keeps the collectable gone, since its collected flag was saved in save_c.dat.
        Assert.DoesNotContain("collectables:", s.Do("press kb UI_Select", "wait 4", "show"));
        Assert.Equal(12, Host.currentScene);
        string aced = s.Do(shootAllTargets.Concat(new[] { "show" }).ToArray());
        // With no death, every target is met, so the level is aced and the death count becomes a
        // personal best.
        Assert.Contains("challengeTitle: CHALLENGE ACED!", aced);
        Assert.Contains("deathRecord: Personal Best!", aced);
        Assert.Contains("deathMedal [medalOn]", aced);
        Assert.True(Steamworks.SteamUserStats.achievements.ContainsKey("ACH_ACED_1"));

        // Next Level loads challenge 2, which is scene 13.
        Assert.Contains("ChallengeLevel: Challenge 2", s.Do("press kb UI_Select", "wait 4", "show"));
        Assert.Equal(13, Host.currentScene);
        s.Do(shootAllTargets);
        // Right moves the selection from Next to Quit, and Quit returns to scene 1.
        Assert.Contains("singleQuit: Quit   <selected>", s.Do("press kb UI_Right", "show"));
        s.Do("press kb UI_Select", "wait 1");
        Assert.Equal(1, Host.currentScene);
        Assert.Empty(Host.errors);

        // A second Session on the same folder reads back what the game saved; it waits 13 s
        // instead of using ToMenu, with no dev-message press.
        var again = new Session(dataPath: s.DataPath);
        again.Do("wait 13");
        string grid = again.Do(toGrid.Concat(new[] { "show" }).ToArray());
        Assert.Contains("challenge1 [challenge_AcedStar]", grid);
        // Level 2 was aced in the run above, so both levels now show aced stars and the cursor
        // opens on Level 3.
        Assert.Contains("challenge2 [challenge_AcedStar]", grid);
        Assert.Contains("challenge3 [challenge_NoStars]", grid);
        Assert.Contains("challenge3Label: Level 3   <selected>", grid);
        Assert.Contains("challenge4 [challenge_Disabled]", grid);
    }

    [Fact]
    public void MovingPlatformCarriesAStandingPlayer()
    {
        var s = new Session().ToMenu();
        s.Do(toGrid);
        s.Do("press kb UI_Select", "wait 2", "press kb UI_Select", "wait 4");
        // Both objects are taken from the loaded level 1 scene.
        var platform = Object.FindObjectOfType<PlatformController>();
        var player = Object.FindObjectOfType<Player>();
        // Wait for the platform's way back (it runs 8 units each way at 2 a second, resting 0.5 s at each end).
        s.Do("wait 0.5");
        // The player is dropped 0.8 above the platform and given 0.3 s to land on it before
        // positions are recorded.
        player.transform.position = platform.transform.position + new Vector3(0, 0.8f, 0);
        s.Do("wait 0.3");
        Vector3 p0 = player.transform.position, q0 = platform.transform.position;
        s.Do("wait 1");
        float moved = platform.transform.position.x - q0.x;
        // At 2 units a second, one second of travel moves the platform more than 1.5 units even if
        // it starts moving during the time window.
        Assert.True(Mathf.Abs(moved) > 1.5f, "platform moved " + moved);
        // The player's x shift must match the platform's to one decimal place, and its y must stay
        // put to two, so the player rides the platform instead of slipping or falling.
        Assert.Equal(moved, player.transform.position.x - p0.x, 1);
        Assert.Equal(p0.y, player.transform.position.y, 2);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TutorialZonesUnlockAbilitiesTargetsCountDownAndCompletionReturnsToMenu()
    {
        var s = new Session().ToMenu();
        // Three Downs then Select on the main menu open the tutorial, which is scene 2.
        s.Do("press kb UI_Down", "press kb UI_Down", "press kb UI_Down", "press kb UI_Select", "wait 2");
        Assert.Equal(2, Host.currentScene);
        string locked = s.Do("press kb Jump", "wait 0.3", "show");
        Assert.Contains("tutorial: jump off, guns off, grenades 0, wall slide on", locked);
        // Jump is locked in the first zone, so the player is still on the ground at y -0.05 after
        // pressing it.
        Assert.Contains("player 1 BOB at (-15.00, -0.05) alive", locked);
        Assert.DoesNotContain("Targets Remaining", locked);

        string weapons = s.Do("axis kb L_Horizontal 1", "wait 0.8", "axis kb L_Horizontal 0", "wait 0.5", "show");
        Assert.Contains("tutorial: jump off, guns on, grenades 0, wall slide off", weapons);
        // Walking into the next zone turns the guns on and starts the counter at three targets.
        Assert.Contains("Targets Remaining : 3", weapons);
        Assert.Contains("Targets Remaining : 2", s.Do("axis kb R_Horizontal 1", "press kb Primary", "axis kb R_Horizontal 0", "wait 1", "show"));

        // To the wall, jump onto it, and on past the grenade and wall slide zones.
        Assert.Contains("tutorial: jump on,", s.Do("axis kb L_Horizontal 1", "wait 2", "axis kb L_Horizontal 0", "show"));
        string over = s.Do("hold kb Jump", "wait 0.3", "release kb Jump", "axis kb L_Horizontal 1", "wait 1.35", "axis kb L_Horizontal 0", "wait 0.5", "show");
        // Past the wall, the zones have granted jumping, three grenades and wall sliding again.
        Assert.Contains("tutorial: jump on, guns on, grenades 3, wall slide on", over);
        Assert.Contains("Targets Remaining : 1", s.Do("axis kb R_Horizontal 1", "press kb Primary", "axis kb R_Horizontal 0", "wait 0.5", "show"));

        // A grenade lobbed up to the last target, set off beside it.
        string done = s.Do("axis kb R_Horizontal 0.6", "axis kb R_Vertical 1", "hold kb Secondary", "wait 0.7", "release kb Secondary",
            "axis kb R_Horizontal 0", "axis kb R_Vertical 0", "wait 0.6", "press kb Secondary", "wait 1", "show");
        // The last target falls to the grenade blast, which completes the tutorial.
        Assert.Contains("Targets Remaining : 0", done);
        Assert.Contains("Tutorial Complete!", done);
        // Zones set to turn weapons and jumping off do so when the player walks in.
        foreach (var state in new[] { TutorialTrigger.Trigger.WeaponsOff, TutorialTrigger.Trigger.JumpOff })
        {
            // Each zone is built at the player's position on the Triggers layer with a trigger
            // box, so the player starts inside it.
            var zone = new GameObject("Zone");
            zone.layer = Prefabs.Triggers;
            zone.transform.position = Object.FindObjectOfType<Player>().transform.position;
            zone.AddComponent<BoxCollider2D>().isTrigger = true;
            zone.AddComponent<TutorialTrigger>().state = state;
        }
        // Two frames are enough for both zones' triggers to switch jumping and guns off.
        Assert.Contains("tutorial: jump off, guns off,", s.Do("frames 2", "show"));
        // The completion flag is written only when the return to the menu happens, 4 s later.
        Assert.False(PlayerPrefs.HasKey("TutorialComplete"));
        s.Do("wait 4");
        Assert.Equal(1, Host.currentScene);
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialComplete"));
        Assert.Empty(Host.errors);
    }
}
