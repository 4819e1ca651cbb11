/*
 * Sets up the first scene in code: a bare camera, the game-wide managers, the score screen, the
 * music player and the startup animation. PersistentGameManager is filled from Content first,
 * given a generated mixer if it still has none, and then passed to Placeholders.Fill. Most other
 * managers follow the same pattern: explicit setup, then Placeholders.Fill. BuildScoreScreen
 * relies on the generic Panel helper, which builds its team, player and turkey panels by matching
 * field types.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>Build index 0: the managers that survive loads, the score screen and the startup animation.</summary>
public static class BootScene
{
    /// <summary>
    /// Build order: the game manager first, then the level loader, score screen and music, then the
    /// remaining managers, with the startup animation last.
    /// </summary>
    public static void Build()
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        var gm = new GameObject("PersistentGameManager").AddComponent<PersistentGameManager>();
        Content.FillGameManager(gm);
        // A placeholder mixer is made only when Content did not assign one, and before Fill runs.
        if (gm.mainMixer == null) gm.mainMixer = (AudioMixer)Placeholders.MakeAsset(typeof(AudioMixer), "MainMixer");
        Placeholders.Fill(gm);

        new GameObject("LevelLoader").AddComponent<LevelLoader>();
        BuildScoreScreen();
        BuildMusic();
        Placeholders.Fill(new GameObject("StatsManager").AddComponent<StatsManager>());

        var sp = new GameObject("SinglePlayerManager").AddComponent<SinglePlayerManager>();
        Content.FillSinglePlayerManager(sp);
        Placeholders.Fill(sp);

        Placeholders.Fill(new GameObject("SaveGameManager").AddComponent<SaveGameManager>());
        Placeholders.Fill(new GameObject("SteamIntegration").AddComponent<SteamIntegration>());
        // The collectables the levels hold (ids "collectable_01".."collectable_20"), none collected.
        var cm = new GameObject("CollectableManager").AddComponent<CollectableManager>();
        // Twenty entries, each with only an id set.
        cm.saveData = new CollectableManager.SaveData { collectable = new CollectableManager.Collectable[20] };
        // Index 0 gets "collectable_01" and index 19 gets "collectable_20", the same format Arena
        // gives challenge c's collectable, so that id sits at index c.
        for (int i = 0; i < 20; i++) cm.saveData.collectable[i] = new CollectableManager.Collectable { id = "collectable_" + (i + 1).ToString("00") };
        Placeholders.Fill(cm);
        Placeholders.Fill(new GameObject("Leaderboard").AddComponent<Leaderboard>());
        BuildStartupAnimation();
    }

    static void BuildStartupAnimation()
    {
        var go = new GameObject("StartupAnimation");
        go.AddComponent<SpriteRenderer>();
        var anim = go.AddComponent<StartupAnimation>();
        // Twelve frames, splash_00 to splash_11, each a placeholder sprite.
        anim.startAnimation = new Sprite[12];
        for (int i = 0; i < anim.startAnimation.Length; i++)
            anim.startAnimation[i] = (Sprite)Placeholders.MakeAsset(typeof(Sprite), "splash_" + i.ToString("00"));

        // The startup canvas has no parent; its developer message, disclaimer and tutorial screen
        // panels start inactive.
        var canvas = Scenes.Panel("StartupCanvas", null, true);
        canvas.AddComponent<Canvas>();
        anim.devMessage = Scenes.Panel("devMessage", canvas.transform, false);
        Scenes.Label("devMessageText", anim.devMessage.transform, "Developer message (press any button)");
        anim.disclaimer = Scenes.Panel("disclaimer", canvas.transform, false);
        Scenes.Label("disclaimerText", anim.disclaimer.transform, "Disclaimer");
        anim.tutorialScreen = Scenes.Panel("tutorialScreen", canvas.transform, false);
        Placeholders.Fill(anim);
    }

    static void BuildMusic()
    {
        var mm = new GameObject("MusicManager").AddComponent<MusicManager>();
        // Two audio sources are children of the manager: the music source loops, while the sting
        // source keeps the default.
        mm._Music = new GameObject("_Music").AddComponent<AudioSource>();
        mm._Music.transform.SetParent(mm.transform, false);
        mm._Music.loop = true;
        mm._Sting = new GameObject("_Sting").AddComponent<AudioSource>();
        mm._Sting.transform.SetParent(mm.transform, false);

        // One track per MusicChoice value, in the order Enum.GetValues returns them (sorted by
        // value), so musicTracks[i].type is the i-th value and its clip is named Music_ plus the
        // value's name. Stings are built the same way from StingChoice.
        var music = (MusicManager.MusicChoice[])Enum.GetValues(typeof(MusicManager.MusicChoice));
        mm.musicTracks = new MusicManager.MusicTrack[music.Length];
        for (int i = 0; i < music.Length; i++)
            mm.musicTracks[i] = new MusicManager.MusicTrack { type = music[i], track = Scenes.Clip("Music_" + music[i], 120f) };

        var stings = (MusicManager.StingChoice[])Enum.GetValues(typeof(MusicManager.StingChoice));
        mm.stings = new MusicManager.Sting[stings.Length];
        for (int i = 0; i < stings.Length; i++)
            mm.stings[i] = new MusicManager.Sting { type = stings[i], track = Scenes.Clip("Sting_" + stings[i], 2f) };
        Placeholders.Fill(mm);
    }

    static void BuildScoreScreen()
    {
        var go = new GameObject("ScoreScreenManager");
        go.AddComponent<AudioSource>();
        var s = go.AddComponent<ScoreScreenManager>();
        // The score screen's canvas sits on a child panel of the manager; every holder below
        // starts inactive.
        var canvasGo = Scenes.Panel("ScoreCanvas", go.transform, true);
        s.mainCanvas = canvasGo.AddComponent<Canvas>();
        Transform c = canvasGo.transform;

        s.drawHolder = Scenes.Panel("drawHolder", c, false);
        Scenes.Label("drawText", s.drawHolder.transform, "Draw!");

        s.rematchHolder = Scenes.Panel("rematchHolder", c, false);
        Scenes.Label("rematchText", s.rematchHolder.transform, "Rematch?");
        s.rematchYes = Scenes.Label("rematchYes", s.rematchHolder.transform, "Yes");
        s.rematchNo = Scenes.Label("rematchNo", s.rematchHolder.transform, "No");

        s.teamHolder = Scenes.Panel("teamHolder", c, false);
        s.teamTitle = Scenes.Label("teamTitle", s.teamHolder.transform, "", false);
        s.teams = new ScoreScreenManager.UITeam[4];

        s.playerHolder = Scenes.Panel("playerHolder", c, false);
        s.playerTitle = Scenes.Label("playerTitle", s.playerHolder.transform, "", false);
        s.players = new ScoreScreenManager.UIPlayer[8];

        s.turkeyHolder = Scenes.Panel("turkeyHolder", c, false);
        s.turkeyTitle = Scenes.Label("turkeyTitle", s.turkeyHolder.transform, "", false);
        s.turkeys = new ScoreScreenManager.UITurkey[8];

        s.turkeySingleHolder = Scenes.Panel("turkeySingleHolder", c, false);
        s.turkeySingleTitle = Scenes.Label("turkeySingleTitle", s.turkeySingleHolder.transform, "");
        // The title gets a TextColorRandomiser that starts disabled; the challenge title below
        // gets the same.
        s.turkeySingleTitle.gameObject.AddComponent<TextColorRandomiser>().enabled = false;
        s.turkeySingleScore = Scenes.Label("turkeySingleScore", s.turkeySingleHolder.transform, "");
        s.turkeySingleFinish = Scenes.Label("turkeySingleFinish", s.turkeySingleHolder.transform, "");

        s.singleHolder = Scenes.Panel("singleHolder", c, false);
        Transform sh = s.singleHolder.transform;
        s.challengeTitle = Scenes.Label("challengeTitle", sh, "");
        s.challengeTitle.gameObject.AddComponent<TextColorRandomiser>().enabled = false;
        s.deathMedal = Scenes.Img("deathMedal", sh);
        s.deathTarget = Scenes.Label("deathTarget", sh, "");
        s.deathAchieved = Scenes.Label("deathAchieved", sh, "");
        s.deathRecord = Scenes.Label("deathRecord", sh, "");
        s.speedMedal = Scenes.Img("speedMedal", sh);
        s.speedTarget = Scenes.Label("speedTarget", sh, "");
        s.speedAchieved = Scenes.Label("speedAchieved", sh, "");
        s.speedRecord = Scenes.Label("speedRecord", sh, "");
        s.ammoMedal = Scenes.Img("ammoMedal", sh);
        s.ammoTarget = Scenes.Label("ammoTarget", sh, "");
        s.ammoAchieved = Scenes.Label("ammoAchieved", sh, "");
        s.ammoRecord = Scenes.Label("ammoRecord", sh, "");

        s.singleChoice = Scenes.Panel("singleChoice", c, false);
        s.singleRetry = Scenes.Label("singleRetry", s.singleChoice.transform, "Retry");
        s.singleNext = Scenes.Label("singleNext", s.singleChoice.transform, "Next Level");
        s.singleQuit = Scenes.Label("singleQuit", s.singleChoice.transform, "Quit");

        s.awardsHolder = Scenes.Panel("awardsHolder", c, false);
        s.awardText = new Text[3];
        for (int i = 0; i < s.awardText.Length; i++) s.awardText[i] = Scenes.Label("awardText" + (i + 1), s.awardsHolder.transform, "");

        s.bulletAppear = Host.Asset("bulletAppear");

        // Team, player and turkey panels: 10 round bullets (the most rounds a match can have), 20 drumsticks.
        for (int i = 0; i < 4; i++) s.teams[i] = Panel<ScoreScreenManager.UITeam>("team" + (i + 1), s.teamHolder.transform, 10);
        for (int i = 0; i < 8; i++) s.players[i] = Panel<ScoreScreenManager.UIPlayer>("player" + (i + 1), s.playerHolder.transform, 10);
        for (int i = 0; i < 8; i++) s.turkeys[i] = Panel<ScoreScreenManager.UITurkey>("turkey" + (i + 1), s.turkeyHolder.transform, 20);
        // The drumsticks stay shown: the score screen turns them from turkeyOff to turkeyOn.
        s.turkeyOn = Scenes.Sprite("drumstickOn"); s.turkeyOff = Scenes.Sprite("drumstickOff");
        // This undoes Panel's SetActive(false) for the 20 drumstick images of each of the 8 turkey
        // panels.
        foreach (var t in s.turkeys) foreach (Image d in t.drumsticks) { d.sprite = s.turkeyOff; d.gameObject.SetActive(true); }
        Placeholders.Fill(s);
    }

    /// <summary>One score panel: an inactive holder with a name text and a row of inactive images.</summary>
    static T Panel<T>(string name, Transform parent, int images) where T : new()
    {
        // T needs a public parameterless constructor; its public fields are matched by type below.
        var p = new T();
        var holder = Scenes.Panel(name, parent, false);
        var label = Scenes.Label(name + ".namePanel", holder.transform, "");
        var row = new Image[images];
        // Images are named after the panel and numbered from 1, and each is created inactive; a
        // team panel with 10 images gets team1.image1 to team1.image10.
        for (int i = 0; i < images; i++) { row[i] = Scenes.Img(name + ".image" + (i + 1), holder.transform); row[i].gameObject.SetActive(false); }
        // Public fields are matched by exact type: every GameObject field gets the holder, every
        // Text field the name label and every Image[] field the row. Fields of other types keep
        // their defaults, and two fields of the same type would share the same object.
        foreach (var f in typeof(T).GetFields())
        {
            if (f.FieldType == typeof(GameObject)) f.SetValue(p, holder);
            else if (f.FieldType == typeof(Text)) f.SetValue(p, label);
            else if (f.FieldType == typeof(Image[])) f.SetValue(p, row);
        }
        return p;
    }
}
