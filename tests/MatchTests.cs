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
    static Player PlayerNo(int n) { return Object.FindObjectsOfType<Player>().First(p => p.playerNumber == n); }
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
        Assert.Equal("Pirate", PlayerNo(1).GetComponent<PlayerAnimator>().head);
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
        s.Do("press kb UI_Select");
        var gm = Gm;
        Assert.Equal(PersistentGameManager.WeaponsAllowed.GunsOnly, gm.weaponsAllowed);
        Assert.False(gm.allowGoldenCrates);
        Assert.False(gm.weapons[2].isAllowed);
        Assert.True(gm.weapons[3].isAllowed);
        Assert.Contains("customScreenStatusText: Waiting for players...", s.Do("show"));
        Assert.Empty(Host.errors);
    }
}
