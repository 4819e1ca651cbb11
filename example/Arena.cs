/*
 * Turns a level definition into a scene built entirely in code. Build picks the text layout by
 * name and stores its size in the shared columns and rows fields. It then creates the parts every
 * level needs, followed by the parts only its game type needs. Cell, Find, BuildWater and
 * BuildTurkeyParts all read that size, so it must be set first. BuildTiles returns the spawn tiles
 * that the capture-the-flag portals are placed on, BuildHud returns the panels that the level
 * manager and the mode builders hang their UI on, and BuildChallengeParts stores the challenge
 * manager that BuildTargets then fills.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using GameType = PersistentGameManager.GameType;

/// <summary>Builds one level scene in code: the common parts every level has, then the parts its mode needs, on a tile layout drawn as text.</summary>
public static class Arena
{
    // Layout legend: '#' tile, '1'-'4' spawn tile of team 0-3, 'F' flag spawn tile (no hazard or crate on it), 'N' no-spawn tile, 'X' tile with a falling object hanging under it,
    // 'b' backdrop tile, 'C' crumbling block, 'T' target, '*' collectable, 'M' moving platform (start), 'K' tree monkey,
    // tutorial zones: 'w' weapons on, 'j' jump on, 'g' grenades on, 's' wall slide on, 'S' wall slide off. Row 0 is the top; the outer rows and columns stay empty.
    static readonly Dictionary<string, string[]> layouts = new Dictionary<string, string[]>
    {
        ["arena"] = new[]
        {
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "...1###.......XXXXXX.......###2...",
            "..................................",
            "..............bbbbbb..............",
            "..........3####bbbb####4..........",
            "..............bbbbbb..............",
            "..................................",
            "...####.......######.......####...",
            "...##N#.......######.......#N##...",
            "..................................",
            "..................................",
            "..1######4..............3######2..",
            "..##########..........##########..",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
        },
        ["towers"] = new[]
        {
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            ".....1#.......X....X.......#2.....",
            "....####.....########.....####....",
            "....#..#..................#..#....",
            "..........................#.......",
            ".........3###........###4.........",
            "..................................",
            "..................................",
            "..###.........#N##N#.........###..",
            "..###.........######.........###..",
            "..................................",
            "..................................",
            ".....1##.......bbbb.......##2.....",
            ".....####......bbbb......####.....",
            "..................................",
            "..................................",
            "..................................",
        },
        ["teams"] = new[]
        {
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..11##......XXXXXXXX......##22....",
            "..................................",
            "..................................",
            ".......##.......F.......##........",
            "...............###................",
            "..................................",
            "..33##....................##44....",
            "..####....######..######..####....",
            "..................................",
            "..................................",
            "..11##......##########....##22....",
            "..####......##N#NN#N##....####....",
            "..................................",
            "..33##....................##44....",
            "..####....................####....",
            "..................................",
        },
        ["flag"] = new[]
        {
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "....33##..................##44....",
            "..................................",
            "..................................",
            ".........######....######.........",
            "..................................",
            "..................................",
            "..................................",
            "....11NNNNNNNNNNFNNNNNNNNNNN22....",
            "....##########################....",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
        },
        ["turkey"] = new[]
        {
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..K...............................",
            "..................................",
            "....1.2.3.4.1.2.3.4...............",
            "..###########################.....",
            "..###########################.....",
            "..................................",
            "..................................",
            "..................................",
        },
        ["challenge"] = new[]
        {
            "..................................",
            "..................................",
            "..................................",
            "..T...............................",
            ".........T................###.....",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "......*...............T...........",
            "..1####CCC.M..............####....",
            "..#####...................####....",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
        },
        ["tutorial"] = new[]
        {
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..............................T...",
            "............................####..",
            "..................................",
            "..................................",
            "..................#...............",
            "..................#...............",
            "..1S..w...T.j.....#..g..s...T.....",
            "..############################....",
            "..############################....",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
            "..................................",
        },
    };

    /// <summary>
    /// Grid size of the layout Build is working on, set at the start of every Build call; every
    /// shown layout is 34 by 20, so Cell subtracts columns / 2 = 17 from x and takes y from rows /
    /// 2 = 10. Example: Cell(3, 4) = (3 - 17, 10 - 4, 0) = (-14, 6, 0).
    /// </summary>
    static int columns, rows;

    /// <summary>World position of grid cell (x, y): one unit per cell, y up, the grid centred on the origin.</summary>
    public static Vector3 Cell(float x, float y) { return new Vector3(x - columns / 2, rows / 2 - y, 0); }

    /// <summary>
    /// Single entry point for a level: builds everything into the open scene in a fixed order and
    /// keeps only the grid size and the challenge manager in static fields. def.layout must name
    /// one of the layouts keys, otherwise the dictionary lookup throws KeyNotFoundException.
    /// </summary>
    public static void Build(Content.LevelDef def)
    {
        Prefabs.Build();
        string[] layout = layouts[def.layout];
        rows = layout.Length;
        // Width is taken from the first row only; every loop indexes layout[y][x] up to this
        // width, so all rows must be at least as long as row 0.
        columns = layout[0].Length;
        // Both turkey types share one set of parts; BuildTurkeyParts tells them apart again
        // through def.type.
        bool turkey = def.type == GameType.TurkeyHunt || def.type == GameType.TurkeySingle;
        bool single = def.type == GameType.SinglePlayer;
        bool tutorial = def.type == GameType.Tutorial;
        // The enum member is spelled CatpureTheFlag and is used as it stands.
        bool ctf = def.type == GameType.CatpureTheFlag;

        // Common parts: camera, gravity, backdrop, water, map and tiles, level and UI managers, pool, weather.
        BuildCamera();
        new GameObject("GravityManager").AddComponent<GravityManager>();
        BuildBackdrop();
        BuildWater();
        var map = new GameObject("Map").AddComponent<Map>();
        map.columns = columns;
        map.rows = rows;
        map.player = turkey ? Prefabs.turkeyPlayer : Prefabs.player;
        map.hazards = new[] { Prefabs.spikes, Prefabs.barrel };
        map.standardCrate = Prefabs.crate;
        map.goldCrate = Prefabs.goldCrate;
        map.flag = Prefabs.flag;
        // Only match types (none of turkey, single player or tutorial) may have hazards and
        // crates, up to 2 and 3; every other type gets 0 of each. The map also receives the layout
        // size, so it must be filled after columns and rows are set above.
        bool matchLevel = !turkey && !single && !tutorial;
        map.maxNumHazards = matchLevel ? 2 : 0;
        map.maxNumCrates = matchLevel ? 3 : 0;
        map.grassPercent = 31;
        map.treePercent = 20;
        // Tiles come after the map is configured; the spawn list in the result is kept for the
        // capture-the-flag portals further down.
        var tiles = BuildTiles(layout, def);

        // The HUD is built before the LevelManager because the manager takes the HUD's levelUI
        // panel and start text.
        var hud = BuildHud(def);
        var levelManager = new GameObject("LevelManager").AddComponent<LevelManager>();
        levelManager.deathEvents = def.deathEvents;
        levelManager.rocketTarget = Prefabs.rocketTarget;
        levelManager.rocketLayers = Prefabs.gunMask;
        levelManager.levelUI = hud.levelUI;
        levelManager.startText = hud.startText;
        levelManager.isTutorial = tutorial;
        // Only the tutorial runs without a round timer; single-player levels still have one.
        levelManager.hasRoundtimer = !tutorial;
        levelManager.isSinglePlayer = single;
        Prefabs.Fill(levelManager);
        BuildPool();
        BuildWeather();

        // Per-mode parts.
        if (ctf) BuildFlagParts(tiles);
        // The four flags test distinct GameType values, so only one mode's parts are built, plus
        // targets for single player and tutorial and the challenge objects for single player; the
        // remaining match types get no extra parts.
        if (turkey) BuildTurkeyParts(layout, def, hud);
        // BuildChallengeParts must run before BuildTargets: with single set, BuildTargets adds
        // every target to the list of the challenge manager that this call creates.
        if (single) BuildChallengeParts(layout, def, hud);
        if (tutorial) BuildTutorialParts(layout, hud);
        if (single || tutorial) BuildTargets(layout, single);
        if (single) BuildChallengeObjects(layout, def);
    }

    // ---- common parts ----

    static void BuildCamera()
    {
        // The camera sits at z -10 looking towards +z, so it sees the tiles at z 0, the backdrop
        // tiles at z 1 and the parallax layers at z 7 to 10 that BuildBackdrop places.
        var go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 0, -10);
        var cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        // An orthographic size of 8 shows 16 world units, i.e. 16 grid rows, from top to bottom
        // before CameraZoomFollow changes it; the follow component gets its tuning here and starts
        // with an empty player list.
        cam.orthographicSize = 8;
        go.AddComponent<AudioSource>();
        var follow = go.AddComponent<CameraZoomFollow>();
        follow.minZoom = 5; follow.maxZoom = 10; follow.reductionFactor = 0.5f;
        follow.moveSpeed = 2; follow.zoomSpeed = 2; follow.yOffset = 1;
        follow.players = new List<GameObject>();
        go.AddComponent<Colorful.Glitch>();
        go.AddComponent<PostProcessingBehaviour>();
        var alert = go.AddComponent<CameraAlertManager>();
        // The alert profile is created in memory with only a name set.
        alert.alert = new PostProcessingProfile { name = "PostFX_Alert" };
        alert.alarmSound = Prefabs.Clip("alarm", 1f);
    }

    static void BuildBackdrop()
    {
        // Four sprite layers, Sky, Far, Middle and Near, are created under one root, each both
        // registered as a parallax object and handed to BackgroundSetupManager as a one-element
        // array for its slot.
        var root = new GameObject("Backdrop");
        var bg = root.AddComponent<BackgroundSetupManager>();
        var parallax = root.AddComponent<ParallaxWithZoom>();
        string[] names = { "Sky", "Far", "Middle", "Near" };
        var layers = new SpriteRenderer[4];
        parallax.objects = new ParallaxWithZoom.ParallaxObject[4];
        for (int i = 0; i < 4; i++)
        {
            var go = Prefabs.Node(names[i], root.transform);
            // Layer i sits at z 10 - i and gets parallax factor 0.8 - 0.2i on both axes: Sky at z
            // 10 with 0.8, Far at 9 with 0.6, Middle at 8 with 0.4, Near at 7 with 0.2; the size
            // factor is 0.2 for all four.
            go.transform.position = new Vector3(0, 0, 10 - i);
            layers[i] = go.AddComponent<SpriteRenderer>();
            parallax.objects[i] = new ParallaxWithZoom.ParallaxObject { parallaxObject = go.transform, xParallax = 0.8f - 0.2f * i, yParallax = 0.8f - 0.2f * i, sizeParallax = 0.2f };
        }
        bg.sky = new[] { layers[0] }; bg.far = new[] { layers[1] }; bg.middle = new[] { layers[2] }; bg.near = new[] { layers[3] };
        // Both materials are new instances of the built-in Sprites/Default shader, named only to
        // tell them apart.
        bg.backgroundMat = new Material(Shader.Find("Sprites/Default")) { name = "Background" };
        bg.cloudMat = new Material(Shader.Find("Sprites/Default")) { name = "Clouds" };
    }

    static void BuildWater()
    {
        var go = new GameObject("Water");
        go.tag = "WaterDeath";
        go.layer = Prefabs.Triggers;
        // The water sits below the grid: with 20 rows it is centred at y = -10 - 2 = -12, and its
        // 4-unit box spans -14 to -10, just under the bottom row, whose cells are at y = 10 - 19 =
        // -9.
        go.transform.position = new Vector3(0, -rows / 2 - 2, 0);
        var box = go.AddComponent<BoxCollider2D>();
        // The trigger is 60 units wider than the grid (94 for 34 columns), reaching 30 units past
        // each side, so it also covers the space beside the level.
        box.size = new Vector2(columns + 60, 4);
        box.isTrigger = true;
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprites/Default")) { name = "Water" };
        // The water surface height matches the trigger's 4-unit height.
        go.AddComponent<ZippyWater2D>().height = 4;
        go.AddComponent<KillPlayerZone>();
    }

    static void BuildWeather()
    {
        // Creates one particle object for each of five weather kinds under a single root and gives
        // each to LevelParticleManager; Prefabs.Particles returns a component, so its gameObject
        // is what gets stored.
        var root = new GameObject("LevelParticleManager");
        var m = root.AddComponent<LevelParticleManager>();
        m.snowParticles = Prefabs.Particles("Snow", root.transform).gameObject;
        m.rainParticles = Prefabs.Particles("Rain", root.transform).gameObject;
        m.heathazeParticles = Prefabs.Particles("HeatHaze", root.transform).gameObject;
        m.fogParticles = Prefabs.Particles("Fog", root.transform).gameObject;
        m.cloudParticles = Prefabs.Particles("Clouds", root.transform).gameObject;
    }

    /// <summary>The game's PoolManager with the pooled prefabs.</summary>
    static void BuildPool()
    {
        // Explicit prefabs are assigned first and Prefabs.Fill runs last on the pool; field names
        // such as guassBulletPrefab are the PoolManager's own.
        var pool = new GameObject("PoolManager").AddComponent<PoolManager>();
        pool.basicBulletPrefab = Prefabs.basicBullet;
        pool.rocketPrefab = Prefabs.rocket;
        pool.sniperBulletPrefab = Prefabs.sniperBullet;
        pool.guassBulletPrefab = Prefabs.gaussBullet;
        pool.bounceBulletPrefab = Prefabs.bounceBullet;
        pool.shellCasingPrefab = Prefabs.shellCasing;
        pool.mediumExplosionPrefab = Prefabs.mediumExplosion;
        pool.smallExplosionPrefab = Prefabs.smallExplosion;
        pool.footstepPuffPrefab = Prefabs.footstepPuff;
        pool.jumpPuffPrefab = Prefabs.jumpPuff;
        pool.landPuffPrefab = Prefabs.landPuff;
        Prefabs.Fill(pool);
    }

    /// <summary>
    /// spawns holds only the spawn tiles, in the interleaved team order built below; all holds
    /// those same tiles plus every other platform tile, but no backdrop tiles.
    /// </summary>
    struct Tiles { public List<PlatformTile> spawns; public List<PlatformTile> all; }

    static Tiles BuildTiles(string[] layout, Content.LevelDef def)
    {
        var result = new Tiles { spawns = new List<PlatformTile>(), all = new List<PlatformTile>() };
        var root = new GameObject("Tiles");
        // Spawn tiles first, team by team in turn (1, 2, 3, 4, 1, 2 ...), so the first players of a free-for-all start far apart.
        var spawnCells = new List<(int x, int y, int team, int order)>();
        // counts[t] is how many spawn cells of team t were found so far, and a cell's order is
        // count * 4 + team, so the k-th spawn of each team lands in block k. In "arena" the '1'
        // cells at (3, 4) and (2, 14) get orders 0 and 4, '2' at (30, 4) and (31, 14) get 1 and 5,
        // '3' at (10, 7) and (24, 14) get 2 and 6, and '4' at (23, 7) and (9, 14) get 3 and 7.
        var counts = new int[4];
        for (int y = 0; y < rows; y++)
            for (int x = 0; x < columns; x++)
            {
                char c = layout[y][x];
                if (c >= '1' && c <= '4') { int team = c - '1'; spawnCells.Add((x, y, team, counts[team]++ * 4 + team)); }
            }
        // Orders are all distinct, one per team and count, so List.Sort being unstable cannot
        // change the result; the sorted arena list starts (3, 4), (30, 4), (10, 7), (23, 7), one
        // cell per team.
        spawnCells.Sort((a, b) => a.order.CompareTo(b.order));
        foreach (var s in spawnCells)
        {
            // Spawn digits become tiles only here; the second pass below does not match digits, so
            // no cell gets two tiles. Spawn tiles are not given the flag, no-spawn or
            // solid-on-destruct settings.
            PlatformTile t = Tile(root.transform, s.x, s.y);
            t.isPlayerSpawnPoint = true;
            t.teamNumber = s.team;
            result.spawns.Add(t);
            result.all.Add(t);
        }
        for (int y = 0; y < rows; y++)
            for (int x = 0; x < columns; x++)
            {
                char c = layout[y][x];
                // Plain, flag, no-spawn and falling-object cells all become platform tiles; any
                // other character in this pass, including the target, collectable and tutorial
                // letters, creates nothing here.
                if (c == '#' || c == 'F' || c == 'N' || c == 'X')
                {
                    PlatformTile t = Tile(root.transform, x, y);
                    // An 'F' is a flag spawn point only in capture-the-flag; in other types it is
                    // just a no-spawn tile like 'N'.
                    t.isFlagSpawnPoint = c == 'F' && def.type == GameType.CatpureTheFlag;
                    t.isNoSpawnTile = c == 'N' || c == 'F';
                    // Tiles on the bottom row of a block leave a solid tile behind, so the floor can't be dug through.
                    t.placeSolidTileOnDestruct = y + 1 < rows && layout[y + 1][x] != '.' && layout[y + 1][x] != 'b';
                    if (c == 'X')
                    {
                        // The spawner is a child node of the tile with offset (0, -1), one cell
                        // below it; spawnChance 60 is passed as it stands.
                        var spawner = Prefabs.Node("FallingObjectSpawner", t.transform, 0, -1).AddComponent<SpawnRandomFallingObject>();
                        spawner.spawnChance = 60;
                        spawner.fallingObject = Prefabs.fallingObject;
                    }
                    result.all.Add(t);
                }
                else if (c == 'b')
                {
                    // Backdrop cells get a sprite and a BackgroundTile with their grid
                    // coordinates, one unit behind the platform tiles (z 1), with no collider and
                    // no entry in the result.
                    var go = new GameObject("Backdrop " + x + "," + y);
                    go.transform.SetParent(root.transform, false);
                    go.transform.position = Cell(x, y) + new Vector3(0, 0, 1);
                    go.AddComponent<SpriteRenderer>();
                    var bt = go.AddComponent<BackgroundTile>();
                    bt.x = x; bt.y = y;
                }
            }
        return result;
    }

    static PlatformTile Tile(Transform parent, int x, int y)
    {
        // Every platform tile is built the same way: tagged Platform on the ground layer, with a
        // default-size BoxCollider2D, 5 hit points and its grid coordinates. SetParent keeps local
        // values and the world position is set afterwards, so the tile lands on Cell(x, y)
        // wherever the parent is.
        var go = new GameObject("Tile " + x + "," + y);
        go.tag = "Platform";
        go.layer = Prefabs.Ground;
        go.transform.SetParent(parent, false);
        go.transform.position = Cell(x, y);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>();
        var t = go.AddComponent<PlatformTile>();
        t.x = x; t.y = y;
        t.hitPoints = 5;
        return t;
    }

    // ---- HUD ----

    class Hud
    {
        /// <summary>
        /// canvas is the root of all level UI, levelUI goes to the LevelManager, and turkeyPanel is
        /// the parent BuildTurkeyParts puts its round panels and score under.
        /// </summary>
        public GameObject canvas, levelUI, turkeyPanel;
        /// <summary>
        /// Handed to the LevelManager as its start text.
        /// </summary>
        public Text startText;
    }

    /// <summary>
    /// Builds one canvas with the match HUD, two pause menus and the turkey panel, fills
    /// UIManager's references and returns the objects other builders need.
    /// </summary>
    static Hud BuildHud(Content.LevelDef def)
    {
        var hud = new Hud();
        hud.canvas = new GameObject("LevelCanvas");
        hud.canvas.AddComponent<Canvas>();
        Transform c = hud.canvas.transform;
        var ui = hud.canvas.AddComponent<UIManager>();
        hud.levelUI = Scenes.Panel("LevelUI", c, true);
        ui.mainGameUI = Scenes.Panel("HUD", hud.levelUI.transform, true);
        // Eight player panels, P1 to P8, are always made, whatever the layout's spawn count; each
        // has a head image and a name, plus an items holder with the ammo label and three grenade
        // images.
        ui.uiPlayer = new UIManager.UIPlayer[8];
        for (int i = 0; i < 8; i++)
        {
            string p = "P" + (i + 1);
            var panel = Scenes.Img(p + "Panel", ui.mainGameUI.transform);
            var items = Scenes.Panel(p + "Items", panel.transform, true);
            ui.uiPlayer[i] = new UIManager.UIPlayer
            {
                panel = panel,
                head = Scenes.Img(p + "Head", panel.transform),
                name = Scenes.Label(p + "Name", panel.transform, ""),
                bullets = Scenes.Label(p + "Ammo", items.transform, ""),
                grenades = new[] { Scenes.Img(p + "Grenade1", items.transform), Scenes.Img(p + "Grenade2", items.transform), Scenes.Img(p + "Grenade3", items.transform) },
                itemHolder = items,
            };
        }
        ui.timer = Scenes.Label("RoundTimer", hud.levelUI.transform, "");
        hud.startText = Scenes.Label("StartText", hud.levelUI.transform, "");

        // The match pause menu starts with Resume on its On sprite and Quit on its Off sprite; its
        // confirmation panel starts hidden.
        ui.pauseResumeOn = Prefabs.Spr("Resume_On"); ui.pauseResumeOff = Prefabs.Spr("Resume_Off");
        ui.pauseQuitOn = Prefabs.Spr("Quit_On"); ui.pauseQuitOff = Prefabs.Spr("Quit_Off");
        ui.pauseMenu = Scenes.Panel("PauseMenu", c, false);
        ui.pauseMenuNormal = Scenes.Panel("PauseNormal", ui.pauseMenu.transform, true);
        Scenes.Label("PauseTitle", ui.pauseMenuNormal.transform, "Paused");
        ui.pauseResumeImage = Scenes.Img("PauseResume", ui.pauseMenuNormal.transform, ui.pauseResumeOn);
        ui.pauseQuitImage = Scenes.Img("PauseQuit", ui.pauseMenuNormal.transform, ui.pauseQuitOff);
        ui.pauseMenuValidation = Scenes.Panel("PauseValidation", ui.pauseMenu.transform, false);
        Scenes.Label("PauseQuestion", ui.pauseMenuValidation.transform, "Quit to the main menu?");
        ui.pauseTextYes = Scenes.Label("PauseYes", ui.pauseMenuValidation.transform, "Yes");
        ui.pauseTextNo = Scenes.Label("PauseNo", ui.pauseMenuValidation.transform, "No");

        // The single-player pause menu mirrors the match one with an extra Retry entry; again only
        // Resume starts on its On sprite.
        ui.singlePauseResumeOn = Prefabs.Spr("SingleResume_On"); ui.singlePauseResumeOff = Prefabs.Spr("SingleResume_Off");
        ui.singlePauseQuitOn = Prefabs.Spr("SingleQuit_On"); ui.singlePauseQuitOff = Prefabs.Spr("SingleQuit_Off");
        ui.singlePauseRetryOn = Prefabs.Spr("SingleRetry_On"); ui.singlePauseRetryOff = Prefabs.Spr("SingleRetry_Off");
        ui.singlePauseMenu = Scenes.Panel("SinglePauseMenu", c, false);
        ui.singlePauseMenuNormal = Scenes.Panel("SinglePauseNormal", ui.singlePauseMenu.transform, true);
        Scenes.Label("SinglePauseTitle", ui.singlePauseMenuNormal.transform, "Paused");
        ui.singlePauseResumeImage = Scenes.Img("SinglePauseResume", ui.singlePauseMenuNormal.transform, ui.singlePauseResumeOn);
        ui.singlePauseRetryImage = Scenes.Img("SinglePauseRetry", ui.singlePauseMenuNormal.transform, ui.singlePauseRetryOff);
        ui.singlePauseQuitImage = Scenes.Img("SinglePauseQuit", ui.singlePauseMenuNormal.transform, ui.singlePauseQuitOff);
        ui.singlePauseMenuValidation = Scenes.Panel("SinglePauseValidation", ui.singlePauseMenu.transform, false);
        Scenes.Label("SinglePauseQuestion", ui.singlePauseMenuValidation.transform, "Quit to the main menu?");
        ui.singlePauseTextYes = Scenes.Label("SinglePauseYes", ui.singlePauseMenuValidation.transform, "Yes");
        ui.singlePauseTextNo = Scenes.Label("SinglePauseNo", ui.singlePauseMenuValidation.transform, "No");

        bool turkey = def.type == GameType.TurkeyHunt || def.type == GameType.TurkeySingle;
        // The turkey panel is active only for the two turkey types, and for them the normal match
        // HUD is switched off instead.
        ui.turkeyHuntPanel = hud.turkeyPanel = Scenes.Panel("TurkeyHuntPanel", c, turkey);
        if (turkey) ui.mainGameUI.SetActive(false);
        ui.activePlayersList = new List<GameObject>();
        // Set before filling, so no placeholder PersistentGameManager (which would keep this canvas across loads) is made.
        ui.gameManager = Object.FindObjectOfType<PersistentGameManager>();
        Prefabs.Fill(ui);
        return hud;
    }

    // ---- capture the flag ----

    static void BuildFlagParts(Tiles tiles)
    {
        // Makes one off-screen targetter and, for each of teams 0 to 3 that has at least one spawn
        // tile, a portal trigger; teams without spawn tiles get no portal.
        var targetter = new GameObject("OffScreenTargetter").AddComponent<OffScreenTargettter>();
        targetter.targetter = Prefabs.targetter;
        for (int team = 0; team < 4; team++)
        {
            // Find returns the team's first tile in the spawns list, which is its first spawn cell
            // in reading order. In "flag" team 0's first cell is (4, 14), at Cell = (4 - 17, 10 -
            // 14) = (-13, -4), so its portal sits at (-13, -2.5).
            PlatformTile home = tiles.spawns.Find(t => t.teamNumber == team);
            if (home == null) continue;
            var go = new GameObject("FlagPortal " + (PersistentGameManager.Team)team);
            go.layer = Prefabs.Triggers;
            go.transform.position = home.transform.position + new Vector3(0, 1.5f, 0);
            go.AddComponent<SpriteRenderer>().sprite = Prefabs.Spr("portal");
            var box = go.AddComponent<BoxCollider2D>();
            // A 1 by 2 trigger; the targetter and captured-flag children are created inactive, and
            // the team player list starts empty.
            box.size = new Vector2(1, 2);
            box.isTrigger = true;
            var portal = go.AddComponent<FlagPortal>();
            portal.team = (PersistentGameManager.Team)team;
            portal.targetter = Prefabs.Node("PortalTargetter", go.transform, 0, 1.5f);
            portal.targetter.SetActive(false);
            portal.flag = Prefabs.Node("CapturedFlag", go.transform, 0, 0.5f);
            portal.flag.AddComponent<SpriteRenderer>().sprite = Prefabs.Spr("capturedFlag");
            portal.flag.SetActive(false);
            portal.myTeamPlayers = new List<Player>();
        }
    }

    // ---- turkey hunt ----

    static void BuildTurkeyParts(string[] layout, Content.LevelDef def, Hud hud)
    {
        var gm = new GameObject("TurkeyHuntGameManager").AddComponent<TurkeyHuntGameManager>();
        // Only TurkeySingle is endless; TurkeyHunt uses the same manager with isEndless false.
        gm.isEndless = def.type == GameType.TurkeySingle;
        gm.ui_On = Prefabs.Spr("turkeyRound_On");
        gm.ui_Off = Prefabs.Spr("turkeyRound_Off");
        // Ten round panels, each with two images that start on the Off sprite; the score label is
        // made active only for TurkeySingle.
        gm.panels = new TurkeyHuntGameManager.TurkeyUI[10];
        for (int i = 0; i < 10; i++)
        {
            var round = Scenes.Panel("TurkeyRound" + (i + 1), hud.turkeyPanel.transform, true);
            gm.panels[i] = new TurkeyHuntGameManager.TurkeyUI { first = Scenes.Img("TurkeyRound" + (i + 1) + "A", round.transform, gm.ui_Off), second = Scenes.Img("TurkeyRound" + (i + 1) + "B", round.transform, gm.ui_Off) };
        }
        gm.singleScore = Scenes.Label("TurkeyScore", hud.turkeyPanel.transform, "", def.type == GameType.TurkeySingle);

        var tm = new GameObject("TurkeyManager").AddComponent<TurkeyManager>();
        // half is an integer division stored in a float: 34 columns give 17. The play bounds are
        // then top (0, 9) with 20 rows, bottom at the origin, and left -14 and right 14, three
        // units in from the grid's half-width.
        float half = columns / 2;
        tm.levelTop = new Vector3(0, rows / 2 - 1, 0);
        tm.levelBottom = new Vector3(0, 0, 0);
        tm.levelLeft = new Vector3(-half + 3, 0, 0);
        tm.levelRight = new Vector3(half - 3, 0, 0);
        // Two spawn areas just outside the sides, given as the four edge points of each area: x
        // from -19 to -17 and from 17 to 19, with y from -2 to -5.
        tm.spawnAreas = new[]
        {
            new TurkeyManager.SpawnArea { spawnTop = new Vector3(0, -2), spawnBottom = new Vector3(0, -5), spawnLeft = new Vector3(-half - 2, 0), spawnRight = new Vector3(-half, 0) },
            new TurkeyManager.SpawnArea { spawnTop = new Vector3(0, -2), spawnBottom = new Vector3(0, -5), spawnLeft = new Vector3(half, 0), spawnRight = new Vector3(half + 2, 0) },
        };
        tm.birdToSpawn = new[] { Prefabs.bird };
        tm.birdsInPlay = new List<GameObject>();

        // The tree stands on the first 'K' cell in reading order, or at the origin if the layout
        // has none; Find scans the whole grid on each of its up to three calls. In "turkey" 'K' is
        // at (2, 12), so the tree is at (-15, -2).
        Vector3 at = Find(layout, 'K').Count > 0 ? Cell(Find(layout, 'K')[0].x, Find(layout, 'K')[0].y) : Vector3.zero;
        var tree = new GameObject("TreeMonkey");
        tree.tag = "Monkey";
        tree.layer = Prefabs.Birds;
        tree.transform.position = at;
        tree.AddComponent<SpriteRenderer>().sprite = Prefabs.Spr("tree");
        var circle = tree.AddComponent<CircleCollider2D>();
        circle.radius = 0.5f;
        circle.offset = new Vector2(0, 1);
        // The circle collider, one unit above the tree's origin, starts disabled.
        circle.enabled = false;
        var monkey = tree.AddComponent<TreeMonkey>();
        monkey.treeStandard = Prefabs.Spr("tree"); monkey.treeBlood = Prefabs.Spr("treeBlood");
        monkey.monkeyOut = Prefabs.Sprites("monkeyOut", 3); monkey.monkeyIn = Prefabs.Sprites("monkeyIn", 3); monkey.monkeyLaugh = Prefabs.Sprites("monkeyLaugh", 4);
        monkey.monkeyGibs = Prefabs.monkeyGibs;
        Prefabs.Fill(gm);
    }

    // ---- challenge levels and the tutorial ----

    static List<(int x, int y)> Find(string[] layout, char c)
    {
        // Scans row by row from the top and left to right, so results come in reading order; it
        // relies on the rows and columns set by Build and returns an empty list when the character
        // is absent.
        var list = new List<(int, int)>();
        for (int y = 0; y < rows; y++)
            for (int x = 0; x < columns; x++)
                if (layout[y][x] == c) list.Add((x, y));
        return list;
    }

    /// <summary>
    /// Only BuildChallengeParts assigns this; BuildTargets reads it only when single is true, and
    /// Build calls it then only after BuildChallengeParts within the same call.
    /// </summary>
    static SingleChallengeManager challenge;

    static void BuildChallengeParts(string[] layout, Content.LevelDef def, Hud hud)
    {
        challenge = new GameObject("SingleChallengeManager").AddComponent<SingleChallengeManager>();
        // def.challenge is zero-based here: challenge 0 shows as "Challenge 1". The challenge HUD
        // starts inactive.
        challenge.levelIndex = def.challenge;
        challenge.resetPlatformsOnPlayerDeath = true;
        challenge.targets = new List<GameObject>();
        challenge.ui_mainUI = Scenes.Panel("ChallengeHUD", hud.canvas.transform, false);
        Transform t = challenge.ui_mainUI.transform;
        Scenes.Label("ChallengeLevel", t, "Challenge " + (def.challenge + 1));
        challenge.ui_timer = Scenes.Label("ChallengeTime", t, "");
        challenge.ui_deaths = Scenes.Label("ChallengeDeaths", t, "");
        challenge.ui_bullets = Scenes.Label("ChallengeShots", t, "");
        challenge.ui_grenades = Scenes.Label("ChallengeGrenades", t, "");
    }

    static void BuildTargets(string[] layout, bool single)
    {
        // Each 'T' becomes a target numbered in reading order; in "tutorial" the targets at (30,
        // 5), (10, 11) and (28, 11) are Target1 to Target3. In single player each target is also
        // added to the challenge manager's list; tutorial targets are not recorded anywhere.
        int n = 0;
        foreach (var (x, y) in Find(layout, 'T'))
        {
            var go = new GameObject("Target" + (++n));
            go.tag = "Target";
            go.layer = Prefabs.Objects;
            go.transform.position = Cell(x, y);
            go.AddComponent<SpriteRenderer>().sprite = Prefabs.Spr("target");
            go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
            go.AddComponent<TutorialTarget>().breakParticle = Prefabs.breakParticle;
            if (single) challenge.targets.Add(go);
        }
    }

    static void BuildChallengeObjects(string[] layout, Content.LevelDef def)
    {
        int n = 0;
        foreach (var (x, y) in Find(layout, 'C'))
        {
            var go = new GameObject("CrumblingBlock" + (++n));
            go.tag = "CrumblingBlock";
            go.layer = Prefabs.Ground;
            go.transform.position = Cell(x, y);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<BoxCollider2D>();
            // A block carries two default-size box colliders: the first solid, the second a
            // trigger.
            var trigger = go.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            var block = go.AddComponent<CrumblingBlock>();
            block.crumbleRate = 0.2f;
            // Three stages shrink the collider from the bottom while its top edge stays at +0.5:
            // stage 0 is 1 tall at offset 0, stage 1 is 0.8 tall at offset 0.1, and stage 2 is 0.6
            // tall at offset 0.2.
            block.stages = new CrumblingBlock.BlockStage[3];
            for (int i = 0; i < 3; i++)
                block.stages[i] = new CrumblingBlock.BlockStage { sprite = Prefabs.Spr("crumble_" + i), colliderSize = new Vector2(1, 1 - 0.2f * i), colliderOffset = new Vector2(0, 0.1f * i) };
            block.crumbleParticles = Prefabs.Particles("CrumbleParticles", go.transform);
        }
        foreach (var (x, y) in Find(layout, 'M'))
        {
            var go = new GameObject("MovingPlatform");
            go.layer = Prefabs.Ground;
            go.transform.position = Cell(x, y);
            go.AddComponent<SpriteRenderer>().sprite = Prefabs.Spr("movingPlatform");
            go.AddComponent<BoxCollider2D>().size = new Vector2(3, 0.5f);
            var p = go.AddComponent<PlatformController>();
            p.passengerMask = Prefabs.playerMask;
            // Two local waypoints: the start and a point 8 units to the right, with speed 2 and a
            // 0.5 wait.
            p.localWaypoints = new[] { Vector3.zero, new Vector3(8, 0, 0) };
            p.speed = 2f;
            p.waitTime = 0.5f;
        }
        foreach (var (x, y) in Find(layout, '*'))
        {
            var go = new GameObject("Collectable");
            go.layer = Prefabs.Triggers;
            go.transform.position = Cell(x, y);
            go.AddComponent<SpriteRenderer>().sprite = Prefabs.Spr("collectable");
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(0.5f, 0.5f);
            box.isTrigger = true;
            // Every '*' in a level gets the same id built from the challenge number; challenge 0
            // gives "collectable_01", the form BootScene uses for its 20 collectable entries.
            go.AddComponent<Collectable>().id = "collectable_" + (def.challenge + 1).ToString("00");
        }
    }

    static void BuildTutorialParts(string[] layout, Hud hud)
    {
        // The targets-remaining label and the completion panel start inactive.
        var tm = new GameObject("TutorialManager").AddComponent<TutorialManager>();
        tm.targetUI = Scenes.Label("TargetsRemaining", hud.canvas.transform, "", false);
        tm.tutComplete = Scenes.Panel("TutorialComplete", hud.canvas.transform, false);
        Scenes.Label("TutorialCompleteText", tm.tutComplete.transform, "Tutorial Complete!");
        // Maps each tutorial letter to its trigger state; one zone is made for each occurrence of
        // each letter.
        var zones = new Dictionary<char, TutorialTrigger.Trigger>
        {
            ['w'] = TutorialTrigger.Trigger.WeaponsOn, ['j'] = TutorialTrigger.Trigger.JumpOn,
            ['g'] = TutorialTrigger.Trigger.GrenadesOn, ['s'] = TutorialTrigger.Trigger.SlideOn, ['S'] = TutorialTrigger.Trigger.SlideOff,
        };
        foreach (var z in zones)
            foreach (var (x, y) in Find(layout, z.Key))
            {
                var go = new GameObject("TutorialZone " + z.Value);
                go.layer = Prefabs.Triggers;
                // Each zone is a 1 by 4 trigger centred one unit above its cell, so it spans from
                // one unit below the cell's centre to three above. 'w' at (6, 11) in "tutorial"
                // gives a centre of (-11, 0) and a y span of -2 to 2.
                go.transform.position = Cell(x, y) + new Vector3(0, 1, 0);
                var box = go.AddComponent<BoxCollider2D>();
                box.size = new Vector2(1, 4);
                box.isTrigger = true;
                go.AddComponent<TutorialTrigger>().state = z.Value;
            }
    }
}
