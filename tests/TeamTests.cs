using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 7, 8 and 9: team deathmatch, capture the flag, sudden death; and the rules they rest on.</summary>
public class TeamTests
{
    /// <summary>Main menu → Multiplayer → the mode (downs from Classic); the keyboard's Select also joins player 1.</summary>
    static Session Lobby(int modeDowns)
    {
        var s = new Session().ToMenu();
        s.Do("press kb UI_Down", "press kb UI_Select");
        for (int i = 0; i < modeDowns; i++) s.Do("press kb UI_Down");
        s.Do("press kb UI_Select");
        return s;
    }

    /// <summary>One joined panel to Ready: head, the team steps (team modes), team, three letters.</summary>
    static void Ready(Session s, string dev, params string[] teamSteps)
    {
        s.Do("press " + dev + " UI_Select");
        foreach (string step in teamSteps) s.Do("press " + dev + " " + step);
        s.Do("press " + dev + " UI_Select", "press " + dev + " UI_Select", "press " + dev + " UI_Select", "press " + dev + " UI_Select");
    }

    /// <summary>Past the loading screen, through the 3-2-1-Go.</summary>
    static void Start(Session s)
    {
        s.Do("wait 1", "press j1 UI_Select", "wait 4.5");
    }

    static PersistentGameManager Manager() { return Object.FindObjectOfType<PersistentGameManager>(); }

