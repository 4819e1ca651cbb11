using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Jobs 4, 5, 6 and 10 and the crate weapon pickup: lobby, custom battle, classic deathmatch, pause menu and HUD.</summary>
public class MatchTests
{
    /// <summary>Multiplayer, then the mode at the given number of Down presses; player 1 joins on the release of that Select.</summary>
    static Session Lobby(int joysticks, int modeDowns = 0)
    {
        var s = new Session(joysticks).ToMenu();
        s.Do("press kb UI_Down", "press kb UI_Select");
        for (int i = 0; i < modeDowns; i++) s.Do("press kb UI_Down");
        s.Do("press kb UI_Select");
        return s;
    }

    /// <summary>A classic match with players 1..n (joysticks j1..jn) past its 3-2-1-Go.</summary>
    static Session Match(int players, int joysticks)
    {
        var s = Lobby(joysticks);
        for (int j = 2; j <= players; j++) s.Do("press j" + j + " UI_Select");
        for (int j = 1; j <= players; j++) s.Do("press j" + j + " UI_Select", "press j" + j + " UI_Select", "press j" + j + " UI_Select", "press j" + j + " UI_Select");
        s.Do("wait 3", "press j1 UI_Select", "wait 6");
        return s;
    }

    static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
    static PersistentGameManager Gm => Find<PersistentGameManager>();

