/*
 * Holds match setup, player and team data, weapon and level tables, and user settings on an object
 * kept across scene loads. StartGame records stats, resets scores on a first start and builds team
 * rosters. It then picks a scene through GetLevel, or uses a fixed or given one, and hands it to
 * LevelLoader. GetLevel draws from applicableLevels, a pool it rebuilds only when empty or when
 * the environment changes. Other objects read shared fields such as environment and gameIsPaused,
 * and the settings methods push resolution, vsync, mixer volumes and Rewired controller
 * assignment, then save through SaveGameManager and StatsManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;
using UnityEngine.Audio;
using Rewired;

public class PersistentGameManager : MonoBehaviour
{
    [Header("Player Setup")]
    public Players[] players;
    /// <summary>
    /// Head names indexed by Players.head; SetupPlayers hands the selected name to PlayerAnimator.
    /// </summary>
    public string[] heads;

    [Header("Team Setup")]
    public Teams[] teams;

    [Header("Weapon Setup")]
    public Weapons[] weapons;

    [Header("Level Setup")]
    public Levels[] levels;
    [Header("Environment Setup")]
    public Environment[] environments;

    public int roundTimer = 60;
    public int maxNumberOfPlayers = 8;
    /// <summary>
    /// Set by StartGame, and bounds the roster loops in team modes and the loop in SetupPlayers.
    /// </summary>
    public int numberOfPlayers = 1;
    public int numberOfRounds = 3;
    [Header("Runtime")]
    public int currentRoundTime;
    public int currentRound;
    public GameType gameType;
    public EnvironmentType environment;
    public WeaponsAllowed weaponsAllowed;
    public bool suddenDeath = true;
    public bool friendlyFireAllowed = true;
    public bool allowGoldenCrates = true;
    public bool randomEnvironment = true;
    public bool gameIsPaused;
    public bool gameInProgress;
    /// <summary>
    /// Pool of scene numbers that GetLevel draws from without replacement.
    /// </summary>
    public List<int> applicableLevels;
    private LevelLoader levelLoader;
    private ScoreScreenManager scoreScreen;
    private SinglePlayerManager singlePlayerManager;
    public Resolution[] resolutions;
    public Resolution currentResolution;
    public bool fullscreen = true;
    /// <summary>
    /// musicVol and sfxVol are linear gains, with 1 meaning full volume. CalculateDB converts them
    /// to decibels before they reach the mixer.
    /// </summary>
    public float musicVol = 1.0f;
    public float sfxVol = 1.0f;

    [Header("Game Options")]
    public bool firstPlayerMouseControl;
    /// <summary>
    /// Index into resolutions. Awake sets it to the entry matching the current screen size, and
    /// ApplyAllSettings reads it.
    /// </summary>
    public int currentResPosition;
    public int vSync;
    public AudioMixer mainMixer;
    private SaveGameManager saveGameManager;
    private MusicManager musicManager;
    private StatsManager statsManager;
    
    [System.Serializable]
    public class Weapons
    {
        public string name;
        public int probability;
        public bool isAllowed;
        public GameObject prefab;
        public GameObject superPrefab;
    }

    [System.Serializable]
    public class Players
    {
        public string name;
        public Team team;
        public int head;
        public int kills;
        /// <summary>
        /// Unity layer that SetupPlayers gives the player object and its children.
        /// </summary>
        public int layer;
        public int roundWins;
        public int joystickNumber;
        /// <summary>
        /// Number copied onto the Player component, and added to team rosters in team modes.
        /// </summary>
        public int playerNumber;
        public bool joystickAssigned;
        public float lastInputTime;
    }

    [System.Serializable]
    public class Levels
    {
        /// <summary>
        /// Filter used by GetLevel; a level marked Any is matched only by a request for Any.
        /// </summary>
        public PlayerRequirement playerRequirements;
        public GameType levelType;
        /// <summary>
        /// A level with Random here fits every environment in GetLevel.
        /// </summary>
        public EnvironmentType environment;
        /// <summary>
        /// Passed to LevelLoader.LoadLevel when GetLevel picks this level.
        /// </summary>
        public int sceneNumber;

        public enum PlayerRequirement
        {
            Any,
            Two,
            Three,
            Four,
        }
    }

    [System.Serializable]
    public class Environment
    {
        public EnvironmentType type;
        public string folderName;
        public GameObject[] trees;
        public GameObject[] grass;
        public GameObject[] roots;
        public Color32 skyColor;
        public Color32 backgroundTint;
        public Color32 waterColor;
        public EnvironmentParticle particles;
        public PostProcessingProfile postprocess;
    }

    [System.Serializable]
    public class Teams
    {
        public Team color;
        /// <summary>
        /// Roster of player numbers, emptied on a first start and appended to by StartGame in team
        /// modes.
        /// </summary>
        public int[] players;
        public int roundWins;
        public int kills;
    }

    public enum Team
    {
        Red,
        Blue,
        Green,
        Yellow,
    }

    public enum EnvironmentParticle {
        None,
        Rain,
        Snow,
        HeatHaze,
        Fog,
        Clouds,
    }

    public enum WeaponsAllowed
    {
        All,
        GrenadesOnly,
        GunsOnly
    }

    public enum EnvironmentType
    {
        /// <summary>
        /// Random is value 0, and GetLevel re-rolls until it gets a concrete environment.
        /// </summary>
        Random,
        Jungle,
        Snow,
        Desert,
        Forest,
        City
    }

    public enum GameType
    {
        SinglePlayer,
        ClassicDeathmatch,
        TeamDeathmatch,
        CatpureTheFlag,
        TurkeyHunt,
        Tutorial,
        TurkeySingle,
        Joust
    }

    /// <summary>
    /// Finds the other managers once by type, and keeps the references for the life of this object.
    /// </summary>
    private void Awake()
    {
        Cursor.visible = false;
        DontDestroyOnLoad(gameObject);
        saveGameManager = FindObjectOfType<SaveGameManager>();
        levelLoader = FindObjectOfType<LevelLoader>();
        scoreScreen = FindObjectOfType<ScoreScreenManager>();
        musicManager = FindObjectOfType<MusicManager>();
        statsManager = FindObjectOfType<StatsManager>();
        singlePlayerManager = FindObjectOfType<SinglePlayerManager>();

        resolutions = Screen.resolutions;
        currentResolution = Screen.currentResolution;

        // If several entries share the current width and height, as with different refresh rates,
        // the last one is kept.
        for(int i = 0; i < resolutions.Length; i++) {

            if(resolutions[i].height == currentResolution.height && resolutions[i].width == currentResolution.width) {
                currentResPosition = i;
            }
        }
        
    }

    void Start()
    {
        SetBasicSettings();
    }

    /// <summary>
    /// Picks a scene for the given mode and player requirement and removes it from
    /// applicableLevels, so levels do not repeat until the list is empty or the environment changes.
    /// </summary>
    private int GetLevel(GameType type, Levels.PlayerRequirement players)
    {
        // env starts as the stored environment and changes only when randomEnvironment is set.
        EnvironmentType env = environment;
        if (randomEnvironment)
        {
            env = EnvironmentType.Random;

            while (env == EnvironmentType.Random)
            {
                // Random.Range with ints excludes the maximum, so this yields 0 to 5. A 0 (Random)
                // loops again, leaving the five concrete environments equally likely.
                env = (EnvironmentType)Random.Range(0, System.Enum.GetValues(typeof(EnvironmentType)).Length);
            }
        }

        // The chosen environment is written back so music and stings can read it. A new
        // environment drops the list built for the old one.
        if (env != environment) applicableLevels.Clear();
        environment = env;

        // The list is rebuilt only once it is empty. A list filled for one mode is reused for
        // later calls even if the type has changed, until it is used up or reset by the option
        // methods.
        if (applicableLevels.Count == 0)
        {
            applicableLevels = new List<int>();
            // The requested size is a minimum for Two and Three: Two accepts levels marked Two,
            // Three or Four, and Three accepts Three or Four. Any and Four need an exact match.
            // For example, a three-player deathmatch can draw a four-player level but not a
            // two-player one.
            switch (players)
            {
                case Levels.PlayerRequirement.Any:
                    for (int i = 0; i < levels.Length; i++)
                    {
                        if (levels[i].levelType == type)
                        {
                            if (levels[i].environment == env || levels[i].environment == EnvironmentType.Random)
                            {
                                if (levels[i].playerRequirements == players)
                                {
                                    applicableLevels.Add(levels[i].sceneNumber);
                                }
                            }
                        }
                    }
                    break;
                case Levels.PlayerRequirement.Two:
                    for (int i = 0; i < levels.Length; i++)
                    {
                        if (levels[i].levelType == type)
                        {
                            if (levels[i].environment == env || levels[i].environment == EnvironmentType.Random)
                            {
                                if (levels[i].playerRequirements == Levels.PlayerRequirement.Two ||
                                   levels[i].playerRequirements == Levels.PlayerRequirement.Three ||
                                   levels[i].playerRequirements == Levels.PlayerRequirement.Four)
                                {
                                    applicableLevels.Add(levels[i].sceneNumber);
                                }
                            }
                        }
                    }
                    break;
                case Levels.PlayerRequirement.Three:
                    for (int i = 0; i < levels.Length; i++)
                    {
                        if (levels[i].levelType == type)
                        {
                            if (levels[i].environment == env || levels[i].environment == EnvironmentType.Random)
                            {
                                if (levels[i].playerRequirements == Levels.PlayerRequirement.Three ||
                                   levels[i].playerRequirements == Levels.PlayerRequirement.Four)
                                {
                                    applicableLevels.Add(levels[i].sceneNumber);
                                }
                            }
                        }
                    }
                    break;
                case Levels.PlayerRequirement.Four:
                    for (int i = 0; i < levels.Length; i++)
                    {
                        if (levels[i].levelType == type)
                        {
                            if (levels[i].environment == env || levels[i].environment == EnvironmentType.Random)
                            {
                                if (levels[i].playerRequirements == players)
                                {
                                    applicableLevels.Add(levels[i].sceneNumber);
                                }
                            }
                        }
                    }
                    break;
            }
        }

        // If no level matched, the list is empty and indexing throws.
        int l = applicableLevels[Random.Range(0, applicableLevels.Count)];
        // Remove takes out only the first matching value, so a scene number listed twice can still
        // be drawn again.
        applicableLevels.Remove(l);

        return l;
    }

    /// <summary>
    /// Flips gameIsPaused and freezes or resumes time with it. With forceOff, time resumes but
    /// gameIsPaused is left unchanged, so readers of the flag, such as the music volume, still see
    /// its old value.
    /// </summary>
    public void TogglePauseGame(bool forceOff = false) {
        
        if(!forceOff) {
        
        gameIsPaused = !gameIsPaused;

            if(gameIsPaused) {
                Time.timeScale = 0;
            }

            if(!gameIsPaused) {
                Time.timeScale = 1;
            }
        }

        if(forceOff) {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Counts the round in saved stats and writes both save files. Then, for the given mode, it
    /// picks or fixes a scene and loads it. firstStart is passed through to LoadLevel and also
    /// clears scores and rosters. levelNumber is used only for SinglePlayer, and singlePlayerIndex
    /// only to read that level's environment.
    /// </summary>
    public void StartGame(GameType type, int levelNumber, int numPlayers, bool firstStart, int singlePlayerIndex = 0)
    {
        
        if(type == GameType.SinglePlayer) {
            statsManager.saveData.numberOfSinglePlayerRoundsPlayed++;
        }
        // Tutorial, TurkeySingle and Joust add to neither counter.
        if(type == GameType.ClassicDeathmatch || type == GameType.TeamDeathmatch || type == GameType.CatpureTheFlag || type == GameType.TurkeyHunt) {
            statsManager.saveData.numberOfMultiplayerRoundsPlayed++;
        }
        
        saveGameManager.WriteSaveData();
        statsManager.WriteSaveData();

        int levelToPlay = 0;

        // Only the first start of a match clears round wins, kills and team rosters. Later rounds
        // keep them.
        if (firstStart)
        {
            for (int i = 0; i < players.Length; i++)
            {
                players[i].roundWins = 0;
                players[i].kills = 0;
            }

            for(int i = 0; i < teams.Length; i++) {
                teams[i].roundWins = 0;
                teams[i].kills = 0;
                teams[i].players = new int[0];
            }
        }

        numberOfPlayers = numPlayers;

        switch (type)
        {
            case GameType.ClassicDeathmatch:

                // Each player gets the team at its own index, so players 0 to 3 become Red, Blue,
                // Green and Yellow.
                for (int i = 0; i < players.Length; i++)
                {
                    players[i].team = (Team)i;
                }

                // The player count picks the level requirement: 2, 3 and 4 map to Two, Three and
                // Four, and more than 4 maps to Any. With fewer than 2 players, no branch runs and
                // nothing is loaded.
                if (numPlayers == 2)
                {
                    levelToPlay = GetLevel(GameType.ClassicDeathmatch, Levels.PlayerRequirement.Two);
                    if (firstStart)
                    {
                        levelLoader.LoadLevel(levelToPlay, true);
                    }
                    else
                    {
                        levelLoader.LoadLevel(levelToPlay, false);
                    }
                }
                else if (numPlayers == 3)
                {
                    levelToPlay = GetLevel(GameType.ClassicDeathmatch, Levels.PlayerRequirement.Three);
                    if (firstStart)
                    {
                        levelLoader.LoadLevel(levelToPlay, true);
                    }
                    else
                    {
                        levelLoader.LoadLevel(levelToPlay, false);
                    }
                }
                else if (numPlayers == 4)
                {
                    levelToPlay = GetLevel(GameType.ClassicDeathmatch, Levels.PlayerRequirement.Four);
                    if (firstStart)
                    {
                        levelLoader.LoadLevel(levelToPlay, true);
                    }
                    else
                    {
                        levelLoader.LoadLevel(levelToPlay, false);
                    }
                }
                else if (numPlayers > 4)
                {
                    levelToPlay = GetLevel(GameType.ClassicDeathmatch, Levels.PlayerRequirement.Any);
                    if (firstStart)
                    {
                        levelLoader.LoadLevel(levelToPlay, true);
                    }
                    else
                    {
                        levelLoader.LoadLevel(levelToPlay, false);
                    }
                }
                break;
            case GameType.TeamDeathmatch:
                // Only the first numberOfPlayers entries of players are placed, each into every
                // team whose color matches its team.
                for (int i = 0; i < numberOfPlayers; i++) {

                    for(int j = 0; j < teams.Length; j++) {

                        if(teams[j].color == players[i].team) {

                            // The roster grows by one, keeping the members added earlier.
                            System.Array.Resize(ref teams[j].players, teams[j].players.Length + 1);
                            teams[j].players[teams[j].players.Length - 1] = players[i].playerNumber;
                        }
                    }
                }
                levelToPlay = GetLevel(GameType.TeamDeathmatch, Levels.PlayerRequirement.Any);
                if (firstStart)
                {
                    levelLoader.LoadLevel(levelToPlay, true);
                }
                else
                {
                    levelLoader.LoadLevel(levelToPlay, false);
                }
                break;
            case GameType.CatpureTheFlag:
                for (int i = 0; i < numberOfPlayers; i++) {

                    for(int j = 0; j < teams.Length; j++) {

                        if(teams[j].color == players[i].team) {

                            System.Array.Resize(ref teams[j].players, teams[j].players.Length + 1);
                            teams[j].players[teams[j].players.Length - 1] = players[i].playerNumber;
                        }
                    }
                }
                levelToPlay = GetLevel(GameType.CatpureTheFlag, Levels.PlayerRequirement.Any);
                if (firstStart)
                {
                    levelLoader.LoadLevel(levelToPlay, true);
                }
                else
                {
                    levelLoader.LoadLevel(levelToPlay, false);
                }
                break;
            // The tutorial always loads scene 2 without GetLevel and passes false to LoadLevel
            // whatever firstStart is. It fixes the Jungle environment for the music.
            case GameType.Tutorial:
                gameType = GameType.Tutorial;
                randomEnvironment = false;
                environment = EnvironmentType.Jungle;
                levelLoader.LoadLevel(2, false);
                break;
            case GameType.SinglePlayer:
                gameType = GameType.SinglePlayer;
                randomEnvironment = false;
                suddenDeath = false;
                // The scene comes straight from levelNumber and the environment from the setup
                // entry at singlePlayerIndex, so music and stings match that level.
                environment = singlePlayerManager.levelSetup[singlePlayerIndex].environment;
                if (firstStart)
                {
                    levelLoader.LoadLevel(levelNumber, true);
                }
                else
                {
                    levelLoader.LoadLevel(levelNumber, false);
                }
                break;
            case GameType.TurkeyHunt:
                // Turning off randomEnvironment before GetLevel makes it use Jungle instead of
                // rolling an environment.
                randomEnvironment = false;
                currentRound = 0;
                environment = EnvironmentType.Jungle;
                weaponsAllowed = WeaponsAllowed.GunsOnly;
                suddenDeath = false;
                levelToPlay = GetLevel(GameType.TurkeyHunt, Levels.PlayerRequirement.Any);
                if (firstStart)
                {
                    levelLoader.LoadLevel(levelToPlay, true);
                }
                else
                {
                    levelLoader.LoadLevel(levelToPlay, false);
                }
                break;
            case GameType.TurkeySingle:
                randomEnvironment = false;
                // The solo variant forces one player on top of the TurkeyHunt settings.
                numberOfPlayers = 1;
                currentRound = 0;
                environment = EnvironmentType.Jungle;
                weaponsAllowed = WeaponsAllowed.GunsOnly;
                suddenDeath = false;
                levelToPlay = GetLevel(GameType.TurkeySingle, Levels.PlayerRequirement.Any);
                if (firstStart)
                {
                    levelLoader.LoadLevel(levelToPlay, true);
                }
                else
                {
                    levelLoader.LoadLevel(levelToPlay, false);
                }
                break;
        }

        // Within this class, gameInProgress is only ever set to false, by ResetAllOptions and
        // SetDefaultOptions.
        if(!gameInProgress) {
            musicManager.StopMusic();
            musicManager.PlaySpecificSting(MusicManager.StingChoice.PlayersReady);
            //Start tracking stats
            statsManager.StartTrackingStats();
        }
    }

    /// <summary>
    /// Pairs the objects tagged Player with players by position in the array FindGameObjectsWithTag
    /// returns, for the first numberOfPlayers entries. It copies layer, number, team, name and head
    /// onto them. With fewer tagged objects than numberOfPlayers, indexing throws.
    /// </summary>
    public void SetupPlayers()
    {
        GameObject[] playerObjects = GameObject.FindGameObjectsWithTag("Player");

        for (int i = 0; i < numberOfPlayers; i++)
        {
            playerObjects[i].layer = players[i].layer;

            // GetComponentsInChildren includes the root's own Transform, so the root layer is set
            // again here. Children tagged UI are moved to layer 25 instead of the player's layer.
            Transform[] childTransforms = playerObjects[i].transform.GetComponentsInChildren<Transform>();

            for(int j = 0; j < childTransforms.Length; j++) {
                childTransforms[j].gameObject.layer = players[i].layer;
                if(childTransforms[j].gameObject.tag == "UI") {
                    childTransforms[j].gameObject.layer = 25;
                }
            }

            playerObjects[i].GetComponent<Player>().playerNumber = players[i].playerNumber;
            playerObjects[i].GetComponent<Player>().team = players[i].team;
            playerObjects[i].GetComponent<Player>().namePanel.text = players[i].name;
            playerObjects[i].GetComponent<PlayerAnimator>().head = heads[players[i].head];
            playerObjects[i].GetComponent<PlayerAnimator>().SetHeadAnimations();
            
            // The name text takes the team color; a team value outside the four named ones leaves
            // the color as it was.
            if(playerObjects[i].GetComponent<Player>().team == Team.Red) {
                playerObjects[i].GetComponent<Player>().namePanel.color = Color.red;
            }
            if(playerObjects[i].GetComponent<Player>().team == Team.Blue) {
                playerObjects[i].GetComponent<Player>().namePanel.color = Color.blue;
            }
            if(playerObjects[i].GetComponent<Player>().team == Team.Green) {
                playerObjects[i].GetComponent<Player>().namePanel.color = Color.green;
            }
            if(playerObjects[i].GetComponent<Player>().team == Team.Yellow) {
                playerObjects[i].GetComponent<Player>().namePanel.color = Color.yellow;
            }
        }
    }

    /// <summary>
    /// This sets a 30 second timer and 3 rounds, while SetDefaultOptions sets 60 and 5. This one
    /// leaves weapon permissions alone.
    /// </summary>
    public void ResetAllOptions() {
        environment = EnvironmentType.Random;
        roundTimer = 30;
        numberOfRounds = 3;
        gameType = GameType.ClassicDeathmatch;
        weaponsAllowed = WeaponsAllowed.All;
        // A fresh empty list makes the next GetLevel rebuild its pool.
        applicableLevels = new List<int>();
        suddenDeath = true;
        friendlyFireAllowed = true;
        allowGoldenCrates = true;
        randomEnvironment = true;
        gameInProgress = false;
        currentRound = 0;
    }

    /// <summary>
    /// Only the team kill total rises here. The per-player kill goes to StatsManager, and
    /// Players.kills is not changed.
    /// </summary>
    public void ScoreKill(int player, Team team)
    {
        //Track stat
        statsManager.TrackStat(player, StatsManager.StatType.Kill);

        for (int i = 0; i < teams.Length; i++)
        {
            if (teams[i].color == team)
            {
                teams[i].kills++;
            }
        }
    }

    public void ScoreRoundWin(int player, Team team)
    {
        // player is used directly as an index into players. The win also counts for every team of
        // the given color, and then the score screen shows it.
        players[player].roundWins++;

        for (int i = 0; i < teams.Length; i++)
        {
            if (teams[i].color == team)
            {
                teams[i].roundWins++;
            }
        }

        scoreScreen.ShowScores(player, team);
    }

    public void SetDefaultOptions()
    {
        gameInProgress = false;
        roundTimer = 60;
        suddenDeath = true;
        numberOfRounds = 5;
        currentRound = 0;
        applicableLevels = new List<int>();
        weaponsAllowed = WeaponsAllowed.All;
        environment = EnvironmentType.Random;
        randomEnvironment = true;
        friendlyFireAllowed = true;
        allowGoldenCrates = true;

        // Unlike ResetAllOptions, this also allows every weapon again.
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].isAllowed = true;
        }
    }

    /// <summary>
    /// Clears wins and kills but keeps team rosters, unlike the first-start reset in StartGame.
    /// </summary>
    public void ResetAllPlayerScores()
    {
        for (int i = 0; i < players.Length; i++)
        {
            players[i].roundWins = 0;
            players[i].kills = 0;
        }

        for (int i = 0; i < teams.Length; i++)
        {
            teams[i].roundWins = 0;
            teams[i].kills = 0;
        }
    }

    public GameObject GetRandomWeapon(bool super = false)
    {
        List<Weapons> allowedWeapons = new List<Weapons>();

        for (int i = 0; i < weapons.Length; i++)
        {
            if (weapons[i].isAllowed)
            {
                allowedWeapons.Add(weapons[i]);
            }
        }

        // Each allowed weapon is drawn in proportion to its probability. With no allowed weapons,
        // or no probability above 0, indexing throws.
        int total = 0;
        foreach (Weapons w in allowedWeapons) total += w.probability;
        int roll = Random.Range(0, total);
        int index = 0;
        // Worked example: probabilities 5, 3 and 2 give a total of 10. A roll of 6 passes the
        // first weapon (6 >= 5, leaving 1) and stops at the second, since 1 < 3, so index is 1.
        while (roll >= allowedWeapons[index].probability)
        {
            roll -= allowedWeapons[index].probability;
            index++;
        }

        // super picks the superPrefab of the same weapon, so one draw decides the weapon either
        // way.
        if(super) {
            return allowedWeapons[index].superPrefab;
        } else {
            return allowedWeapons[index].prefab;
        }
    }

    //Settings
    public void ApplyAllSettings() {
        // The resolution is applied from currentResPosition, then vsync, volumes and controllers,
        // and finally both save files are written.
        Screen.SetResolution(resolutions[currentResPosition].width, resolutions[currentResPosition].height, fullscreen);
        SetBasicSettings();
        SaveSettings();
    }

    /// <summary>
    /// Applies the stored settings without saving. Start calls it once, and ApplyAllSettings calls
    /// it before saving.
    /// </summary>
    private void SetBasicSettings() {
        QualitySettings.vSyncCount = vSync;
        // The names must match parameters exposed on mainMixer, and the values are decibels from
        // CalculateDB.
        mainMixer.SetFloat("SFXvol", CalculateDB(sfxVol));
        mainMixer.SetFloat("MusicVol", CalculateDB(musicVol));

        //Player1 controller settings
        if(firstPlayerMouseControl) {
            // Both branches strip joysticks from every Rewired player and reassign them
            // automatically. They differ only in whether player 0 is excluded, so with mouse
            // control on, auto-assignment skips player 0.
            ReInput.players.GetPlayer(0).controllers.excludeFromControllerAutoAssignment = true;
            for(int i = 0; i < ReInput.players.playerCount; i++) {
                ReInput.players.GetPlayer(i).controllers.ClearControllersOfType<Joystick>();
            }
            ReInput.controllers.AutoAssignJoysticks();
        } else {
            ReInput.players.GetPlayer(0).controllers.excludeFromControllerAutoAssignment = false;
            for(int i = 0; i < ReInput.players.playerCount; i++) {
                ReInput.players.GetPlayer(i).controllers.ClearControllersOfType<Joystick>();
            }
            ReInput.controllers.AutoAssignJoysticks();
        }
    }

    private void SaveSettings() {
        saveGameManager.WriteSaveData();
        statsManager.WriteSaveData();
    }

    /// <summary>
    /// Converts linear gain to decibels: 1 gives 0 dB and 0.5 gives about -6 dB. A volume of 0
    /// gives negative infinity, which is replaced by -80.
    /// </summary>
    private float CalculateDB(float vol) {

        float vfxDB = 20f * Mathf.Log10(vol);
        if(float.IsInfinity(vfxDB)) {
            vfxDB = -80f;
        }
        return vfxDB;
    }
}
