/*
 * Holds the fixed game data and copies it into the two managers. The levels array is the one
 * source of level scenes. FillGameManager turns the entries with no challenge index into
 * PersistentGameManager's level table, and FillSinglePlayerManager turns the rest into
 * SinglePlayerManager's challenge setups, each in array order. FillGameManager also builds
 * players, teams, weapons and one environment per EnvironmentType, building Prefabs first and then
 * reading its weapon prefabs and layers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using GameType = PersistentGameManager.GameType;
using Env = PersistentGameManager.EnvironmentType;
using Req = PersistentGameManager.Levels.PlayerRequirement;

/// <summary>The boot scene's inspector data: players, heads, teams, weapons, the level table, environments and the challenge levels.</summary>
public static class Content
{
    /// <summary>One level scene: its build index, mode, player requirement, environment, layout and (challenges) its levelSetup index.</summary>
    public class LevelDef
    {
        public int scene;
        public GameType type;
        public Req players;
        public Env environment;
        public string layout;
        /// <summary>
        /// A value of -1 marks a multiplayer level. A value of 0 or more makes it a challenge, and
        /// the value also scales its targets in FillSinglePlayerManager.
        /// </summary>
        public int challenge = -1;
        /// <summary>What sudden death brings here (LevelManager.deathEvents).</summary>
        public LevelManager.DeathEvent[] deathEvents = { LevelManager.DeathEvent.Tsunami, LevelManager.DeathEvent.AirStrike };
    }

    public const int TutorialScene = 2;

    /// <summary>Every level scene after the tutorial. Multiplayer ones go into PersistentGameManager.levels, challenges into SinglePlayerManager.levelSetup.</summary>
    public static readonly LevelDef[] levels =
    {
        new LevelDef { scene = 3, type = GameType.ClassicDeathmatch, players = Req.Two, environment = Env.Random, layout = "arena", deathEvents = new[] { LevelManager.DeathEvent.Tsunami } },
        new LevelDef { scene = 4, type = GameType.ClassicDeathmatch, players = Req.Two, environment = Env.Random, layout = "towers", deathEvents = new[] { LevelManager.DeathEvent.AirStrike } },
        new LevelDef { scene = 5, type = GameType.ClassicDeathmatch, players = Req.Three, environment = Env.Random, layout = "arena", deathEvents = new[] { LevelManager.DeathEvent.AirStrike } },
        new LevelDef { scene = 6, type = GameType.ClassicDeathmatch, players = Req.Four, environment = Env.Random, layout = "towers", deathEvents = new[] { LevelManager.DeathEvent.Tsunami } },
        new LevelDef { scene = 7, type = GameType.ClassicDeathmatch, players = Req.Any, environment = Env.Random, layout = "teams" },
        new LevelDef { scene = 8, type = GameType.TeamDeathmatch, players = Req.Any, environment = Env.Random, layout = "teams" },
        new LevelDef { scene = 9, type = GameType.CatpureTheFlag, players = Req.Any, environment = Env.Random, layout = "flag" },
        new LevelDef { scene = 10, type = GameType.TurkeyHunt, players = Req.Any, environment = Env.Random, layout = "turkey" },
        new LevelDef { scene = 11, type = GameType.TurkeySingle, players = Req.Any, environment = Env.Random, layout = "turkey" },
        new LevelDef { scene = 12, type = GameType.SinglePlayer, environment = Env.Jungle, layout = "challenge", challenge = 0 },
        new LevelDef { scene = 13, type = GameType.SinglePlayer, environment = Env.Snow, layout = "challenge", challenge = 1 },
        new LevelDef { scene = 14, type = GameType.SinglePlayer, environment = Env.Desert, layout = "challenge", challenge = 2 },
        new LevelDef { scene = 15, type = GameType.SinglePlayer, environment = Env.City, layout = "challenge", challenge = 3 },
    };

    /// <summary>
    /// Kept out of levels, so neither fill method adds it to a table.
    /// </summary>
    public static readonly LevelDef tutorial = new LevelDef { scene = TutorialScene, type = GameType.Tutorial, environment = Env.Jungle, layout = "tutorial" };

    public static readonly string[] heads = { "Chicken", "Robot", "Pirate", "Ninja", "Viking", "Alien", "Clown", "Knight" };
    /// <summary>
    /// There are eight names for the eight players FillGameManager creates, and player i takes
    /// names[i].
    /// </summary>
    static readonly string[] names = { "BOB", "AMY", "JOE", "ZOE", "SAM", "KIM", "MAX", "EVA" };

    /// <summary>Environment folders under Resources/Art/Tilesets, one per EnvironmentType (Random borrows the jungle art).</summary>
    public static string Folder(Env e) { return e == Env.Random ? "Jungle" : e.ToString(); }

    public static void FillGameManager(PersistentGameManager g)
    {
        Prefabs.Build();
        g.players = new PersistentGameManager.Players[8];
        // Teams cycle every four players and heads every eight, so player 5 gets team 1, head 5
        // and layer FirstPlayerLayer + 5.
        for (int i = 0; i < 8; i++)
            g.players[i] = new PersistentGameManager.Players { name = names[i], team = (PersistentGameManager.Team)(i % 4), head = i % heads.Length,
                layer = Prefabs.FirstPlayerLayer + i, playerNumber = i };
        // This is a copy, so changes to the manager's array leave heads untouched.
        g.heads = (string[])heads.Clone();

        g.teams = new PersistentGameManager.Teams[4];
        for (int i = 0; i < 4; i++) g.teams[i] = new PersistentGameManager.Teams { color = (PersistentGameManager.Team)i, players = new int[0] };

        g.weapons = new PersistentGameManager.Weapons[14];
        // Indices 0 to 13 of Prefabs.weaponNames, weapons and superWeapons are read, so each must
        // hold at least 14 entries. Every weapon starts allowed with the same probability of 10.
        for (int i = 0; i < 14; i++)
            g.weapons[i] = new PersistentGameManager.Weapons { name = Prefabs.weaponNames[i], probability = 10, isAllowed = true,
                prefab = Prefabs.weapons[i], superPrefab = Prefabs.superWeapons[i] };

        var table = new List<PersistentGameManager.Levels>();
        // Challenge levels are skipped here and become challenge setups instead.
        foreach (LevelDef l in levels)
            if (l.challenge < 0)
                table.Add(new PersistentGameManager.Levels { playerRequirements = l.players, levelType = l.type, environment = l.environment, sceneNumber = l.scene });
        g.levels = table.ToArray();

        // There is one environment per enum value, in the order GetValues returns them.
        var envs = (Env[])System.Enum.GetValues(typeof(Env));
        g.environments = new PersistentGameManager.Environment[envs.Length];
        // Colours step with the enum index: at index 2 the sky is (120, 140, 220) and the water's
        // blue is 180.
        for (int i = 0; i < envs.Length; i++)
            g.environments[i] = new PersistentGameManager.Environment
            {
                type = envs[i],
                folderName = Folder(envs[i]),
                trees = Prefabs.trees,
                grass = Prefabs.grass,
                roots = Prefabs.roots,
                skyColor = new Color32((byte)(60 + 30 * i), 140, 220, 255),
                backgroundTint = new Color32(200, 200, (byte)(150 + 20 * i), 255),
                waterColor = new Color32(40, 90, (byte)(160 + 10 * i), 200),
                particles = Particle(envs[i]),
                postprocess = new PostProcessingProfile { name = "PostFX_" + envs[i] },
            };
        // The manager starts with no applicable levels and a random environment.
        g.applicableLevels = new List<int>();
        g.environment = Env.Random;
        g.randomEnvironment = true;
    }

    static PersistentGameManager.EnvironmentParticle Particle(Env e)
    {
        switch (e)
        {
            case Env.Jungle: return PersistentGameManager.EnvironmentParticle.Rain;
            case Env.Snow: return PersistentGameManager.EnvironmentParticle.Snow;
            case Env.Desert: return PersistentGameManager.EnvironmentParticle.HeatHaze;
            case Env.Forest: return PersistentGameManager.EnvironmentParticle.Fog;
            case Env.City: return PersistentGameManager.EnvironmentParticle.Clouds;
            // Random, and any value not listed above, gets no particles.
            default: return PersistentGameManager.EnvironmentParticle.None;
        }
    }

    /// <summary>The challenge levels (targets: clear time, shots, deaths, grenades) and their default progress, the first unlocked.</summary>
    public static void FillSinglePlayerManager(SinglePlayerManager s)
    {
        // Setups are added in levels order, not indexed by challenge. A challenge value of 2 gives
        // a 20 s clear time, 8 shots, 2 grenades and no deaths.
        var setup = new List<SinglePlayerManager.LevelSetup>();
        foreach (LevelDef l in levels)
            if (l.challenge >= 0)
                setup.Add(new SinglePlayerManager.LevelSetup { targetClearTime = 10 + 5 * l.challenge, targetShots = 4 + 2 * l.challenge, targetDeaths = 0,
                    targetGrenades = l.challenge, environment = l.environment, sceneIndex = l.scene });
        s.levelSetup = setup.ToArray();
        // There is one progress record per setup. Only the first starts unlocked, and every
        // personal best starts at 999.
        s.saveData = new SinglePlayerManager.LevelProgress[s.levelSetup.Length];
        for (int i = 0; i < s.saveData.Length; i++)
            s.saveData[i] = new SinglePlayerManager.LevelProgress { unlocked = i == 0, myClearTime = 999, myShots = 999, myDeaths = 999, myGrenades = 999 };
    }
}
