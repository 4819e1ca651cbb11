/*
 * Drives a scripted game Session through boot, the main menu, options and the first levels by
 * sending input steps and reading back its text dump of the screen. Each `Do` call runs its steps
 * in order and returns what any "show" step printed. Assertions also read static state:
 * `Host.currentScene`, `Host.errors` and `Application.quitRequested`. A new Session given an
 * earlier session's `DataPath` starts again over the same saved files, which is how the restart
 * checks run.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1, 2, 3 and 18: boot, main menu, options with saved settings, music.</summary>
public class MenuTests
{
    [Fact]
    public void BootShowsDevMessageOnlyOnFirstRunThenReachesMenu()
    {
        // A fresh Session gets its own data folder, so the dev message shows on this first boot.
        var first = new Session();
        Assert.Contains("devMessage", first.Do("wait 6", "show"));
        first.Do("press kb UI_Select", "wait 9");
        Assert.Equal(1, Host.currentScene);

        // This reuses the first run's folder, so boot skips the dev message and the disclaimer
        // alone leads to scene 1 without any press.
        var second = new Session(dataPath: first.DataPath);
        string boot = second.Do("wait 6", "show");
        Assert.DoesNotContain("devMessage", boot);
        Assert.Contains("disclaimer", boot);
        second.Do("wait 6");
        Assert.Equal(1, Host.currentScene);
    }

    [Fact]
    public void MainMenuMovesOpensCreditsPlaysMusicAndQuits()
    {
        var s = new Session().ToMenu();
        string menu = s.Do("show");
        Assert.Contains("imageSingle [singlePlayerOn]", menu);
        Assert.Contains("Controllers Detected: Joystick 1, Joystick 2, Joystick 3, Joystick 4", menu);
        // The joystick list must end at Joystick 4, with no separator after the last name.
        Assert.DoesNotContain("Joystick 4, ", menu);
        Assert.Contains("music: Music_Menu", menu);
        Assert.Contains("imageMulti [multiplayerOn]", s.Do("press kb UI_Down", "show"));
        Assert.Contains("imageSingle [singlePlayerOn]", s.Do("press kb UI_Up", "show"));
        // Up from the top entry wraps to Quit, and one more Up reaches Credits.
        Assert.Contains("imageQuit [quitOn]", s.Do("press kb UI_Up", "show"));
        Assert.Contains("imageCredits [creditsOn]", s.Do("press kb UI_Up", "show"));
        Assert.Contains("credits", s.Do("press kb UI_Select", "show"));
        Assert.Contains("imageCredits [creditsOn]", s.Do("press kb UI_Cancel", "show"));
        // Down from Credits returns to Quit, so Select requests the quit.
        s.Do("press kb UI_Down", "press kb UI_Select");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void OptionsApplySavesAndRestoreAfterRestart()
    {
        var s = new Session().ToMenu();
        // Options, then screen mode, vsync, sfx volume and mouse control one step each, then Apply and Yes.
        s.Do("press kb UI_Down", "press kb UI_Down", "press kb UI_Select", "press kb UI_Down");
        Assert.Contains("o_screenMode: < Windowed >", s.Do("press kb UI_Right", "show"));
        s.Do("press kb UI_Down", "press kb UI_Right",
             "press kb UI_Down", "press kb UI_Left", "press kb UI_Left");
        Assert.Contains("o_mouseKey: < Keyboard & Mouse >", s.Do("press kb UI_Down", "press kb UI_Down", "press kb UI_Right", "show"));
        // After Select on Apply, the confirmation prompt opens.
        Assert.Contains("Apply these settings?", s.Do("press kb UI_Down", "press kb UI_Select", "show"));
        // Left moves the confirmation's choice to Yes before Select.
        string applied = s.Do("press kb UI_Left", "press kb UI_Select", "show");
        Assert.Contains("windowed, vSyncCount 1, SFXvol -1.9 dB", applied);
        // Switching player 1 to keyboard and mouse leaves Joystick 1 to player 2.
        Assert.Contains("joysticks: P2=Joystick 1;", applied);
        Assert.True(File.Exists(Path.Combine(s.DataPath, "save_o.dat")));

        var again = new Session(dataPath: s.DataPath);
        // A wait of 13 seconds reaches the menu with no input, because this data folder already
        // skips the dev message.
        again.Do("wait 13");
        Assert.Equal(1, Host.currentScene);
        string restored = again.Do("show");
        Assert.Contains("windowed, vSyncCount 1, SFXvol -1.9 dB", restored);
        Assert.Contains("joysticks: P2=Joystick 1;", restored);

        // In the tutorial player 1 aims at the mouse: up-right at the top right corner, down at the bottom middle.
        again.Do("press kb UI_Down", "press kb UI_Down", "press kb UI_Down", "press kb UI_Select", "wait 2");
        // The gun's right vector is its aim direction, read after each mouse move.
        Transform gun = Object.FindObjectOfType<PlayerSpriteRotator>().gun.transform;
        again.Do("mouse 1920 1080");
        Assert.True(gun.right.x > 0 && gun.right.y > 0, "aim " + gun.right);
        again.Do("mouse 960 0");
        Assert.True(gun.right.x > 0 && gun.right.y < 0, "aim " + gun.right);
    }

    [Fact]
    public void LevelPlaysItsEnvironmentThemeQuieterWhilePaused()
    {
        var s = new Session().ToMenu();
        s.Do("press kb UI_Down", "press kb UI_Down", "press kb UI_Down", "press kb UI_Select", "wait 5");
        Assert.Equal(2, Host.currentScene);
        Assert.Contains("music: Music_Jungle (volume 1.0)", s.Do("show"));
        // Start pauses the level, dropping the music to 0.3, and pressing it again restores 1.0.
        Assert.Contains("music: Music_Jungle (volume 0.3)", s.Do("press kb Start", "show"));
        Assert.Contains("music: Music_Jungle (volume 1.0)", s.Do("press kb Start", "show"));
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void LoadingScreenPromptWaitsForTheNewLevelToLoad()
    {
        var s = new Session().ToMenu();
        // Single player, Turkey: the loading screen opens with the level's load.
        s.Do("press kb UI_Select", "press kb UI_Down", "hold kb UI_Select", "frames 6");
        Assert.DoesNotContain("ready:", s.Do("show"));
        // Four more frames (ten in all) are enough for the level to finish loading and the ready
        // prompt to appear.
        Assert.Contains("ready: Press any button to start", s.Do("frames 4", "show"));
    }
}