    [Fact]
    public void TeamMatchRefusesOneTeamThenPlaysToATeamWin()
    {
        var s = Lobby(1);
        s.Do("press j2 UI_Select");
        Ready(s, "j1");
        Ready(s, "j2", "UI_Left");
        Assert.Contains("customScreenStatusText: Too many players on red team", s.Do("wait 1", "show"));
        Assert.Equal(1, Host.currentScene);

        // Player 2 steps back to the team choice and takes Blue.
        s.Do("press j2 UI_Cancel", "press j2 UI_Cancel", "press j2 UI_Cancel", "press j2 UI_Cancel", "press j2 UI_Right",
             "press j2 UI_Select", "press j2 UI_Select", "press j2 UI_Select", "press j2 UI_Select");
        Start(s);
        Assert.Equal(8, Host.currentScene);

        // Player 1 aims at the blue side and keeps firing; rounds follow until a team has won the game.
        s.Do("axis j1 R_Horizontal 1", "hold j1 Primary");
        string seen = "";
        for (int i = 0; i < 60 && !seen.Contains("Wins the game!"); i++) seen += s.Do("wait 3", "show");
        PersistentGameManager gm = Manager();
        var winner = gm.teams.Single(t => t.roundWins == gm.numberOfRounds);
        Assert.Contains(" Team, Wins the round!", seen);
        Assert.Contains("team1.namePanel: Red Team", seen);
        Assert.Contains("team2.namePanel: Blue Team", seen);
        Assert.Contains("teamTitle: " + winner.color + " Team, Wins the game!", seen);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void TeamMatePassesUnhurtAndTheLastTeamStandingWins()
    {
        var s = Lobby(1);
        s.Do("press j2 UI_Select", "press j3 UI_Select");
        Ready(s, "j1");
        Ready(s, "j2");
        Ready(s, "j3", "UI_Right", "UI_Right");
        Start(s);
        // BOB and JOE (red) start side by side; BOB fires into JOE's back for two seconds.
        s.Do("axis j1 R_Horizontal 1", "hold j1 Primary", "wait 2", "release j1 Primary");
        string shot = s.Do("show");
        Assert.Contains("player 3 JOE at (-14.00, 6.95) alive", shot);
        Assert.Contains("Red 0 wins 0 kills", shot);

        // JOE fires at AMY (blue): once she is down red wins the round, its two players still standing.
        s.Do("axis j3 R_Horizontal 1", "hold j3 Primary");
        string seen = "";
        for (int i = 0; i < 20 && !seen.Contains("Wins the round!"); i++) seen += s.Do("wait 1", "show");
        Assert.Contains("teamTitle: Red Team, Wins the round!", seen);
        Assert.Equal(1, Manager().teams[0].roundWins);
        Assert.Equal(2, Object.FindObjectsOfType<Player>().Count(p => p.team == PersistentGameManager.Team.Red && !p.isDead));

        // An airstrike's rocket (fired as the airstrike fires it) spares no team: it kills BOB, on player 1's own team, and scores no kill.
        Player bob = Object.FindObjectsOfType<Player>().Single(p => p.playerNumber == 0);
        int kills = Manager().teams.Sum(t => t.kills);
        Object.FindObjectOfType<PoolManager>().GetRocket(20, 0).GetComponent<Bullet>().UseSystemBullet(bob.transform.position + new Vector3(0, 30, 0), Quaternion.Euler(0, 0, -90), Object.FindObjectOfType<LevelManager>().rocketLayers);
        s.Do("wait 2");
        Assert.True(bob.isDead);
        Assert.Equal(kills, Manager().teams.Sum(t => t.kills));

        // A new match with AMY and JOE both blue: the blue roster keeps both.
        Manager().players[2].team = PersistentGameManager.Team.Blue;
        Manager().StartGame(PersistentGameManager.GameType.TeamDeathmatch, 0, 3, true);
        Assert.Equal(new[] { 1, 2 }, Manager().teams[1].players);
    }

    /// <summary>A capture-the-flag match, BOB red and AMY blue, at the end of the countdown.</summary>
    static Session FlagMatch()
    {
        var s = Lobby(2);
        s.Do("press j2 UI_Select");
        Ready(s, "j1");
        Ready(s, "j2");
        Start(s);
        Assert.Equal(9, Host.currentScene);
        return s;
    }

    [Fact]
    public void FlagCarriedIntoTheOwnPortalWinsTheRound()
    {
        var s = FlagMatch();
        Assert.Contains("flag at (-1.00, -3.10)", s.Do("show"));
        // Both run to the middle; BOB takes the flag. His portal is marked and, with the camera close in, the marker points at it from the edge.
        s.Do("axis j2 L_Horizontal -1", "axis j1 L_Horizontal 1", "wait 1.4", "axis j2 L_Horizontal 0", "wait 0.8", "axis j1 L_Horizontal 0", "wait 0.5");
        string carrying = s.Do("show");
        Assert.Contains("BOB at (0.44, -3.05) alive, 3 Normal grenades, carrying the flag", carrying);
        Assert.DoesNotContain("flag at", carrying);
        Assert.Contains("Red portal, marked", carrying);
        Assert.Matches(@"off-screen marker: shown at \(-8\.\d\d, -2\.50\), target FlagPortal Red", carrying);
        // The marker's up (its arrow) points left, toward the portal.
        Assert.True(Object.FindObjectsOfType<Transform>().First(t => t.gameObject.name == "Targetter(Clone)").up.x < -0.9f);
        // Carrying the flag, he can't fire.
        s.Do("axis j1 R_Horizontal 1", "hold j1 Primary", "wait 1", "release j1 Primary", "axis j1 R_Horizontal 0");
        Assert.Contains("AMY at (2.36, -3.05) alive", s.Do("show"));

        // Back home into the portal: the round is Red's and the camera turns to the scorer, away from AMY.
        s.Do("axis j1 L_Horizontal -1", "wait 2.2", "axis j1 L_Horizontal 0");
        string scored = s.Do("wait 1.5", "show");
        Assert.Contains("Red portal, flag captured", scored);
        Assert.Contains("teamTitle: Red Team, Wins the round!", scored);
        Assert.True(Camera.main.transform.position.x < -11f);
        Assert.Equal(1, Manager().teams[0].roundWins);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ShotCarrierDropsTheFlagDrownedCarrierSendsItHomeAndNoTimerRuns()
    {
        var s = FlagMatch();
        s.Do("axis j1 L_Horizontal 1", "wait 2.2", "axis j1 L_Horizontal 0");
        Assert.Contains("BOB at (-0.22, -3.05) alive, 3 Normal grenades, carrying the flag", s.Do("show"));

        // AMY shoots the carrier: the flag lies where he fell, the marker follows it, he waits out respawnTime.
        string shot = s.Do("axis j2 R_Horizontal -1", "hold j2 Primary", "wait 1", "release j2 Primary", "show");
        Assert.Contains("BOB at (0.32, -3.05) respawning", shot);
        Assert.Contains("flag at (0.32, -3.10)", shot);
        Assert.Contains("off-screen marker: hidden, target Flag(Clone)", shot);
        Assert.Contains("Blue 0 wins 1 kills", shot);
        // Back at his spawn after respawnTime, invincible for two seconds.
        Assert.Contains("BOB at (-13.00, -3.05) alive, 3 Normal grenades, invincible", s.Do("wait 3", "show"));
        Assert.Contains("BOB at (-13.00, -3.05) alive, 3 Normal grenades\n", s.Do("wait 2", "show"));

        // AMY takes the dropped flag and runs off the far edge into the water: the flag goes back to its spawn tile.
        Assert.Contains("AMY at (-0.46, -3.05) alive, 3 Normal grenades, carrying the flag", s.Do("axis j2 L_Horizontal -1", "wait 2", "show"));
        string drowned = s.Do("wait 3", "axis j2 L_Horizontal 0", "show");
        Assert.Contains("respawning", drowned.Split('\n').Single(l => l.Contains("player 2 AMY")));
        Assert.Contains("flag at (-1.00, -3.10)", drowned);

        // Sudden death is on, but capture the flag never starts the round timer: the HUD has none.
        Assert.True(Manager().suddenDeath);
        Assert.DoesNotContain("RoundTimer", drowned);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void SuddenDeathAlertsThenATsunamiAndAnAirstrikeEachEndARound()
    {
        var s = Lobby(0);
        s.Do("press j2 UI_Select");
        Ready(s, "j1");
        Ready(s, "j2");
        Start(s);
        PersistentGameManager gm = Manager();
        bool flooded = false, struck = false;
        for (int round = 0; round < 5 && !(flooded && struck); round++)
        {
            // BOB steps off his ledge (in the arena he lands on the low floor, which floods first); then nobody moves or fires.
            s.Do("axis j1 L_Horizontal 1", "wait 0.75", "axis j1 L_Horizontal 0");
            string calm = s.Do("wait 50", "show");
            Assert.DoesNotContain("PostFX_Alert", calm);
            Assert.Contains("water: height 4.00", calm);
            string alert = "";
            for (int i = 0; i < 15 && !alert.Contains("PostFX_Alert"); i++) alert = s.Do("wait 1", "show");
            Assert.Contains("look PostFX_Alert, alarm sounding", alert);

            LevelManager level = Object.FindObjectOfType<LevelManager>();
            string during = "";
            for (int i = 0; i < 60 && !level.roundComplete; i++) during += s.Do("wait 1", "show");
            Assert.True(level.roundComplete);
            Assert.True(Object.FindObjectsOfType<Player>().Length < 2);
            if (during.Contains("rocket target at")) struck = true;
            else
            {
                Assert.DoesNotContain("water: height 4.00", during);
                flooded = true;
            }
            // The alarm stops and the look is the level's own again before the next round loads; no kill was scored.
            string after = s.Do("wait 2", "show");
            Assert.DoesNotContain("PostFX_Alert", after);
            Assert.DoesNotContain("alarm sounding", after);
            Assert.Equal(0, gm.teams.Sum(t => t.kills));
            string next = "";
            for (int i = 0; i < 10 && !next.Contains("[scene"); i++) next += s.Do("wait 1");
            s.Do("wait 4");
        }
        Assert.True(flooded && struck);
        Assert.Empty(Host.errors);
    }
}
