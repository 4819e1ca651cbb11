/*
 * Writes a text snapshot of the running scene to a TextWriter, starting with the current scene
 * number and then one indented line per thing it finds by searching the scene for known component
 * types. Show goes through UI labels and images, menu settings and stats, splash and music, level
 * objects, players and scores. It hands capture-the-flag and sudden-death objects to
 * ShowMatchObjects and each player's weapons to Arms. Each section checks for null or for empty
 * results, so a scene without that kind of object just leaves its line out. The class only reads
 * the scene; its one field is the colour used to recognise a selected label.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The text view: what a player would see, as lines.</summary>
public static class View
{
    /// <summary>
    /// Highlight colour of a selected label; IsOrange compares only its red, green and blue
    /// channels against it.
    /// </summary>
    static readonly Color32 orange = new Color32(255, 142, 0, 255);

    public static void Show(TextWriter o)
    {
        o.WriteLine("scene " + Host.currentScene);
        foreach (Text t in Object.FindObjectsOfType<Text>())
        {
            // Labels that are disabled or have no text are skipped. FindObjectsOfType also leaves
            // out inactive objects, so hidden panels print nothing.
            if (!t.enabled || string.IsNullOrEmpty(t.text)) continue;
            // An orange label is tagged as selected and a label equal to Color.red is tagged red;
            // any other colour adds no tag.
            o.WriteLine("  " + t.gameObject.name + ": " + t.text + (IsOrange(t.color) ? "   <selected>" : t.color == Color.red ? "   <red>" : ""));
        }
        // Menus whose selection is "which sprite is shown": the image and its sprite.
        foreach (Image i in Object.FindObjectsOfType<Image>())
            if (i.enabled && i.sprite != null)
                o.WriteLine("  " + i.gameObject.name + " [" + i.sprite.name + "]");

        var gm0 = Object.FindObjectOfType<PersistentGameManager>();
        // This block needs a MainMenuManager, so settings, stats and achievements print only while
        // the menu is loaded and the game manager has a mixer.
        if (Object.FindObjectOfType<MainMenuManager>() != null && gm0 != null && gm0.mainMixer != null)
        {
            // What the options apply: screen, vsync, mixer levels and who holds which joystick.
            gm0.mainMixer.GetFloat("SFXvol", out float sfx);
            gm0.mainMixer.GetFloat("MusicVol", out float mus);
            string pads = "";
            // Joysticks are listed per player with a 1-based number, so a first player holding one
            // pad adds " P1=" plus the pad name and a semicolon.
            for (int i = 0; i < Rewired.ReInput.players.playerCount; i++)
                foreach (var j in Rewired.ReInput.players.GetPlayer(i).controllers.Joysticks) pads += " P" + (i + 1) + "=" + j.name + ";";
            // Mixer levels print with one decimal, so -80 becomes "-80.0 dB".
            o.WriteLine("  settings: " + Screen.width + " x " + Screen.height + (Screen.fullScreen ? " fullscreen" : " windowed") + ", vSyncCount " + QualitySettings.vSyncCount
                + ", SFXvol " + sfx.ToString("0.0") + " dB, MusicVol " + mus.ToString("0.0") + " dB, joysticks:" + pads);
            // Lifetime stats (save_s.dat) and what the Steam client holds: its user and the unlocked achievements.
            var stats = Object.FindObjectOfType<StatsManager>();
            var steam = Object.FindObjectOfType<SteamIntegration>();
            // Stats print only once a StatsManager exists and has loaded its save data.
            if (stats != null && stats.saveData != null)
            {
                var g = stats.saveData;
                o.WriteLine("  stats: multiplayer rounds " + g.numberOfMultiplayerRoundsPlayed + ", single rounds " + g.numberOfSinglePlayerRoundsPlayed + ", kills " + g.numberOfKills
                    + ", shots " + g.numberOfShotsFired + ", grenades " + g.numberOfGrenadesThrown + ", head kills " + g.numberOfHeadKills + ", environment kills " + g.numberOfEnvironmentKills
                    + ", turkey hits " + g.numberOfTurkeyHuntKills + ", turkey best " + g.turkeySingleBestScore);
            }
            // Lists only the achievements whose stored value is true, separated by spaces.
            if (steam != null)
                o.WriteLine("  steam: " + steam.steamUser + ", achievements: " + string.Join(" ", Steamworks.SteamUserStats.achievements.Where(a => a.Value).Select(a => a.Key)));
        }
        var splash = Object.FindObjectOfType<StartupAnimation>();
        // The splash line needs both the StartupAnimation and a SpriteRenderer with a sprite on
        // the same object.
        var splashRenderer = splash != null ? splash.GetComponent<SpriteRenderer>() : null;
        if (splashRenderer != null && splashRenderer.sprite != null) o.WriteLine("  " + splash.gameObject.name + " [" + splashRenderer.sprite.name + "]");
        var music = Object.FindObjectOfType<MusicManager>();
        // The music line appears only while a clip is actually playing; the volume prints with one
        // decimal.
        if (music != null && music._Music != null && music._Music.isPlaying && music._Music.clip != null)
            o.WriteLine("  music: " + music._Music.clip.name + " (volume " + music._Music.volume.ToString("0.0") + ")");
        // A sting is reported whenever its source is playing, even without a clip name.
        if (music != null && music._Sting != null && music._Sting.isPlaying) o.WriteLine("  sting playing (volume " + music._Sting.volume.ToString("0.0") + ")");

        // Turkey levels: the birds in flight and the tree with its monkey.
        foreach (Turkey b in Object.FindObjectsOfType<Turkey>())
            o.WriteLine("  bird at (" + b.transform.position.x.ToString("0.00") + ", " + b.transform.position.y.ToString("0.00") + ") " + b.currentState);
        var tree = Object.FindObjectOfType<TreeMonkey>();
        // The tree prints the name of its current sprite, in the same way as the splash.
        var treeRenderer = tree != null ? tree.GetComponent<SpriteRenderer>() : null;
        if (treeRenderer != null && treeRenderer.sprite != null) o.WriteLine("  " + tree.gameObject.name + " [" + treeRenderer.sprite.name + "]");

        // Challenge and tutorial targets still standing.
        var targets = GameObject.FindGameObjectsWithTag("Target");
        // Target coordinates are rounded to whole units by the "0" format, so x 3.6 prints as 4.
        if (targets.Length > 0) o.WriteLine("  targets: " + string.Join(", ", targets.Select(g => g.name + " (" + g.transform.position.x.ToString("0") + ", " + g.transform.position.y.ToString("0") + ")")));
        var pickups = Object.FindObjectsOfType<Collectable>();
        if (pickups.Length > 0) o.WriteLine("  collectables: " + string.Join(", ", pickups.Select(c => c.id)));
        // Moving platforms and crumbling blocks (stage, or gone once crumbled away).
        var moving = Object.FindObjectsOfType<PlatformController>();
        var blocks = Object.FindObjectsOfType<CrumblingBlock>();
        // Moving platforms and crumbling blocks share one line. A block whose SpriteRenderer is
        // off reads "gone"; otherwise it reads its current stage.
        if (moving.Length + blocks.Length > 0)
            o.WriteLine("  platforms:" + string.Concat(moving.Select(m => " " + m.name + " (" + m.transform.position.x.ToString("0.0") + ", " + m.transform.position.y.ToString("0.0") + ");"))
                + string.Concat(blocks.Select(b => " " + b.name + " " + (b.GetComponent<SpriteRenderer>().enabled ? "stage " + b.currentStage : "gone") + ";")));
        // The tutorial's gates: what its zones have turned on so far.
        var input = Object.FindObjectOfType<TutorialManager>() != null ? Object.FindObjectOfType<PlayerInput>() : null;
        var lm = Object.FindObjectOfType<LevelManager>();
        // The tutorial line needs a TutorialManager in the scene. It reads whichever PlayerInput
        // the search returns first, and the GrenadeController on that same object.
        if (input != null && lm != null)
            o.WriteLine("  tutorial: jump " + (input.jumpAllowed ? "on" : "off") + ", guns " + (lm.allowGuns ? "on" : "off") + ", grenades " + input.GetComponent<GrenadeController>().currentAmmo
                + ", wall slide " + (input.wallSlideAllowed ? "on" : "off"));
        var players = Object.FindObjectsOfType<Player>();
        // Players are sorted by playerNumber and shown 1-based. The state checks dead first, then
        // respawning, then alive.
        foreach (Player p in players.OrderBy(p => p.playerNumber))
        {
            Vector3 pos = p.transform.position;
            o.WriteLine("  player " + (p.playerNumber + 1) + " " + (p.namePanel != null ? p.namePanel.text : "")
                + " at (" + pos.x.ToString("0.00") + ", " + pos.y.ToString("0.00") + ") " + (p.isDead ? "dead" : p.isRespawning ? "respawning" : "alive") + Arms(p)
                + (p.hasFlag ? ", carrying the flag" : "") + (p.isInvincible ? ", invincible" : ""));
        }
        // Crates, hazards, dropped weapons and live grenades in the level, where a player would see them.
        var things = Object.FindObjectsOfType<Crate>().Select(c => (Component)c).Concat(Object.FindObjectsOfType<Spikes>()).Concat(Object.FindObjectsOfType<ExplosiveObject>())
            .Concat(Object.FindObjectsOfType<WeaponPickup>()).Concat(Object.FindObjectsOfType<Explosive>()).Concat(Object.FindObjectsOfType<FallingObject>());
        // Six component kinds are merged and "(Clone)" is removed from instantiated names. The
        // string is empty when none exist, which is why the next line checks its length.
        string items = string.Join("; ", things.Select(c => c.gameObject.name.Replace("(Clone)", "") + " (" + c.transform.position.x.ToString("0.0") + ", " + c.transform.position.y.ToString("0.0") + ")"));
        if (items.Length > 0) o.WriteLine("  objects: " + items);
        ShowMatchObjects(o);
        var gm = Object.FindObjectOfType<PersistentGameManager>();
        // Scores print only when at least one Player is in the scene and the manager has a players
        // array.
        if (gm != null && players.Length > 0 && gm.players != null)
        {
            var line = "  scores:";
            // The loop is bounded by both numberOfPlayers and the array length, so a count larger
            // than the array stops at the array's end.
            for (int i = 0; i < gm.numberOfPlayers && i < gm.players.Length; i++)
                line += " " + gm.players[i].name + " " + gm.players[i].roundWins + " wins " + gm.players[i].kills + " kills;";
            // Team totals are added only in the two team modes, skipping teams that have no
            // players.
            if (gm.gameType == PersistentGameManager.GameType.TeamDeathmatch || gm.gameType == PersistentGameManager.GameType.CatpureTheFlag)
                foreach (var team in gm.teams.Where(t => t.players != null && t.players.Length > 0))
                    line += " " + team.color + " " + team.roundWins + " wins " + team.kills + " kills;";
            o.WriteLine(line);
        }
    }

    /// <summary>What capture the flag and sudden death put on screen: camera look and alarm, water, rocket targets, flag, portals, off-screen marker.</summary>
    static void ShowMatchObjects(TextWriter o)
    {
        var alert = Object.FindObjectOfType<CameraAlertManager>();
        var look = alert != null ? alert.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>() : null;
        // The camera line needs a post-processing profile on the CameraAlertManager's object; the
        // alarm counts as sounding while that object's AudioSource plays.
        if (look != null && look.profile != null)
            o.WriteLine("  camera at (" + alert.transform.position.x.ToString("0.00") + ", " + alert.transform.position.y.ToString("0.00") + ") size " + alert.GetComponent<Camera>().orthographicSize.ToString("0.0") + ", look " + look.profile.name + (alert.GetComponent<AudioSource>().isPlaying ? ", alarm sounding" : ""));
        GameObject water = GameObject.FindGameObjectWithTag("WaterDeath");
        // Water is found by its "WaterDeath" tag and printed only if it carries the water
        // component.
        if (water != null && water.GetComponent<ZippyWater2D>() != null)
            o.WriteLine("  water: height " + water.GetComponent<ZippyWater2D>().height.ToString("0.00") + ", at y " + water.transform.position.y.ToString("0.00"));
        // Rocket targets are found by matching instantiated object names across every Transform in
        // the scene.
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
            if (t.gameObject.name == "RocketTarget(Clone)") o.WriteLine("  rocket target at (" + t.position.x.ToString("0.00") + ", " + t.position.y.ToString("0.00") + ")");
        foreach (Flag f in Object.FindObjectsOfType<Flag>())
            o.WriteLine("  flag at (" + f.transform.position.x.ToString("0.00") + ", " + f.transform.position.y.ToString("0.00") + ")");
        foreach (FlagPortal p in Object.FindObjectsOfType<FlagPortal>())
            if (p.GetComponent<SpriteRenderer>().enabled)
                o.WriteLine("  " + p.team + " portal" + (p.targetter.activeSelf ? ", marked" : "") + (p.flag.activeSelf ? ", flag captured" : ""));
        var marker = Object.FindObjectOfType<OffScreenTargettter>();
        if (marker != null && marker.target != null)
        {
            // The marker counts as shown when any object named "Targetter(Clone)" exists; the
            // first one found supplies the position.
            Transform shown = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.gameObject.name == "Targetter(Clone)");
            o.WriteLine("  off-screen marker: " + (shown != null ? "shown at (" + shown.position.x.ToString("0.00") + ", " + shown.position.y.ToString("0.00") + ")" : "hidden")
                + ", target " + marker.target.gameObject.name);
        }
    }

    /// <summary>The gun in hand when it is not the default, and the grenades carried.</summary>
    static string Arms(Player p)
    {
        var gun = p.GetComponent<GunController>();
        var grenade = p.GetComponent<GrenadeController>();
        string s = "";
        // Slot 0 is the default gun and is left out, so currentGun 2 adds a comma and
        // guns[2].name.
        if (gun != null && gun.currentGun > 0 && gun.guns != null) s += ", " + gun.guns[gun.currentGun].name;
        // For example, three grenades of a given type add ", 3" followed by the type and
        // "grenades". An unarmed player gets an empty string.
        if (grenade != null && grenade.currentAmmo > 0) s += ", " + grenade.currentAmmo + " " + grenade.type + " grenades";
        return s;
    }

    static bool IsOrange(Color c)
    {
        // Converting to Color32 turns each 0–1 channel into a byte, so only a colour that converts
        // to exactly 255, 142, 0 matches. Alpha is ignored, so a faded orange label still counts
        // as selected.
        Color32 k = c;
        return k.r == orange.r && k.g == orange.g && k.b == orange.b;
    }
}
