/*
 * Drives the end-of-round and end-of-game screens for every mode on one canvas that is kept across
 * scene loads. ShowScores picks a coroutine by game type. Team and free-for-all modes light one
 * bullet per round won, and turkey hunt lights one drumstick per kill. The single-player turkey
 * and challenge screens compare the result against saved bests and store any new ones. Each path
 * ends by restarting the round through LevelManager, opening the Rematch or SingleOptions menu, or
 * loading a scene, and each of those exits calls CloseAllWindows first to hide the panels and
 * clear scoreScreenOpen.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Rewired;

public class ScoreScreenManager : MonoBehaviour {

    PersistentGameManager gameManager;



    public Canvas mainCanvas;

    [Header("Sprites")]
    public Sprite bulletOn;
    public Sprite bulletOff;

    [Header("Particles")]
    public GameObject bulletAppear;

    [Header("Draw Screen")]
    public GameObject drawHolder;

    [Header("Rematch Screen")]
    public GameObject rematchHolder;
    public Text rematchYes;
    public Text rematchNo;

    [Header("Team UI Setup")]
    public GameObject teamHolder;
    public Text teamTitle;
    public UITeam[] teams;

    [Header("Player UI Setup")]
    public GameObject playerHolder;
    public Text playerTitle;
    public UIPlayer[] players;

    [Header("Turkey UI Setup")]
    public GameObject turkeyHolder;
    public Text turkeyTitle;
    public UITurkey[] turkeys;
    public Sprite turkeyOn;
    public Sprite turkeyOff;

    public GameObject turkeySingleHolder;
    public Text turkeySingleTitle;
    public Text turkeySingleScore;
    public Text turkeySingleFinish;

    [Header("Single Player Setup")]
    public GameObject singleHolder;
    public Text challengeTitle;

    public Sprite medalOn;
    public Sprite medalOff;

    public Image deathMedal;
    public Text deathTarget;
    public Text deathAchieved;
    public Text deathRecord;

    public Image speedMedal;
    public Text speedTarget;
    public Text speedAchieved;
    public Text speedRecord;

    public Image ammoMedal;
    public Text ammoTarget;
    public Text ammoAchieved;
    public Text ammoRecord;


    public GameObject singleChoice;
    public Text singleRetry;
    public Text singleNext;
    public Text singleQuit;

    [Header("Awards Setup")]
    public Text[] awardText;
    public GameObject awardsHolder;


    [Header("Audio Setup")]
    public AudioClip appearSound;
    public AudioClip tickSound;

    AudioSource aSource;

    LevelLoader levelLoader;
    LevelManager levelManager;
    MusicManager musicManager;
    StatsManager statsManager;
    SinglePlayerManager singlePlayerManager;

    /// <summary>
    /// These lists are rebuilt on every ShowScores call and filled by the chosen coroutine with
    /// only the UI slots used this time. The full teams, players and turkeys arrays never change
    /// size.
    /// </summary>
    public List<UITeam> activeTeams;
    public List<UIPlayer> activePlayers;
    public List<UITurkey> activeTurkeys;

    /// <summary>
    /// This reads input for the first Rewired player only, and every menu in this class is driven
    /// by this one player.
    /// </summary>
    Rewired.Player rewiredPlayer;


    /// <summary>
    /// Each show path sets this to true, and only CloseAllWindows sets it back to false.
    /// </summary>
    public bool scoreScreenOpen;

    /// <summary>
    /// The managers are looked up once here and then used in later scenes too, because the object
    /// survives loads through DontDestroyOnLoad. LevelManager is not cached here; ShowScores
    /// fetches it each time.
    /// </summary>
    void Awake()
    {
        gameManager = FindObjectOfType<PersistentGameManager>();
        levelLoader = FindObjectOfType<LevelLoader>();
        musicManager = FindObjectOfType<MusicManager>();
        singlePlayerManager = FindObjectOfType<SinglePlayerManager>();


        aSource = GetComponent<AudioSource>();
        statsManager = FindObjectOfType<StatsManager>();

        rewiredPlayer = ReInput.players.GetPlayer(0);

        DontDestroyOnLoad(gameObject);
    }



    /// <summary>
    /// This is the entry point for the multiplayer modes and must run before the coroutines it
    /// starts. It creates the active lists they append to and caches levelManager, which
    /// ShowPlayerScores, ShowTurkeySingleScores and Rematch read later. The team argument only
    /// feeds the round-win title in team modes.
    /// </summary>
    public void ShowScores(int player = 0, PersistentGameManager.Team team = PersistentGameManager.Team.Red)
    {
        scoreScreenOpen = true;

        levelManager = FindObjectOfType<LevelManager>();
        levelManager.roundComplete = true;

        // Camera.main belongs to whichever scene is loaded now, so the persistent canvas is
        // pointed at it again on every call.
        mainCanvas.worldCamera = Camera.main;

        activeTeams = new List<UITeam>();
        activePlayers = new List<UIPlayer>();
        activeTurkeys = new List<UITurkey>();


        // check for teams, set correct screen to open and get active UI stuff together
        turkeySingleTitle.text = null;
        // All four titles are blanked here so that text left from a previous result is gone before
        // the coroutine writes the new one.
        turkeyTitle.text = null;
        teamTitle.text = null;
        playerTitle.text = null;

        // Capture the flag is scored per team, like team deathmatch, and any game type not listed
        // here falls through to per-player scoring.
        if (gameManager.gameType == PersistentGameManager.GameType.TeamDeathmatch || gameManager.gameType == PersistentGameManager.GameType.CatpureTheFlag)
        {
            StartCoroutine(ShowTeamScores(team));
        }
        else if (gameManager.gameType == PersistentGameManager.GameType.TurkeyHunt)
        {
            StartCoroutine(ShowTurkeyScores());
        }
        else if (gameManager.gameType == PersistentGameManager.GameType.TurkeySingle)
        {
            StartCoroutine(ShowTurkeySingleScores());
        }
        else
        {
            StartCoroutine(ShowPlayerScores());
        }
    }


    // Show the single player challenge screen
    public IEnumerator ShowSingleScores(int index, float timer, int deaths, int shots, int grenades)
    {
        // This is called directly rather than through ShowScores, so it uses none of the active
        // lists. Each stat is compared with saveData before saveData is overwritten further down,
        // so Personal Best is judged against the previous record.
        scoreScreenOpen = true;
        challengeTitle.text = "Challenge Complete!";
        challengeTitle.color = Color.white;
        // Colour cycling on the title is switched off here and only switched back on if the run is
        // aced.
        challengeTitle.gameObject.GetComponent<TextColorRandomiser>().enabled = false;

        yield return new WaitForSeconds(1f);

        singleHolder.SetActive(true);

        //Record the amount of deaths
        deathTarget.text = "Target = " + singlePlayerManager.levelSetup[index].targetDeaths;
        deathAchieved.text = "You = " + deaths;



        //Show that a record has been set
        if (deaths < singlePlayerManager.saveData[index].myDeaths)
        {
            // The test is a strict less-than, so equalling the stored record does not count as a
            // new best.
            deathRecord.text = "Personal Best!";
        }
        else
        {
            deathRecord.text = null;
        }

        //Decide whether target is reached for medal
        if (deaths <= singlePlayerManager.levelSetup[index].targetDeaths || singlePlayerManager.saveData[index].myDeaths <= singlePlayerManager.levelSetup[index].targetDeaths)
        {
            // A medal lights if either this run or the stored best meets the target, so a medal
            // once earned stays lit on a worse rerun. For example, with a target of 3 deaths, this
            // run at 5 and a stored best of 2, the result is medalOn.
            deathMedal.sprite = medalOn;
        }
        else
        {
            deathMedal.sprite = medalOff;
        }


        //Record the time it take to complete
        speedTarget.text = "Target = " + singlePlayerManager.levelSetup[index].targetClearTime + " secs";
        // The time shown is rounded to two decimals, but the unrounded timer is the value compared
        // and saved.
        speedAchieved.text = "You = " + System.Math.Round(timer, 2) + " secs";

        //Show that a record has been set
        if (timer < singlePlayerManager.saveData[index].myClearTime)
        {
            speedRecord.text = "Personal Best!";
        }
        else
        {
            speedRecord.text = null;
        }
            
        //Decide whether target is reached for medal
        if (timer <= singlePlayerManager.levelSetup[index].targetClearTime || singlePlayerManager.saveData[index].myClearTime <= singlePlayerManager.levelSetup[index].targetClearTime)
        {
            speedMedal.sprite = medalOn;
        }
        else
        {
            speedMedal.sprite = medalOff;
        }

        //Record the amount of ammo used
        ammoTarget.text = "Shots = " + singlePlayerManager.levelSetup[index].targetShots + " / Grenades = " + singlePlayerManager.levelSetup[index].targetGrenades;
        ammoAchieved.text = "Shots = " + shots + " / Grenades = " + grenades;
        //Show that a record has been set
        if (shots < singlePlayerManager.saveData[index].myShots || grenades < singlePlayerManager.saveData[index].myGrenades)
        {
            // Beating the stored record on shots alone or on grenades alone is enough to show this
            // label.
            ammoRecord.text = "Personal Best!";
        }
        else
        {
            ammoRecord.text = null;
        }

        //Decide whether target is reached for medal
        if ((shots <= singlePlayerManager.levelSetup[index].targetShots && grenades <= singlePlayerManager.levelSetup[index].targetGrenades) || (singlePlayerManager.saveData[index].myShots <= singlePlayerManager.levelSetup[index].targetShots && singlePlayerManager.saveData[index].myGrenades <= singlePlayerManager.levelSetup[index].targetGrenades))
        {
            // Shots and grenades must both be within target together, either in this run or in the
            // stored bests. The stored pair is saved as two separate records below, so the two
            // values can come from different runs.
            ammoMedal.sprite = medalOn;
        }
        else
        {
            ammoMedal.sprite = medalOff;
        }


        //If all boxes are ticked, show that challenge has been aced
        if (shots <= singlePlayerManager.levelSetup[index].targetShots && deaths <= singlePlayerManager.levelSetup[index].targetDeaths && timer <= singlePlayerManager.levelSetup[index].targetClearTime && grenades <= singlePlayerManager.levelSetup[index].targetGrenades)
        {
            // Acing needs all four of this run's values within target at the same time, and stored
            // bests do not count here. This method only ever sets the aced flag and never clears
            // it.
            challengeTitle.gameObject.GetComponent<TextColorRandomiser>().enabled = true;
            challengeTitle.text = "CHALLENGE ACED!";
            singlePlayerManager.saveData[index].aced = true;
        }

        //Save records
        singlePlayerManager.saveData[index].cleared = true;
        // Each stat is saved on its own with <=, so a record in one category is kept even if the
        // others got worse, and a tie rewrites the same value.
        if (timer <= singlePlayerManager.saveData[index].myClearTime)
        {
            singlePlayerManager.saveData[index].myClearTime = timer;
        }
        if (deaths <= singlePlayerManager.saveData[index].myDeaths)
        {
            singlePlayerManager.saveData[index].myDeaths = deaths;
        }
        if (shots <= singlePlayerManager.saveData[index].myShots)
        {
            singlePlayerManager.saveData[index].myShots = shots;
        }

        if (grenades <= singlePlayerManager.saveData[index].myGrenades)
        {
            singlePlayerManager.saveData[index].myGrenades = grenades;
        }

        // The updated entry is persisted before the options menu appears.
        singlePlayerManager.Save();


        yield return new WaitForSeconds(1f);

        // Control passes to the retry, next and quit menu, and this coroutine ends here.
        StartCoroutine(SingleOptions(index));
    }


    // Activate the team UI screen
    IEnumerator ShowTeamScores(PersistentGameManager.Team team)
    {
        // After a one-second wait, the team screen lays out one UI slot for each team that has
        // players, lights bullets for rounds won, and then chooses between game over and the next
        // round.
        scoreScreenOpen = true;

        yield return new WaitForSeconds(1f);

        teamHolder.SetActive(true);
        // position is the next free UI slot, so slots are packed in order even when a team in
        // between has no players. For example, if only the second and fourth teams have players,
        // they take UI slots 0 and 1.
        int position = 0;

        // Assign active teams
        for (int a = 0; a < gameManager.teams.Length; a++)
        {
            if (gameManager.teams[a].players.Length > 0)
            {
                activeTeams.Add(teams[position]);
                // The slot keeps the team it now shows, and the scoring loop below matches slots
                // back to teams by this colour.
                activeTeams[position].color = gameManager.teams[a].color;
                position++;
            }
        }

        // Setup the UI
        for (int b = 0; b < activeTeams.Count; b++)
        {
            activeTeams[b].mainHolder.SetActive(true);
            // Only the first numberOfRounds bullets are shown, and each starts unlit.
            // CloseAllWindows hides them again later.
            for (int c = 0; c < gameManager.numberOfRounds; c++)
            {
                activeTeams[b].bullets[c].gameObject.SetActive(true);
                activeTeams[b].bullets[c].sprite = bulletOff;
            }
        }

        // Update scores
        for (int i = 0; i < gameManager.teams.Length; i++)
        {
            for (int x = 0; x < activeTeams.Count; x++)
            {
                if (activeTeams[x].color == gameManager.teams[i].color)
                {
                    // The enum value's name is used as the display text, so Red gives "Red Team".
                    activeTeams[x].namePanel.text = gameManager.teams[i].color + " Team";

                    if (activeTeams[x].color == PersistentGameManager.Team.Red)
                    {
                        activeTeams[x].namePanel.color = Color.red;
                    }
                    if (activeTeams[x].color == PersistentGameManager.Team.Blue)
                    {
                        activeTeams[x].namePanel.color = Color.blue;
                    }
                    if (activeTeams[x].color == PersistentGameManager.Team.Green)
                    {
                        activeTeams[x].namePanel.color = Color.green;
                    }
                    if (activeTeams[x].color == PersistentGameManager.Team.Yellow)
                    {
                        activeTeams[x].namePanel.color = Color.yellow;
                    }

                    // One bullet lights per round won, each revealed 0.1 seconds apart with a
                    // sound, and the last bullet plays appearSound a second time.
                    for (int v = 0; v < gameManager.teams[i].roundWins; v++)
                    {
                        aSource.PlayOneShot(appearSound);
                        activeTeams[x].bullets[v].sprite = bulletOn;

                        if (v == gameManager.teams[i].roundWins - 1)
                        {
                            aSource.PlayOneShot(appearSound);


                            yield return new WaitForSeconds(0.1f);
                        }
                        else
                        {
                            yield return new WaitForSeconds(0.1f);

                        }
                    }

                }
            }
        }

        // Check for winning team
        int winningTeamScore = 0;
        // Because the test is a strict >, the first team in array order wins a tie. If no team has
        // any wins, the score stays 0 and the winner stays Red.
        PersistentGameManager.Team winningTeam = PersistentGameManager.Team.Red;

        for (int i = 0; i < gameManager.teams.Length; i++)
        {
            if (gameManager.teams[i].roundWins > winningTeamScore)
            {
                winningTeamScore = gameManager.teams[i].roundWins;
                winningTeam = gameManager.teams[i].color;
            }
        }

        // Game won, show results
        if (winningTeamScore == gameManager.numberOfRounds)
        {
            // The game ends only when the leader has exactly numberOfRounds wins. It then stops
            // the music, plays the end sting, shows awards and opens the rematch menu after three
            // seconds.
            musicManager.StopMusic();
            musicManager.PlayEndRoundSting();

            teamTitle.text = winningTeam + " Team, Wins the game!";

            yield return null;
            teamTitle.gameObject.SetActive(true);

            ShowAwards();

            yield return new WaitForSeconds(3f);

            StartCoroutine(Rematch());
        }
        // New round, reset game
        else
        {
            // Show roundwin screen

            teamTitle.text = team + " Team, Wins the round!";

            yield return null;
            teamTitle.gameObject.SetActive(true);
            yield return new WaitForSeconds(3f);

            // The panels are hidden before RestartGame so that the persistent canvas does not keep
            // showing them in the next round.
            CloseAllWindows();

            FindObjectOfType<LevelManager>().RestartGame();
        }
    }

    /// <summary>
    /// This is the free-for-all version of ShowTeamScores, with the same bullet reveal and
    /// game-over test. Here UI slots map to gameManager.players by index instead of by team colour.
    /// </summary>
    IEnumerator ShowPlayerScores()
    {
        scoreScreenOpen = true;

        yield return new WaitForSeconds(1f);

        playerHolder.SetActive(true);

        // The first numberOfPlayers UI slots are used, so UI slot i shows gameManager.players[i].
        for (int i = 0; i < gameManager.numberOfPlayers; i++)
        {
            activePlayers.Add(players[i]);
        }


        for (int b = 0; b < activePlayers.Count; b++)
        {
            activePlayers[b].mainHolder.SetActive(true);
            for (int c = 0; c < gameManager.numberOfRounds; c++)
            {
                activePlayers[b].bullets[c].gameObject.SetActive(true);
                activePlayers[b].bullets[c].sprite = bulletOff;
            }
        }

        for (int i = 0; i < activePlayers.Count; i++)
        {
            activePlayers[i].namePanel.text = gameManager.players[i].name + "";

            // fill in bullets
            for (int v = 0; v < gameManager.players[i].roundWins; v++)
            {
                aSource.PlayOneShot(appearSound);
                activePlayers[i].bullets[v].sprite = bulletOn;

                if (v == gameManager.players[i].roundWins - 1)
                {
                    aSource.PlayOneShot(appearSound);


                    yield return new WaitForSeconds(0.1f);
                }
                else
                {
                    yield return new WaitForSeconds(0.1f);

                }
            }
        }

        // Check for winning player
        int winningScore = 0;
        int winningPlayer = 0;

        // The winner search runs over the whole players array, not just the first numberOfPlayers,
        // and its strict > gives a tie to the lowest index.
        for (int i = 0; i < gameManager.players.Length; i++)
        {
            if (gameManager.players[i].roundWins > winningScore)
            {
                winningScore = gameManager.players[i].roundWins;
                winningPlayer = i;
            }
        }

        // When the game is not over, the round winner named in the title comes from
        // levelManager.lastPlayerAlive, used as an index into gameManager.players, rather than
        // from the round-win counts.
        if (winningScore == gameManager.numberOfRounds)
        {
            musicManager.StopMusic();
            musicManager.PlayEndRoundSting();
            playerTitle.text = gameManager.players[winningPlayer].name + " Wins the game!";

            yield return null;
            playerTitle.gameObject.SetActive(true);

            ShowAwards();

            yield return new WaitForSeconds(3f);

            StartCoroutine(Rematch());
        }
        else
        {
            // Show roundwin screen
            // find player for message

            playerTitle.text = gameManager.players[levelManager.lastPlayerAlive].name + " Wins the round!";

            yield return null;
            playerTitle.gameObject.SetActive(true);
            yield return new WaitForSeconds(3f);

            CloseAllWindows();

            FindObjectOfType<LevelManager>().RestartGame();
        }
    }



    /// <summary>
    /// The single-player turkey result freezes movement and weapons and shows the kill count
    /// against the stored best. It saves any new best, then waits for any button before loading
    /// scene 1.
    /// </summary>
    IEnumerator ShowTurkeySingleScores()
    {
        scoreScreenOpen = true;
        TurkeyHuntGameManager turkeyScript = FindObjectOfType<TurkeyHuntGameManager>();

        levelManager.allowMovement = false;
        levelManager.allowGuns = false;
        levelManager.allowGrenades = false;

        turkeySingleHolder.SetActive(true);

        // The kill count is compared with the stored best before that best is updated below. A
        // score that only equals the best shows the grey Personal Best line instead.
        if (turkeyScript.currentNumberKills > statsManager.saveData.turkeySingleBestScore)
        {
            turkeySingleTitle.gameObject.GetComponent<TextColorRandomiser>().enabled = true;
            turkeySingleTitle.text = "New Personal Best!"; 
        }
        else
        {
            turkeySingleTitle.gameObject.GetComponent<TextColorRandomiser>().enabled = false;
            turkeySingleTitle.color = Color.grey;
            turkeySingleTitle.text = "Personal Best " + statsManager.saveData.turkeySingleBestScore;
        }


        turkeySingleScore.text = "Score " + FindObjectOfType<TurkeyHuntGameManager>().currentNumberKills;

        if (turkeyScript.currentNumberKills > statsManager.saveData.turkeySingleBestScore)
        {
            statsManager.saveData.turkeySingleBestScore = turkeyScript.currentNumberKills;
        }
        // Save data is written whether or not the best changed.
        statsManager.WriteSaveData();

        yield return new WaitForSeconds(2f);

        turkeySingleFinish.text = "PRESS ANY BUTTON TO FINISH";

        // This is polled once per frame, and GetAnyButtonDown is true only on the frame a button
        // goes down.
        while (!rewiredPlayer.GetAnyButtonDown())
        {
            yield return null;
        }

        CloseAllWindows();
        // These two texts are cleared after CloseAllWindows because that method does not reset
        // them.
        turkeySingleTitle.text = string.Empty;
        turkeySingleFinish.text = string.Empty;
        // Scene index 1 is also the target of the rematch No choice and the challenge Quit choice.
        levelLoader.LoadLevel(1, false);
    }

    /// <summary>
    /// The multiplayer turkey hunt result has no opening delay and lights one drumstick per kill.
    /// It then shows a winner or a draw and always opens the rematch menu, since this mode has no
    /// round limit.
    /// </summary>
    IEnumerator ShowTurkeyScores()
    {
        scoreScreenOpen = true;

        turkeyHolder.SetActive(true);

        for (int i = 0; i < gameManager.numberOfPlayers; i++)
        {
            activeTurkeys.Add(turkeys[i]);
        }

        for (int b = 0; b < activeTurkeys.Count; b++)
        {
            activeTurkeys[b].mainHolder.SetActive(true);
        }

        for (int i = 0; i < activeTurkeys.Count; i++)
        {
            activeTurkeys[i].namePanel.text = gameManager.players[i].name + "";

            // fill in drumsticks
            for (int v = 0; v < gameManager.players[i].kills; v++)
            {
                // One drumstick sprite lights per kill, 0.1 seconds apart. Drumsticks are never
                // hidden; CloseAllWindows only resets them to turkeyOff.
                aSource.PlayOneShot(appearSound);
                activeTurkeys[i].drumsticks[v].sprite = turkeyOn;
                yield return new WaitForSeconds(0.1f);
            }
        }

        // Check for winning player
        int winningScore = 0;
        int winningPlayer = 0;
        int numberOfTies = 0;

        // The first player with the most kills wins, because the strict > gives a tie to the
        // lowest index.
        for (int i = 0; i < gameManager.players.Length; i++)
        {
            if (gameManager.players[i].kills > winningScore)
            {
                winningScore = gameManager.players[i].kills;
                winningPlayer = i;
            }
        }

        // A draw is a top score that another joystick-assigned player shares.
        for (int i = 0; i < gameManager.players.Length; i++)
        {
            for (int n = 0; n < gameManager.players.Length; n++)
            {
                // This counts ordered pairs, so two tied players add 2, and any count above zero
                // means a draw. If nobody scored and two or more joystick players have 0 kills,
                // that also counts as a draw.
                if (gameManager.players[i].kills == winningScore && gameManager.players[i].kills == gameManager.players[n].kills && gameManager.players[i].playerNumber != gameManager.players[n].playerNumber && gameManager.players[i].joystickAssigned == true && gameManager.players[n].joystickAssigned == true)
                {
                    numberOfTies++;
                }
            }
        }

        // The game-end sting plays for both a win and a draw.
        musicManager.StopMusic();
        musicManager.PlaySpecificSting(MusicManager.StingChoice.TurkeyHuntGameEnd);

        // if game Tied
        if (numberOfTies == 0)
        {
            turkeyTitle.text = gameManager.players[winningPlayer].name + " Wins the game!";
        }
        else
        {
            turkeyTitle.text = "It's a Draw!";
        }

        yield return null;
        turkeyTitle.gameObject.SetActive(true);

        yield return new WaitForSeconds(3f);

        StartCoroutine(Rematch());
    }


    /// <summary>
    /// Each award label gets a different random entry because every pick is removed from
    /// statsManager.awards. The list therefore needs at least awardText.Length entries after
    /// DoAwards, and it is left that many entries shorter.
    /// </summary>
    void ShowAwards()
    {
        statsManager.DoAwards();

        for (int i = 0; i < awardText.Length; i++)
        {
            int award = UnityEngine.Random.Range(0, statsManager.awards.Count);
            awardText[i].text = statsManager.awards[award];
            statsManager.awards.RemoveAt(award);
        }

        awardsHolder.SetActive(true);
    }

    /// <summary>
    /// This is the public entry for a drawn round. It shows the draw panel and, after three seconds
    /// in RestartTheGame, starts a new round of the same game type without resetting scores.
    /// </summary>
    public void Draw()
    {
        drawHolder.SetActive(true);

        StartCoroutine(RestartTheGame());
    }



    /// <summary>
    /// This is a three-way menu whose choice is stored only as which label is orange, and Next
    /// starts selected. Right cycles through Retry, Next, Quit and back to Retry, and left goes the
    /// other way. After each move there is a 0.1 second pause so a held stick does not skip several
    /// entries.
    /// </summary>
    IEnumerator SingleOptions(int index)
    {
        bool chosen = false;
        singleChoice.SetActive(true);

        // The branches below compare each label with this exact colour to know the current choice.
        Color orange = new Color32(255, 142, 0, 255);

        singleRetry.color = Color.white;
        singleQuit.color = Color.white;
        singleNext.color = orange;

        while(!chosen)
        {
            // A move counts only when the stick is pushed past 0.9 in either direction, or when a
            // left or right button is pressed.
            Vector2 rawInput = new Vector2(rewiredPlayer.GetAxis("UI_Horizontal"), rewiredPlayer.GetAxis("UI_Vertical"));

            if (singleRetry.color == orange)
            {
                if (rawInput.x <= -0.9f || rewiredPlayer.GetButtonDown("UI_Left"))
                {
                    singleRetry.color = Color.white;
                    singleNext.color = Color.white;
                    singleQuit.color = orange;


                    yield return new WaitForSeconds(0.1f);
                }

                if (rawInput.x >= 0.9f || rewiredPlayer.GetButtonDown("UI_Right"))
                {
                    singleRetry.color = Color.white;
                    singleNext.color = orange;
                    singleQuit.color = Color.white;

                    yield return new WaitForSeconds(0.1f);
                }


                if (rewiredPlayer.GetButtonDown("UI_Select"))
                {
                    chosen = true;

                    CloseAllWindows();
                    // Retry reloads the scene of the level just played.
                    levelLoader.LoadLevel(singlePlayerManager.levelSetup[index].sceneIndex, false);                 
                }

            }


            else if (singleNext.color == orange)
            {
                if (rawInput.x <= -0.9f || rewiredPlayer.GetButtonDown("UI_Left"))
                {
                    singleRetry.color = orange;
                    singleNext.color = Color.white;
                    singleQuit.color = Color.white;

                    yield return new WaitForSeconds(0.1f);
                }

                if (rawInput.x >= 0.9f || rewiredPlayer.GetButtonDown("UI_Right"))
                {
                    singleRetry.color = Color.white;
                    singleNext.color = Color.white;
                    singleQuit.color = orange;

                    yield return new WaitForSeconds(0.1f);
                }


                if (rewiredPlayer.GetButtonDown("UI_Select"))
                {
                    chosen = true;
                    CloseAllWindows();

                    
                    // Next is offered while saveData has an entry after index. It loads the scene
                    // numbered one past this level's scene and takes its environment from the next
                    // levelSetup entry; for example, index 2 with sceneIndex 7 loads scene 8 with
                    // levelSetup[3].environment. On the last level it falls back to scene 1.
                    if (singlePlayerManager.saveData.Length > index + 1)
                    {
                        gameManager.environment = singlePlayerManager.levelSetup[index + 1].environment;
                        levelLoader.LoadLevel(singlePlayerManager.levelSetup[index].sceneIndex + 1, false);
                    }
                    else
                    {
                        levelLoader.LoadLevel(1, false);
                    }
                }
                    
            }

            else if (singleQuit.color == orange)
            {
                if (rawInput.x <= -0.9f || rewiredPlayer.GetButtonDown("UI_Left"))
                {
                    singleRetry.color = Color.white;
                    singleNext.color =orange;
                    singleQuit.color = Color.white;

                    yield return new WaitForSeconds(0.1f);
                }

                if (rawInput.x >= 0.9f || rewiredPlayer.GetButtonDown("UI_Right"))
                {
                    singleRetry.color = orange;
                    singleNext.color = Color.white;
                    singleQuit.color = Color.white; 

                    yield return new WaitForSeconds(0.1f);
                }


                if (rewiredPlayer.GetButtonDown("UI_Select"))
                {
                    chosen = true;
                    CloseAllWindows();

                    levelLoader.LoadLevel(1, false);
                }
            }


            yield return null;
        }

    }

    /// <summary>
    /// This is a two-option end-of-game menu, opened only after a finished team, free-for-all or
    /// turkey hunt game, and controls stay disabled on levelManager while it runs. No starts
    /// selected, left moves to Yes and right moves back to No; there is no wrap and no pause.
    /// </summary>
    IEnumerator Rematch ()
    {
        bool chosen = false;
        levelManager.allowMovement = false;
        levelManager.allowGuns = false;
        levelManager.allowGrenades = false;

        rematchHolder.SetActive(true);

        Color orange = new Color32(255, 142, 0, 255);


        rematchNo.color = orange;
        rematchYes.color = Color.white;

        while (!chosen)
        {            
            Vector2 rawInput = new Vector2(rewiredPlayer.GetAxis("UI_Horizontal"), rewiredPlayer.GetAxis("UI_Vertical"));

            if (rematchNo.color == orange)
            {
                if (rawInput.x <= -0.9f || rewiredPlayer.GetButtonDown("UI_Left"))
                {
                    rematchNo.color = Color.white;
                    rematchYes.color = orange;
                }

                
                if (rewiredPlayer.GetButtonDown("UI_Select"))
                {
                    chosen = true;

                    CloseAllWindows();
                    // No returns to scene 1 without touching the scores.
                    levelLoader.LoadLevel(1, false);
                }
            }
            else if (rematchYes.color == orange)
            {
                if (rawInput.x >= 0.9f || rewiredPlayer.GetButtonDown("UI_Right"))
                {
                    rematchYes.color = Color.white;
                    rematchNo.color = orange;
                }

              
                if (rewiredPlayer.GetButtonDown("UI_Select"))
                {
                    chosen = true;
                    CloseAllWindows();

                    // Yes clears the scores and the round count before StartGame. RestartTheGame,
                    // by contrast, keeps scores between rounds.
                    gameManager.ResetAllPlayerScores();
                    gameManager.currentRound = 0;
                    gameManager.gameInProgress = false;
                    gameManager.StartGame(gameManager.gameType, 0, gameManager.numberOfPlayers, false);
                }
            }


            yield return null;
        }
    }

    /// <summary>
    /// The three-second wait keeps the draw panel visible, then the game starts again with the same
    /// game type and player count.
    /// </summary>
    IEnumerator RestartTheGame()
    {

        yield return new WaitForSeconds(3f);

        CloseAllWindows();

        gameManager.StartGame(gameManager.gameType, 0, gameManager.numberOfPlayers, false);
    }


    /// <summary>
    /// Every panel is hidden and scoreScreenOpen is cleared, and each show path reactivates only
    /// what it needs. Every exit in this class calls this before loading or restarting. Bullets are
    /// deactivated, while drumsticks stay active and are only set back to turkeyOff.
    /// </summary>
    void CloseAllWindows()
    {
        teamTitle.gameObject.SetActive(false);
        teamHolder.SetActive(false);

        for (int i = 0; i <  teams.Length; i++)
        {
            teams[i].mainHolder.SetActive(false);
            for (int b = 0; b < teams[i].bullets.Length; b++)
            {
                teams[i].bullets[b].gameObject.SetActive(false);
            }
        }

        turkeySingleHolder.SetActive(false);
        singleChoice.SetActive(false);
        singleHolder.SetActive(false);

        playerTitle.gameObject.SetActive(false);
        playerHolder.SetActive(false);

        for (int i = 0; i < players.Length; i++)
        {
            players[i].mainHolder.SetActive(false);
            for (int l = 0; l < players[i].bullets.Length; l++)
            {
                players[i].bullets[l].gameObject.SetActive(false);
            }
        }


        turkeyTitle.gameObject.SetActive(false);
        turkeyHolder.SetActive(false);

        for (int i = 0; i < turkeys.Length; i++)
        {
            turkeys[i].mainHolder.SetActive(false);
            for (int l = 0; l < turkeys[i].drumsticks.Length; l++)
            {
                turkeys[i].drumsticks[l].sprite = turkeyOff;
            }
        }


        drawHolder.SetActive(false);
        rematchHolder.SetActive(false);
        awardsHolder.SetActive(false);
        scoreScreenOpen = false;
    }

    /// <summary>
    /// This is one team's slot set up in the inspector. ShowTeamScores overwrites color at runtime
    /// to record which team the slot shows.
    /// </summary>
    [System.Serializable]
    public class UITeam
    {
        public GameObject mainHolder;
        public Text namePanel;
        public Image[] bullets;
        public PersistentGameManager.Team color;
    }

    /// <summary>
    /// bullets needs at least numberOfRounds images, because ShowPlayerScores indexes up to that
    /// count.
    /// </summary>
    [System.Serializable]
    public class UIPlayer
    {
        public GameObject mainHolder;
        public Text namePanel;
        public Image[] bullets;
    }


    /// <summary>
    /// drumsticks is indexed by kill count, with one image lit per kill.
    /// </summary>
    [System.Serializable]
    public class UITurkey
    {
        public GameObject mainHolder;
        public Text namePanel;
        public Image[] drumsticks;
    }


}
