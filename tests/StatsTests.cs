using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>Jobs 16 and 17: lifetime stats and achievements, the leaderboard.</summary>
public class StatsTests
{
    static readonly string[] TwoPlayerDeathmatch =
    {
        // Multiplayer → Classic deathmatch; the keyboard player and joystick 2 join, keep head and team, pass the name, ready; a button leaves the loading screen.
        "press kb UI_Down", "press kb UI_Select", "press kb UI_Select", "press j2 UI_Select",
        "press kb UI_Select", "press j2 UI_Select", "press kb UI_Select", "press j2 UI_Select", "press kb UI_Select", "press j2 UI_Select",
        "press kb UI_Select", "press j2 UI_Select", "press kb UI_Select", "press j2 UI_Select", "wait 2", "press kb UI_Select",
    };

    static bool Unlocked(SteamIntegration.Achievements a)
    {
        SteamUserStats.GetAchievement(a.ToString(), out bool done);
        return done;
    }

    [Fact]
    public void MatchAndChallengeGrowLifetimeStatsKeptAfterRestart()
    {
        SteamUserStats.achievements.Clear();
        var s = new Session().ToMenu();
        s.Do(TwoPlayerDeathmatch);
        // A one-round game, so the first kill wins it and the awards show.
        Object.FindObjectOfType<PersistentGameManager>().numberOfRounds = 1;
        string won = s.Do("wait 6", "axis kb R_Horizontal 1", "hold kb Primary", "wait 3", "release kb Primary", "wait 3", "show");
        Assert.Contains("BOB Wins the game!", won);
        Assert.Equal(3, won.Split('\n').Count(l => l.Contains("awardText") && l.Contains("Award -- ")));
        var stats = Object.FindObjectOfType<StatsManager>();
        Assert.Equal(1, stats.gameStats[0].numberOfKills);
        Assert.False(Unlocked(SteamIntegration.Achievements.ACH_MULTIPLAYERPLAYED_1));

        // Rematch: Yes. Starting the game counts the second round and saves the counters.
        s.Do("wait 3", "press kb UI_Left", "press kb UI_Select", "wait 1");
        var saved = JsonUtility.FromJson<StatsManager.GlobalStats>(File.ReadAllText(Path.Combine(s.DataPath, "save_s.dat")));
        Assert.Equal(2, saved.numberOfMultiplayerRoundsPlayed);
        Assert.Equal(1, saved.numberOfKills);
        Assert.True(saved.numberOfShotsFired > 0);
        Assert.True(Unlocked(SteamIntegration.Achievements.ACH_MULTIPLAYERPLAYED_1));
        Assert.Empty(Host.errors);

        // Restart with the same data folder: the counters come back, a challenge adds a single-player round and shots.
        var again = new Session(dataPath: s.DataPath);
        string menu = again.Do("wait 13", "show");
        Assert.Contains("stats: multiplayer rounds 2, single rounds 0, kills 1, shots " + saved.numberOfShotsFired + ",", menu);
        Assert.Contains("steam: Tester, achievements: ACH_MULTIPLAYERPLAYED_1", menu);
        again.Do("press kb UI_Select", "press kb UI_Select", "press kb UI_Select", "wait 1", "press kb UI_Select", "wait 4", "hold kb Primary", "wait 1", "release kb Primary");
        stats = Object.FindObjectOfType<StatsManager>();
        Assert.Equal(1, stats.saveData.numberOfSinglePlayerRoundsPlayed);
        Assert.True(stats.saveData.numberOfShotsFired > saved.numberOfShotsFired);
        Assert.Contains("\"numberOfSinglePlayerRoundsPlayed\":1", File.ReadAllText(Path.Combine(s.DataPath, "save_s.dat")));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ChallengeProgressCollectablesAndAllAchievedUnlockThroughSteam()
    {
        // A previous run's progress: the first challenge cleared and aced, four collectables found.
        var first = new Session().ToMenu();
        var progress = Object.FindObjectOfType<SinglePlayerManager>();
        progress.saveData[0].cleared = progress.saveData[0].aced = true;
        progress.Save();
        var found = Object.FindObjectOfType<CollectableManager>();
        for (int i = 1; i < 5; i++) found.saveData.collectable[i].collected = true;
        found.Save();

        SteamUserStats.achievements.Clear();
        var s = new Session(dataPath: first.DataPath);
        s.Do("wait 13");
        Assert.True(Unlocked(SteamIntegration.Achievements.ACH_CLEARED_1));
        Assert.True(Unlocked(SteamIntegration.Achievements.ACH_ACED_1));
        Assert.False(Unlocked(SteamIntegration.Achievements.ACH_CLEARED_10));
        Assert.False(Unlocked(SteamIntegration.Achievements.ACH_COLLECTABLE_5));
        // Challenge 1, then walk right into its collectable: the fifth one found.
        s.Do("press kb UI_Select", "press kb UI_Select", "press kb UI_Select", "wait 1", "press kb UI_Select", "wait 4", "axis kb L_Horizontal 1", "wait 1.5");
        Assert.True(Object.FindObjectOfType<CollectableManager>().CheckCollectable("collectable_01"));
        Assert.True(Unlocked(SteamIntegration.Achievements.ACH_COLLECTABLE_5));
        Assert.Empty(Host.errors);

        // Every other achievement but one: no ACH_ALL_ACHIEVED at the next start; with the last one, it comes.
        foreach (SteamIntegration.Achievements a in System.Enum.GetValues(typeof(SteamIntegration.Achievements)))
            if (a != SteamIntegration.Achievements.ACH_ALL_ACHIEVED && a != SteamIntegration.Achievements.ACH_HEAD_JUMPER) SteamUserStats.SetAchievement(a.ToString());
        new Session(dataPath: s.DataPath).Do("frames 1");
        Assert.False(Unlocked(SteamIntegration.Achievements.ACH_ALL_ACHIEVED));
        SteamUserStats.SetAchievement("ACH_HEAD_JUMPER");
        new Session(dataPath: s.DataPath).Do("frames 1");
        Assert.True(Unlocked(SteamIntegration.Achievements.ACH_ALL_ACHIEVED));
    }

    [Fact]
    public void LeaderboardKeepsScoresAcrossRestartsAndAddsToLoadedTotals()
    {
        var s = new Session();
        s.Do("frames 1");
        var board = Object.FindObjectOfType<Leaderboard>();
        board.AddLeaderBoardEntry(PersistentGameManager.GameType.ClassicDeathmatch, "BOB", 3);
        board.AddLeaderBoardEntry(PersistentGameManager.GameType.ClassicDeathmatch, "AMY", 1);
        board.SaveBoards();

        new Session(dataPath: s.DataPath).Do("frames 1");
        board = Object.FindObjectOfType<Leaderboard>();
        Assert.Equal(3, board.saveData.board_DeathmatchClassic["BOB"]);
        board.AddLeaderBoardEntry(PersistentGameManager.GameType.ClassicDeathmatch, "BOB", 2);
        board.SaveBoards();

        new Session(dataPath: s.DataPath).Do("frames 1");
        board = Object.FindObjectOfType<Leaderboard>();
        Assert.Equal(5, board.saveData.board_DeathmatchClassic["BOB"]);
        Assert.Equal(1, board.saveData.board_DeathmatchClassic["AMY"]);

        // A board saved as null (count -1) loads empty and takes new entries.
        File.WriteAllBytes(Path.Combine(s.DataPath, "save.lb"), System.BitConverter.GetBytes(-1));
        new Session(dataPath: s.DataPath).Do("frames 1");
        board = Object.FindObjectOfType<Leaderboard>();
        board.AddLeaderBoardEntry(PersistentGameManager.GameType.ClassicDeathmatch, "JOE", 4);
        Assert.Equal(4, board.saveData.board_DeathmatchClassic["JOE"]);
        Assert.Empty(Host.errors);
    }
}