    [Fact]
    public void LobbyJoinsStepsBackAndStartsWhenAllReady()
    {
        var s = Lobby(3);
        Assert.Contains("P1.statusText: Choose Head", s.Do("show"));
        // Cancel at the head step goes back to the multiplayer menu and clears the joins.
        Assert.Contains("imageClassicDeathmatch [classicDeathmatchOn]", s.Do("press j1 UI_Cancel", "show"));
        s.Do("press kb UI_Select", "press j2 UI_Select", "press j3 UI_Select");
        string panels = s.Do("press j2 UI_Right", "press j2 UI_Select", "show");
        Assert.Contains("P2.statusText: Choose Name", panels);
        Assert.Contains("P2.teamText: No Teams", panels);
        Assert.Contains("P2.headSprite [Pirate_0]", panels);
        Assert.Contains("P3.statusText: Choose Head", panels);
        // Name: the first letter one up (B -> C), then the three letters confirmed; Cancel steps back from ready.
        s.Do("press j2 UI_Up", "press j2 UI_Select", "press j2 UI_Select", "press j2 UI_Select");
        Assert.Contains("P2.statusText: Ready!", s.Do("show"));
        Assert.Contains("P2.statusText: Choose Name", s.Do("press j2 UI_Cancel", "show"));
        s.Do("press j2 UI_Select");
        for (int j = 1; j <= 3; j += 2) s.Do("press j" + j + " UI_Select", "press j" + j + " UI_Select", "press j" + j + " UI_Select", "press j" + j + " UI_Select");
        Assert.Contains("Tip:", s.Do("show"));
        s.Do("wait 3", "press j1 UI_Select", "wait 1");
        Assert.True(Host.currentScene >= 3);
        Assert.Equal(new[] { "BOB", "BMY", "JOE" }, Object.FindObjectsOfType<Player>().OrderBy(p => p.playerNumber).Select(p => p.namePanel.text));
        Assert.Equal("Pirate", Session.PlayerNo(1).GetComponent<PlayerAnimator>().head);
        Assert.Empty(Host.errors);

        // With no joystick plugged in, player 1 joins on the keyboard alone.
        Assert.Contains("P1.statusText: Choose Head", Lobby(0).Do("show"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void CustomBattleRowsReachTheGameManagerAndStartOpensTheLobby()
    {
        var s = Lobby(2, modeDowns: 4);
        // Guns only, super crates off, assault rifle off; from the weapons row Up wraps to Start.
        s.Do("press kb UI_Right", "press kb UI_Down", "press kb UI_Right", "press kb UI_Down", "press kb UI_Select");
        string rows = s.Do("show");
        Assert.Contains("c_weaponChoice: < Guns Only >", rows);
        Assert.Contains("c_assaultRifle [c_panel_selected_Off]", rows);
        s.Do("press kb UI_Up", "press kb UI_Up", "press kb UI_Up");
        Assert.Contains("c_startGame: Start Game   <selected>", s.Do("show"));
        // The environment row (five up from Start): Jungle.
        s.Do("Up Up Up Up Up Right Down Down Down Down Down".Split(' ').Select(k => "press kb UI_" + k).ToArray());
        s.Do("press kb UI_Select");
        var gm = Gm;
        Assert.Equal(PersistentGameManager.WeaponsAllowed.GunsOnly, gm.weaponsAllowed);
        Assert.False(gm.allowGoldenCrates);
        Assert.False(gm.weapons[2].isAllowed);
        Assert.True(gm.weapons[3].isAllowed);
        Assert.Equal(PersistentGameManager.EnvironmentType.Jungle, gm.environment);
        Assert.Contains("customScreenStatusText: Waiting for players...", s.Do("show"));
        // Back into the custom battle (its cursor on Start): grenades only switches the guns off.
        s.Do("Cancel Select Down Right Up Select".Split(' ').Select(k => "press kb UI_" + k).ToArray());
        Assert.Equal(PersistentGameManager.WeaponsAllowed.GrenadesOnly, gm.weaponsAllowed);
        Assert.False(gm.weapons[3].isAllowed);
        Assert.True(gm.weapons[12].isAllowed);

        // Cancel, then Classic deathmatch: its defaults roll an environment again, so the match has a theme and music.
        s.Do("press kb UI_Cancel", "press kb UI_Up", "press kb UI_Up", "press kb UI_Up", "press kb UI_Up", "press kb UI_Select");
        StartTwo(s);
        string match = s.Do("wait 4", "show");
        Assert.Equal(3, Host.currentScene);
        Assert.DoesNotContain("PostFX_Random", match);
        Assert.DoesNotContain("music:  (", match);
        Assert.Empty(Host.errors);
    }

    /// <summary>Two players through the lobby as typed at the console (seed 1): player 1 on the keyboard and joystick 1, player 2 on joystick 2.</summary>
    static Session TwoPlayerMatch()
    {
        var s = Lobby(4);
        StartTwo(s);
        s.Do("wait 4");
        return s;
    }

    /// <summary>In the lobby: player 2 joins, both ready up, and a press past the loading screen.</summary>
    static void StartTwo(Session s)
    {
        s.Do("press j2 UI_Select", "press kb UI_Select", "press kb UI_Select", "press kb UI_Select", "press kb UI_Select",
             "press j2 UI_Select", "press j2 UI_Select", "press j2 UI_Select", "press j2 UI_Select", "wait 3", "press j1 UI_Select");
    }

    // Round 1 (arena): BOB breaks the gold crate with three shots, runs and double-jumps to its weapon, spends it upwards and kills AMY with the last bullet.
    static readonly string[] round1 =
    {
        "press j1 Primary", "wait 0.3", "press j1 Primary", "wait 0.3", "press j1 Primary", "wait 2",
        "axis j1 L_Horizontal 1", "wait 0.4", "hold j1 Jump", "wait 0.4", "release j1 Jump", "hold j1 Jump", "wait 0.4", "release j1 Jump", "wait 1.45", "axis j1 L_Horizontal 0",
    };
    // Round 2: AMY breaks the crate in the middle, fetches its flashbangs, throws one at BOB, sets it off and shoots him.
    static readonly string[] round2 =
    {
        "wait 7", "axis j2 L_Horizontal -1", "axis j2 L_Horizontal 0", "press j2 Primary", "wait 0.3", "press j2 Primary", "wait 0.3", "press j2 Primary", "wait 2",
        "axis j2 L_Horizontal -1", "wait 0.4", "hold j2 Jump", "wait 0.4", "release j2 Jump", "hold j2 Jump", "wait 0.4", "release j2 Jump", "wait 1.45", "axis j2 L_Horizontal 0",
    };
    static readonly string[] round2Throw = { "hold j2 Secondary", "wait 0.5", "release j2 Secondary", "wait 0.5" };
    static readonly string[] round2Kill = { "press j2 Secondary", "press j2 Primary", "wait 3" };

    [Fact]
    public void CrateWeaponsArePickedUpFiredAndThrown()
    {
        var s = TwoPlayerMatch();
        s.Do(round1);
        string picked = s.Do("show");
        Assert.Contains("player 1 BOB at (2.02, 6.95) alive, Bounce Rifle", picked);
        Assert.Contains("P1Ammo: 10", picked);
        Assert.DoesNotContain("Super Bounce Rifle (", picked);
        var gun = Session.PlayerNo(0).GetComponent<GunController>();
        Assert.Equal(7, gun.currentGun);
        s.Do("axis j1 R_Horizontal 0.1", "axis j1 R_Vertical 1", "hold j1 Primary", "wait 0.4");
        Assert.Contains("P1Ammo: 8", s.Do("show"));
        Assert.Contains(Object.FindObjectsOfType<Bullet>(), b => b.name.StartsWith("BounceBullet"));
        s.Do("wait 2", "release j1 Primary");
        Assert.Contains("P1Ammo: 1", s.Do("show"));
        s.Do("axis j1 R_Horizontal 0", "axis j1 R_Vertical 0", "wait 0.3", "press j1 Primary", "wait 0.5");
        Assert.DoesNotContain("Bounce Rifle", s.Do("show"));
        Assert.Equal(0, gun.currentGun);
        s.Do("wait 3");
        s.Do(round2);
        string grenades = s.Do("show");
        Assert.Contains("player 2 AMY at (-3.14, 6.95) alive, 3 Flashbang grenades", grenades);
        Assert.Contains("P2Grenade3 [grenadeFlashbangSprite]", grenades);
        s.Do(round2Throw);
        string thrown = s.Do("show");
        Assert.Contains("2 Flashbang grenades", thrown);
        Assert.Contains("FlashBang (-9.6, 5.6)", thrown);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ClassicMatchPlaysToAGameWinWithDrawAwardsAndRematch()
    {
        var s = TwoPlayerMatch();
        Assert.Equal(3, Host.currentScene);
        string start = s.Do("show");
        Assert.Contains("P1Name: BOB", start);
        Assert.Contains("player 2 AMY at (13.00, 6.95) alive", start);
        Assert.Contains("GoldCrate (1.0, 7.0)", start);
        // Round 1: BOB's crate rifle kills AMY; the round score screen, then the next level.
        s.Do(round1);
        s.Do("axis j1 R_Horizontal 0.1", "axis j1 R_Vertical 1", "hold j1 Primary", "wait 2.4", "release j1 Primary",
             "axis j1 R_Horizontal 0", "axis j1 R_Vertical 0", "wait 0.3", "press j1 Primary", "wait 3.5");
        string score = s.Do("show");
        Assert.Contains("playerTitle: BOB Wins the round!", score);
        Assert.Contains("player1.image1 [bulletOn]", score);
        Assert.Contains("player2.image1 [bulletOff]", score);
        // Round 2 (a level not played yet): AMY's flashbang, then her gun.
        s.Do(round2); s.Do(round2Throw); s.Do(round2Kill);
        Assert.Equal(5, Host.currentScene);
        Assert.Equal(1, Gm.players[1].roundWins);
        // Round 3: BOB breaks a crate next to AMY, she takes its Triple Shot Rifle; its recoil pushes her away from a shot left and one right; then she shoots him.
        s.Do("wait 9", "press j1 Primary", "wait 0.3", "press j1 Primary", "wait 0.3", "press j1 Primary", "wait 1.5",
             "axis j2 L_Horizontal -1", "wait 0.2", "axis j2 L_Horizontal 0", "wait 0.5");
        Transform amy = Session.PlayerNo(1).transform;
        float x = amy.position.x;
        s.Do("press j2 Primary", "frames 3");
        Assert.True(amy.position.x > x);
        s.Do("axis j2 R_Horizontal 1", "wait 0.3");
        x = amy.position.x;
        s.Do("press j2 Primary", "frames 3");
        Assert.True(amy.position.x < x);
        s.Do("axis j2 R_Horizontal -1", "frames 1", "axis j2 R_Horizontal 0", "hold j2 Primary", "wait 2", "release j2 Primary", "wait 9");
        Assert.Equal(2, Gm.players[1].roundWins);
        // Round 4: BOB walks off into the water. Round 5: both do, at once: a draw, and the round is played again.
        s.Do("axis j1 L_Horizontal -1", "wait 3", "axis j1 L_Horizontal 0", "wait 9");
        Assert.Equal(3, Gm.players[1].roundWins);
        Assert.Equal(1, Gm.players[0].roundWins);
        s.Do("axis j1 L_Horizontal -1", "axis j2 L_Horizontal 1", "wait 4");
        Assert.Contains("drawText: Draw!", s.Do("show"));
        s.Do("axis j1 L_Horizontal 0", "axis j2 L_Horizontal 0", "wait 3");
        Assert.Equal(3, Gm.players[1].roundWins);
        Assert.Equal(1, Gm.players[0].roundWins);
        // Then AMY shoots her way to the fifth round win.
        s.Do("wait 3", "axis j2 L_Horizontal -1", "axis j2 L_Horizontal 0", "hold j2 Primary", "wait 3", "release j2 Primary", "wait 10",
             "axis j2 L_Horizontal -1", "axis j2 L_Horizontal 0", "hold j2 Primary", "wait 3", "release j2 Primary", "wait 9",
             "axis j2 L_Horizontal -1", "axis j2 L_Horizontal 0", "hold j2 Primary", "wait 3", "release j2 Primary", "wait 3");
        string won = s.Do("show");
        Assert.Contains("playerTitle: AMY Wins the game!", won);
        Assert.Contains("awardText1: <i>", won);
        Assert.Contains("awardText3: <i>", won);
        Assert.Contains("rematchNo: No   <selected>", s.Do("wait 3", "show"));
        // Rematch Yes: scores cleared and a new game loads straight away.
        Assert.Contains("rematchYes: Yes   <selected>", s.Do("press j1 UI_Left", "show"));
        Assert.Contains("[scene ", s.Do("press j1 UI_Select", "wait 1"));
        s.Do("wait 8");
        Assert.Contains("scores: BOB 0 wins 0 kills; AMY 0 wins 0 kills;", s.Do("show"));
        Assert.True(Host.currentScene >= 3);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void CrateGrenadeBlastKillsAndScoresAndRematchNoReturnsToTheMenu()
    {
        // Custom battle: super crates off and every gun off, so crates drop only the grenade slots; 3 rounds.
        var s = Lobby(2, modeDowns: 4);
        s.Do("Down Right Down Select Down Select Right Select Down Select Left Select Down Select Right Select Down Select Left Select Up Up Up Up Right Select Up Up Up Select"
            .Split(' ').Select(k => "press kb UI_" + k).ToArray());
        StartTwo(s);
        s.Do("wait 5");
        // BOB breaks the crate in the middle, jumps over to its cluster grenades, lobs one at AMY and sets it off beside her.
        s.Do("press j1 Primary", "wait 0.3", "press j1 Primary", "wait 0.3", "press j1 Primary", "wait 2");
        Assert.Contains("Cluster Grenade (-2.0, 6.8)", s.Do("show"));
        s.Do("axis j1 L_Horizontal 1", "wait 0.4", "hold j1 Jump", "wait 0.4", "release j1 Jump", "hold j1 Jump", "wait 0.4", "release j1 Jump", "wait 0.8", "axis j1 L_Horizontal 0", "wait 0.5");
        Assert.Contains("BOB at (-1.40, 6.95) alive, 3 Cluster grenades", s.Do("show"));
        s.Do("axis j1 R_Horizontal 1", "axis j1 R_Vertical 1", "hold j1 Secondary", "wait 0.5", "release j1 Secondary", "wait 1.7");
        string thrown = s.Do("show");
        Assert.Contains("2 Cluster grenades", thrown);
        Assert.Contains("ClusterGrenade (11.6, 6.7)", thrown);
        Assert.Contains("player 2 AMY at (13.00, 6.95) alive", thrown);
        s.Do("press j1 Secondary");
        Assert.DoesNotContain("player 2 AMY", s.Do("show"));
        Assert.Equal(1, Find<StatsManager>().gameStats.First(g => g.playerNumber == 1).numberOfDeathsByExplosive);
        s.Do("wait 4");
        Assert.Equal(1, Gm.players[0].roundWins);
        // Rounds 2 and 3: AMY walks off into the water; BOB wins the game, and Rematch No goes back to the menu.
        s.Do("wait 6", "axis j2 L_Horizontal 1", "wait 4", "axis j2 L_Horizontal 0", "wait 9", "axis j2 L_Horizontal 1", "wait 4", "axis j2 L_Horizontal 0", "wait 3");
        Assert.Contains("playerTitle: BOB Wins the game!", s.Do("show"));
        Assert.Contains("rematchNo: No   <selected>", s.Do("wait 3", "show"));
        s.Do("press j1 UI_Select", "wait 2");
        Assert.Equal(1, Host.currentScene);
        Assert.Contains("imageSingle [singlePlayerOn]", s.Do("show"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void PauseMenuResumesAndQuitsWithYesNoAndHudShowsPlayers()
    {
        var s = TwoPlayerMatch();
        string hud = s.Do("show");
        Assert.Contains("P1Name: BOB", hud);
        Assert.Contains("P2Name: AMY", hud);
        Assert.Contains("P1Ammo: ∞", hud);
        Assert.Contains("P2Grenade1 [grenadeNormalSprite]", hud);
        Assert.Contains("RoundTimer: 6", hud);
        Assert.Contains("P3Panel [UIPanelOff]", hud);
        // Players spawn with three grenades: BOB throws one with no crate, and its HUD slot empties.
        string thrown = s.Do("axis j1 R_Horizontal 1", "hold j1 Secondary", "wait 0.5", "release j1 Secondary", "axis j1 R_Horizontal 0", "wait 0.5", "show");
        Assert.Contains("BOB at (-14.00, 6.95) alive, 2 Normal grenades", thrown);
        Assert.Contains("P1Grenade3 [grenadeEmptySprite]", thrown);
        Assert.Contains("NormalGrenade (", thrown);
        string paused = s.Do("press j1 Start", "show");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("PauseResume [Resume_On]", paused);
        Assert.DoesNotContain("P1Name", paused);
        s.Do("press j1 Start");
        Assert.Equal(1f, Time.timeScale);
        // Quit, then No: back to the pause list; Quit, Left to Yes, Select: the main menu.
        s.Do("press j2 Start", "press j2 UI_Down", "press j2 UI_Select");
        Assert.Contains("PauseNo: No   <selected>", s.Do("show"));
        Assert.Contains("PauseQuit [Quit_On]", s.Do("press j2 UI_Select", "show"));
        s.Do("press j2 UI_Select", "press j2 UI_Left", "press j2 UI_Select", "wait 1");
        Assert.Equal(1, Host.currentScene);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void HudGreysTheDeadPlayersOwnPanelAndKeepsRefreshingTheOthers()
    {
        Match(4, 4);
        var ui = Find<UIManager>();
        // Player 2 dies, then player 4: the panels greyed are theirs, and player 4's death leaves player 3's panel lit.
        Session.PlayerNo(1).Die();
        Host.Step();
        Session.PlayerNo(3).Die();
        Host.Step();
        Assert.Equal(ui.UIPanelOff, ui.uiPlayer[1].panel.sprite);
        Assert.Equal(ui.UIPanelOff, ui.uiPlayer[3].panel.sprite);
        Assert.NotEqual(ui.UIPanelOff, ui.uiPlayer[2].panel.sprite);
        Assert.False(ui.uiPlayer[3].itemHolder.activeSelf);
        Assert.True(ui.uiPlayer[2].itemHolder.activeSelf);
        // After a death shortens the list, the highest-numbered living player's ammo is still shown.
        Match(4, 4);
        ui = Find<UIManager>();
        Session.PlayerNo(1).Die();
        Host.Step();
        Session.PlayerNo(3).GetComponent<GunController>().currentAmmo = 7;
        Host.Step();
        Assert.Equal("7", ui.uiPlayer[3].bullets.text);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void MatchRulesBounceFireHeadStompAndBarrels()
    {
        var s = TwoPlayerMatch();
        Player bob = Session.PlayerNo(0), amy = Session.PlayerNo(1);

        // Walking into a barrel pushes it.
        var barrel = Object.Instantiate(Prefabs.barrel, bob.transform.position + new Vector3(1f, 0, 0), Quaternion.identity);
        s.Do("wait 0.5");
        float x = barrel.transform.position.x;
        s.Do("axis j1 L_Horizontal 1", "wait 1", "axis j1 L_Horizontal 0");
        Assert.True(barrel.transform.position.x > x + 0.2f, "barrel at " + barrel.transform.position.x + ", was " + x);
        // A barrel's blast and a grenade's throw a weapon pickup away from them.
        var pickup = Object.Instantiate(Prefabs.weapons[2], new Vector3(0, 30, 0), Quaternion.identity).GetComponent<Rigidbody2D>();
        var blast = Object.Instantiate(Prefabs.barrel, new Vector3(-1, 30, 0), Quaternion.identity).GetComponent<ExplosiveObject>();
        s.Do("frames 1");
        blast.Explode();
        s.Do("frames 1");
        Assert.True(pickup.velocity.x > 0);
        Object.Instantiate(Prefabs.normalGrenade, pickup.transform.position + new Vector3(-1, 0, 0), Quaternion.identity).GetComponent<Explosive>().DoImmediateExplode();
        s.Do("frames 1");
        Assert.True(pickup.velocity.x > 10);

        // A pooled bounce bullet starts with no bounces counted.
        var bullet = Find<PoolManager>().GetBounceBullet(15, 0).GetComponent<Bullet>();
        FieldInfo bounces = typeof(Bullet).GetField("bounceCount", BindingFlags.NonPublic | BindingFlags.Instance);
        bounces.SetValue(bullet, 5);
        bullet.UseBullet(new Vector2(0, 20), Quaternion.identity, 0);
        Assert.Equal(0, bounces.GetValue(bullet));
        // Its flight ends (a hit) and it is fired again 3 s in: the first flight's 5 s timeout leaves the new one flying.
        s.Do("wait 3");
        bullet.travelling = false;
        bullet.UseBullet(new Vector2(0, 20), Quaternion.identity, 0);
        s.Do("wait 2.5");
        Assert.True(bullet.travelling);

        // A burning player sets the one it touches burning for 3 s, not dead on the next frame.
        bob.GetComponent<FlameDamage>().SetOnFire();
        typeof(FlameDamage).GetMethod("OnTriggerEnter2D", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bob.GetComponent<FlameDamage>(), new object[] { amy.GetComponent<Collider2D>() });
        s.Do("frames 5");
        Assert.True(amy.GetComponent<FlameDamage>().flames.isPlaying);
        Assert.False(amy.isDead);
        bob.GetComponent<FlameDamage>().Reset();
        amy.GetComponent<FlameDamage>().Reset();

        // A player falling onto the middle of a narrow head is caught by the centre ray and kills it.
        amy.GetComponent<BoxCollider2D>().size = new Vector2(0.1f, 0.9f);
        bob.transform.position = amy.transform.position + new Vector3(0, 0.93f, 0);
        bob.velocity = new Vector3(0, -1, 0);
        s.Do("frames 1");
        Assert.True(amy == null || amy.isDead);

        Assert.Empty(Host.errors);
    }

    [Fact]
    public void FallingObjectsAndFallingCratesCrushThePlayerBelow()
    {
        var s = Match(3, 3);
        var stats = Find<StatsManager>();
        int before = stats.saveData.numberOfEnvironmentKills;
        Player bob = Session.PlayerNo(0), amy = Session.PlayerNo(1), joe = Session.PlayerNo(2);
        // A shot icicle drops from above player 1; a crate falls from above player 2; player 3 stays clear.
        var icicle = Find<FallingObject>();
        icicle.transform.position = bob.transform.position + new Vector3(0, 3, 0);
        icicle.TriggerFall();
        s.Do("frames 1");
        var body = icicle.GetComponent<Rigidbody2D>();
        body.velocity = new Vector2(0, body.velocity.y);
        Find<Crate>().transform.position = amy.transform.position + new Vector3(0, 3, 0);
        s.Do("wait 1.5");
        Assert.True(bob.isDead);
        Assert.True(amy.isDead);
        Assert.False(joe.isDead);
        Assert.Equal(before + 2, stats.saveData.numberOfEnvironmentKills);
    }
}
