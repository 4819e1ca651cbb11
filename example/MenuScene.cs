/*
 * Builds the main menu in code: a tagged camera, a root canvas, and a MainMenuManager whose panel,
 * image and label fields each point at a freshly made UI object created through the Scenes
 * helpers. Each helper method makes one panel family and assigns its fields. The challenge grid
 * also reads any SinglePlayerManager already present. Placeholders.Fill then supplies whatever was
 * left unset, and the starting selection sprites are assigned only after it, since they are read
 * from the manager's sprite fields.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>Build index 1: the main menu with every panel MainMenuManager opens, the lobby panels and the loading screen.</summary>
public static class MenuScene
{
    public static void Build()
    {
        var camera = new GameObject("Main Camera");
        // The MainCamera tag is what Camera.main looks up.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        var canvas = Scenes.Panel("Canvas", null, true);
        canvas.AddComponent<Canvas>();
        Transform c = canvas.transform;

        var go = new GameObject("MainMenuManager");
        go.AddComponent<AudioSource>();
        var m = go.AddComponent<MainMenuManager>();
        m.versionInfo = "v1.0.0";

        // Main: the six entries are images; which one shows its On sprite is the selection.
        m.MenuMain = Scenes.Panel("MenuMain", c, true);
        Transform p = m.MenuMain.transform;
        m.imageSingle = Scenes.Img("imageSingle", p);
        m.imageMulti = Scenes.Img("imageMulti", p);
        m.imageOptions = Scenes.Img("imageOptions", p);
        m.imageTutorial = Scenes.Img("imageTutorial", p);
        m.imageCredits = Scenes.Img("imageCredits", p);
        m.imageQuit = Scenes.Img("imageQuit", p);
        // Parented to the canvas, not to MenuMain.
        m.versionText = Scenes.Label("versionText", c, "");

        m.MenuSingleplayer = Scenes.Panel("MenuSingleplayer", c, false);
        m.imageSingleChallenge = Scenes.Img("imageSingleChallenge", m.MenuSingleplayer.transform);
        m.imageSingleTurkey = Scenes.Img("imageSingleTurkey", m.MenuSingleplayer.transform);

        BuildChallengeGrid(m, c);

        m.MenuMultiplayer = Scenes.Panel("MenuMultiplayer", c, false);
        p = m.MenuMultiplayer.transform;
        m.imageClassicDeathmatch = Scenes.Img("imageClassicDeathmatch", p);
        m.imageTeamDeathmatch = Scenes.Img("imageTeamDeathmatch", p);
        m.imageCaptureTheFlag = Scenes.Img("imageCaptureTheFlag", p);
        m.imageTurkeyHunt = Scenes.Img("imageTurkeyHunt", p);
        m.imageCustomBattle = Scenes.Img("imageCustomBattle", p);

        BuildOptions(m, c);

        m.MenuCredits = Scenes.Panel("MenuCredits", c, false);
        Scenes.Label("credits", m.MenuCredits.transform, "Credits");

        m.MenuTutorial = Scenes.Panel("MenuTutorial", c, false);
        Scenes.Label("tutorialText", m.MenuTutorial.transform, "Loading tutorial...");

        m.MenuCustomisation = Scenes.Panel("MenuCustomisation", c, false);
        m.customScreenStatusText = Scenes.Label("customScreenStatusText", m.MenuCustomisation.transform, "Waiting for players...");
        // Eight panels, one per player slot that Content.FillGameManager creates.
        m.playerPanels = new PlayerCustomisationPanel[8];
        for (int i = 0; i < m.playerPanels.Length; i++) m.playerPanels[i] = BuildPlayerPanel(i, m.MenuCustomisation.transform);

        BuildCustomGame(m, c);
        BuildLoadingScreen(m, c);

        // Sprites, sounds and anything else left unset get blank placeholders, then the first entry of each list is selected.
        Placeholders.Fill(m);
        // These reads must come after Placeholders.Fill, or a sprite field could be read before it
        // is filled.
        m.imageSingle.sprite = m.singlePlayerOn;
        m.imageMulti.sprite = m.multiplayerOff;
        m.imageOptions.sprite = m.optionsOff;
        m.imageTutorial.sprite = m.tutorialOff;
        m.imageCredits.sprite = m.creditsOff;
        m.imageQuit.sprite = m.quitOff;
        m.imageSingleChallenge.sprite = m.singleChallengeOn;
        m.imageSingleTurkey.sprite = m.singleTurkeyOff;
        m.imageClassicDeathmatch.sprite = m.classicDeathmatchOn;
        m.imageTeamDeathmatch.sprite = m.teamDeathmatchOff;
        m.imageCaptureTheFlag.sprite = m.captureTheFlagOff;
        m.imageTurkeyHunt.sprite = m.turkeyHuntOff;
        m.imageCustomBattle.sprite = m.customBattleOff;
        // Relies on BuildCustomGame having set all ten weapon images, and each image starts with
        // the unselected-On panel sprite.
        foreach (Image gun in new[] { m.c_assaultRifle, m.c_shotgun, m.c_spreadCannon, m.c_minigun, m.c_flamethrower, m.c_rocketLauncher, m.c_bounceRifle, m.c_sniperRifle, m.c_TripleShotRifle, m.c_gaussRifle })
            gun.sprite = m.c_panel_unSelected_On;
    }

    /// <summary>One cell per challenge level (SinglePlayerManager.levelSetup), in rows of five; the arrows wrap.</summary>
    static void BuildChallengeGrid(MainMenuManager m, Transform c)
    {
        m.MenuSingleChallenge = Scenes.Panel("MenuSingleChallenge", c, false);
        var sp = Object.FindObjectOfType<SinglePlayerManager>();
        // Uses one cell per entry of an existing SinglePlayerManager's levelSetup. With no
        // manager, no setup or an empty one, it falls back to five cells.
        int n = sp != null && sp.levelSetup != null && sp.levelSetup.Length > 0 ? sp.levelSetup.Length : 5;
        const int columns = 5;
        m.challengeLevels = new MainMenuManager.ChallengeLevels[n];
        for (int i = 0; i < n; i++)
        {
            // Cells and labels are numbered from 1, so cell i = 0 is challenge1 with the text
            // Level 1.
            var cell = Scenes.Img("challenge" + (i + 1), m.MenuSingleChallenge.transform);
            // Neighbours wrap modulo n, and adding n * columns keeps up non-negative. With four
            // cells, cell 0 gets up 3, down 1, left 3 and right 1, because a five-column step
            // wraps around the four cells. With twelve cells, cell 2 gets up 9 and down 7.
            m.challengeLevels[i] = new MainMenuManager.ChallengeLevels
            {
                spriteRenderer = cell,
                labelText = Scenes.Label("challenge" + (i + 1) + "Label", cell.transform, "Level " + (i + 1)),
                up = (i - columns + n * columns) % n,
                down = (i + columns) % n,
                left = (i - 1 + n) % n,
                right = (i + 1) % n,
            };
        }
    }

    static void BuildOptions(MainMenuManager m, Transform c)
    {
        // Two child groups are made: o_mainSelection with one label per setting plus the apply and
        // return entries, and the o_confirm dialog with its question and its Yes and No labels.
        m.MenuOptions = Scenes.Panel("MenuOptions", c, false);
        m.o_mainSelection = Scenes.Panel("o_mainSelection", m.MenuOptions.transform, true);
        Transform p = m.o_mainSelection.transform;
        m.o_screenRes = Scenes.Label("o_screenRes", p, "");
        m.o_screenMode = Scenes.Label("o_screenMode", p, "");
        m.o_vsync = Scenes.Label("o_vsync", p, "");
        m.o_sfxVol = Scenes.Label("o_sfxVol", p, "");
        m.o_musicVol = Scenes.Label("o_musicVol", p, "");
        m.o_mouseKey = Scenes.Label("o_mouseKey", p, "");
        m.o_applySettings = Scenes.Label("o_applySettings", p, "Apply Settings");
        m.o_returnToMain = Scenes.Label("o_returnToMain", p, "Return to Main Menu");
        m.o_confirm = Scenes.Panel("o_confirm", m.MenuOptions.transform, false);
        Scenes.Label("o_confirmQuestion", m.o_confirm.transform, "Apply these settings?");
        m.o_confirmYes = Scenes.Label("o_confirmYes", m.o_confirm.transform, "Yes");
        m.o_confirmNo = Scenes.Label("o_confirmNo", m.o_confirm.transform, "No");
    }

    static PlayerCustomisationPanel BuildPlayerPanel(int i, Transform parent)
    {
        // The P-number prefix keeps object names unique across the eight panels, so i = 2 gives
        // names such as P3.statusText.
        string n = "P" + (i + 1) + ".";
        var panel = Scenes.Panel("PlayerPanel" + (i + 1), parent, true).AddComponent<PlayerCustomisationPanel>();
        Transform t = panel.transform;
        // Only the join prompt's GameObject is kept, not its Text.
        panel.startText = Scenes.Label(n + "startText", t, "Press any button to join").gameObject;
        panel.panelHolder = Scenes.Panel(n + "panelHolder", t, false);
        // Everything but the join prompt hangs under panelHolder. The head sprite and player
        // arrows sit in playerSpriteHolder, and the team and name widgets sit in their own
        // holders.
        Transform h = panel.panelHolder.transform;
        panel.statusText = Scenes.Label(n + "statusText", h, "");
        panel.controllerText = Scenes.Label(n + "controllerText", h, "");
        panel.playerSpriteHolder = Scenes.Panel(n + "playerSpriteHolder", h, true);
        panel.headSprite = Scenes.Img(n + "headSprite", panel.playerSpriteHolder.transform);
        panel.playerArrowLeft = Scenes.Label(n + "playerArrowLeft", panel.playerSpriteHolder.transform, "<");
        panel.playerArrowRight = Scenes.Label(n + "playerArrowRight", panel.playerSpriteHolder.transform, ">");
        panel.teamHolder = Scenes.Panel(n + "teamHolder", h, false);
        panel.teamText = Scenes.Label(n + "teamText", panel.teamHolder.transform, "");
        panel.teamArrowLeft = Scenes.Label(n + "teamArrowLeft", panel.teamHolder.transform, "<");
        panel.teamArrowRight = Scenes.Label(n + "teamArrowRight", panel.teamHolder.transform, ">");
        panel.nameHolder = Scenes.Panel(n + "nameHolder", h, false);
        panel.nameText = Scenes.Label(n + "nameText", panel.nameHolder.transform, "");
        panel.nameArrow1 = Scenes.Label(n + "nameArrow1", panel.nameHolder.transform, "^");
        panel.nameArrow2 = Scenes.Label(n + "nameArrow2", panel.nameHolder.transform, "^", false);
        panel.nameArrow3 = Scenes.Label(n + "nameArrow3", panel.nameHolder.transform, "^", false);
        // Whatever Placeholders.Fill returns for this panel is what the caller stores in
        // playerPanels.
        return Placeholders.Fill(panel);
    }

    static void BuildCustomGame(MainMenuManager m, Transform c)
    {
        m.MenuCustomGame = Scenes.Panel("MenuCustomGame", c, false);
        Transform p = m.MenuCustomGame.transform;
        m.c_weaponChoice = Scenes.Label("c_weaponChoice", p, "");
        m.c_superChoice = Scenes.Label("c_superChoice", p, "");
        // guns holds display names and fields holds object names, and entry i of each names the
        // same weapon. The images made in this order are assigned to the c_ fields by index below,
        // so all three orders must change together.
        string[] guns = { "Assault Rifle", "Shotgun", "Spread Cannon", "Minigun", "Flamethrower", "Rocket Launcher", "Bounce Rifle", "Sniper Rifle", "Triple Shot Rifle", "Gauss Rifle" };
        var images = new Image[guns.Length];
        m.c_weaponNames = new Text[guns.Length];
        string[] fields = { "c_assaultRifle", "c_shotgun", "c_spreadCannon", "c_minigun", "c_flamethrower", "c_rocketLauncher", "c_bounceRifle", "c_sniperRifle", "c_TripleShotRifle", "c_gaussRifle" };
        for (int i = 0; i < guns.Length; i++)
        {
            images[i] = Scenes.Img(fields[i], p);
            // Each name label is a child of its weapon image.
            m.c_weaponNames[i] = Scenes.Label(fields[i] + "Name", images[i].transform, guns[i]);
        }
        m.c_assaultRifle = images[0]; m.c_shotgun = images[1]; m.c_spreadCannon = images[2]; m.c_minigun = images[3];
        m.c_flamethrower = images[4]; m.c_rocketLauncher = images[5]; m.c_bounceRifle = images[6]; m.c_sniperRifle = images[7];
        m.c_TripleShotRifle = images[8]; m.c_gaussRifle = images[9];
        m.c_environment = Scenes.Label("c_environment", p, "");
        m.c_rounds = Scenes.Label("c_rounds", p, "");
        m.c_gameType = Scenes.Label("c_gameType", p, "");
        m.c_suddenDeath = Scenes.Label("c_suddenDeath", p, "");
        m.c_roundTimer = Scenes.Label("c_roundTimer", p, "");
        m.c_startGame = Scenes.Label("c_startGame", p, "Start Game");
        // Selection starts on the first row, the weapon choice.
        m.c_currentSelection = m.c_weaponChoice;
        // The order of each list matches the cases in MainMenuManager.SetCustomGameOptions.
        m.c_weaponsText = new[] { "All Weapons", "Guns Only", "Grenades Only" };
        m.c_superWeaponsText = new[] { "Super Crates On", "Super Crates Off" };
        m.c_environmentText = new[] { "Random", "Jungle", "Forest", "Snow", "Desert", "City" };
        m.c_roundText = new[] { "3", "5", "7", "10" };
        m.c_gameTypeText = new[] { "Classic Deathmatch", "Team Deathmatch", "Capture the Flag" };
        m.c_deathmatchText = new[] { "On", "Off" };
        m.c_roundTimerText = new[] { "30", "60", "120", "180", "300" };
    }

    static void BuildLoadingScreen(MainMenuManager m, Transform c)
    {
        m.MenuLoadingScreen = Scenes.Panel("MenuLoadingScreen", c, false);
        // The LoadingScreen component sits on the loading panel itself, with its texts and the
        // tutorial panel as children.
        var l = m.MenuLoadingScreen.AddComponent<LoadingScreen>();
        l.mainText = Scenes.Label("mainText", m.MenuLoadingScreen.transform, "");
        l.ready = Scenes.Label("ready", m.MenuLoadingScreen.transform, "Press any button to start", false);
        l.loadingMessage = new[]
        {
            "Tip: jump on a head to take it off.",
            "Tip: golden crates hold super weapons.",
            "Tip: water is deadly, stay dry.",
            "Tip: grenades bounce off walls.",
        };
        // The challenge instructions live in their own child panel of the loading screen.
        l.tutorialSinglePlayerChallenge = Scenes.Panel("tutorialSinglePlayerChallenge", m.MenuLoadingScreen.transform, false);
        Scenes.Label("tutorialSinglePlayerChallengeText", l.tutorialSinglePlayerChallenge.transform, "Clear every target as fast as you can, with as few shots and deaths as you can.");
        // Fill runs last, once every field set here is in place.
        Placeholders.Fill(l);
    }
}
