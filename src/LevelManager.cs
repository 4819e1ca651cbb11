/*
 * Runs one round of a match: it reads the match settings from PersistentGameManager, plays a start
 * sequence chosen by game type, then tracks which players are still alive until one player or team
 * remains. StartGame picks one of three start coroutines. Each one fills playersAlive, shows its
 * intro text on startText, sets the movement and weapon flags, and sets gameStarted. KillPlayer
 * shrinks playersAlive and, once the round is decided, starts CheckRoundWin, which reports a win
 * or a draw a second later. When a round timer is on, RoundTimer triggers a hazard that keeps
 * running until roundComplete is set. SetTimeScale and the disable and destroy hooks all return
 * the global Time.timeScale to 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Rewired;

public class LevelManager : MonoBehaviour {

    /// <summary>
    /// Hazards RoundTimer can unleash once the round timer runs out.
    /// </summary>
    public enum DeathEvent
    {
        Tsunami,
        AirStrike
    }

    /// <summary>
    /// Candidate hazards; RoundTimer picks one at random, so this needs at least one entry when the
    /// round timer is on.
    /// </summary>
    public DeathEvent[] deathEvents;

    /// <summary>
    /// Marker prefab spawned on a floor tile before each air-strike rocket, destroyed after 3
    /// seconds.
    /// </summary>
    public GameObject rocketTarget;
    public LayerMask rocketLayers;
    /// <summary>
    /// Only the inspector value counts in tutorials; otherwise Awake overwrites it from the match
    /// settings.
    /// </summary>
    public bool hasRoundtimer = true;

    public GameObject levelUI;
    /// <summary>
    /// These three flags are only set here, by the start coroutines.
    /// </summary>
    public bool allowMovement;
    public bool allowGuns;
    public bool allowGrenades;

    public Text startText;

    private Player[] playersInGame;
    /// <summary>
    /// Players not yet killed this round, refilled by FindPlayers; for team modes, a winning team
    /// may still have several entries.
    /// </summary>
    public List<Player> playersAlive;

    /// <summary>
    /// The pending AdjustTime coroutine, kept so a newer SetTimeScale call can cancel it before it
    /// restores the time scale.
    /// </summary>
    private IEnumerator timeAdjust;

    public bool isTutorial;
    PersistentGameManager gameManager;

    /// <summary>
    /// Seconds counted by RoundTimer toward gameManager.roundTimer; it is not reset when RoundTimer
    /// starts.
    /// </summary>
    public int currentTimer;
    GameObject water;

    /// <summary>
    /// Set as soon as the round is decided; it ends the hazard loops and blocks a second decision.
    /// </summary>
    public bool roundComplete;

    Map map;
    PoolManager pool;

    MusicManager musicManager;
    ScoreScreenManager scoreManager;

    public bool gameStarted;

    /// <summary>
    /// Guards against starting CheckRoundWin twice.
    /// </summary>
    Coroutine roundWin;

    /// <summary>
    /// Set one second after roundComplete; from then on KillPlayer ignores all deaths.
    /// </summary>
    bool roundOver;

    public int lastPlayerAlive;

    public bool isSinglePlayer;

    void Awake()
    {
        // Time scale is global, so a slow motion left over from the previous scene is cleared
        // first.
        Time.timeScale = 1.0f;
        gameManager = FindObjectOfType<PersistentGameManager>();
        musicManager = FindObjectOfType<MusicManager>();
        scoreManager = FindObjectOfType<ScoreScreenManager>();

        if (!gameManager.gameInProgress)
        {
            musicManager.StopMusic();
        }

        if (!isTutorial)
        {
            // Outside tutorials the timer follows sudden death only; Capture the Flag then forces
            // it off whatever that setting says.
            if (gameManager.suddenDeath)
            {
                hasRoundtimer = true;
            }
            else
            {
                hasRoundtimer = false;
            }
            if (gameManager.gameType == PersistentGameManager.GameType.CatpureTheFlag)
            {
                hasRoundtimer = false;
            }
        }
    }
    void Start()
    {
        water = GameObject.FindGameObjectWithTag("WaterDeath");
        pool = FindObjectOfType<PoolManager>();
        map = FindObjectOfType<Map>();

    }

    /// <summary>
    /// Counts elapsed round seconds into the shared manager forever. WaitForSeconds uses scaled
    /// time, so slow motion stretches each count.
    /// </summary>
    IEnumerator DoRoundTime()
    {
        gameManager.currentRoundTime = 0;


        while(true)
        {
            gameManager.currentRoundTime++;
            yield return new WaitForSeconds(1);

        }
    }
    /// <summary>
    /// Waits out the round timer one scaled second at a time, then puts the camera in alert mode
    /// and runs one random hazard until the round is decided.
    /// </summary>
    IEnumerator RoundTimer()
    {
        ZippyWater2D waterscript = water.GetComponent<ZippyWater2D>();

        while (currentTimer < gameManager.roundTimer)
        {
            yield return new WaitForSeconds(1);
            currentTimer++;

        }



        if(Camera.main.GetComponent<CameraAlertManager>().currentState != CameraAlertManager.AlertState.Alert)
        Camera.main.GetComponent<CameraAlertManager>().currentState = CameraAlertManager.AlertState.Alert;

        // The int overload of Random.Range excludes its upper bound, so with 2 entries this yields
        // 0 or 1.
        int eventChoice = Random.Range(0, deathEvents.Length);

        switch (deathEvents[eventChoice])
        {
            case DeathEvent.AirStrike:

                // Each pass takes 3 seconds. The marker appears, the rocket fires 1 second later
                // from 30 units above it, pointing down (-90 degrees about Z), and then there is a
                // 2 second pause. The marker lives for 3 seconds, so it still exists when its
                // position is read.
                while (!roundComplete)
                {
                    GameObject target = Instantiate(rocketTarget, map.FindRandomFloorTile(),Quaternion.identity);
                    Destroy(target, 3);

                    yield return new WaitForSeconds(1);

                    pool.GetRocket(20, 0).GetComponent<Bullet>().UseSystemBullet(new Vector2( target.transform.position.x, target.transform.position.y +  30), Quaternion.Euler(0, 0, -90), rocketLayers);
                    yield return new WaitForSeconds(2);


                }
                break;

            case DeathEvent.Tsunami:

                while (!roundComplete)
                {
                    // The rise is per frame, not per second, so at 60 fps water climbs about 0.6
                    // units a second. The rise is paused while the game is slowed to 0.2 or below.
                    if(Time.timeScale > 0.2)
                    {
                        // The water script's height and the object's position are raised by the
                        // same step so they stay in step.
                        waterscript.height += 0.01f;
                        water.transform.position = new Vector3(water.transform.position.x, water.transform.position.y + 0.01f, water.transform.position.z);
                    }


                    yield return null;
                }
                break;
        }
        // Only reached after roundComplete ends the hazard loop.
        if (Camera.main.GetComponent<CameraAlertManager>().currentState != CameraAlertManager.AlertState.Normal)
            Camera.main.GetComponent<CameraAlertManager>().currentState = CameraAlertManager.AlertState.Normal;
    }

    /// <summary>
    /// Advances the round counter and hands a fresh start of the same game type and player count
    /// back to the persistent manager.
    /// </summary>
    public void RestartGame()
    {
        gameManager.currentRound++;

        gameManager.StartGame(gameManager.gameType,0,gameManager.numberOfPlayers,false,0);

    }

    /// <summary>
    /// Turkey modes and single player have their own intros; every other type uses the countdown in
    /// DoStart.
    /// </summary>
    public void StartGame()
    {

        if (gameManager.gameType == PersistentGameManager.GameType.TurkeyHunt || gameManager.gameType == PersistentGameManager.GameType.TurkeySingle)
        {
            StartCoroutine(DoTurkeyStart());
        }
        else if (gameManager.gameType == PersistentGameManager.GameType.SinglePlayer)
        {
            StartCoroutine(DoSingleStart());
        }
        else
        {
            StartCoroutine(DoStart());
        }
    }

    /// <summary>
    /// Snapshots every Player in the scene as alive; this must run before any KillPlayer call,
    /// which removes from this list.
    /// </summary>
    public void FindPlayers()
    {
        playersInGame = FindObjectsOfType<Player>();
        playersAlive = new List<Player>();

        for(int a = 0;a<playersInGame.Length;a++)
        {
            playersAlive.Add(playersInGame[a]);
        }
    }

    /// <summary>
    /// In team modes, counts distinct teams among the living, considering only the four listed
    /// colours. Otherwise it counts players. It is true only for exactly one, so zero survivors
    /// gives false. Example: Blue, Blue, Red alive means 2 teams, so false; after the Red player
    /// dies, 1 team, so true.
    /// </summary>
    public bool IsLastPlayerAlive()
    {
        if (gameManager.gameType == PersistentGameManager.GameType.CatpureTheFlag || gameManager.gameType == PersistentGameManager.GameType.TeamDeathmatch)
        {
            List<PersistentGameManager.Team> teamsAlive = new List<PersistentGameManager.Team>();
            for(int a = 0;a < playersAlive.Count;a++)
            {
                if(playersAlive[a].team == PersistentGameManager.Team.Blue && !teamsAlive.Contains(PersistentGameManager.Team.Blue))
                {
                    teamsAlive.Add(PersistentGameManager.Team.Blue);
                }

                if (playersAlive[a].team == PersistentGameManager.Team.Red && !teamsAlive.Contains(PersistentGameManager.Team.Red))
                {
                    teamsAlive.Add(PersistentGameManager.Team.Red);
                }

                if (playersAlive[a].team == PersistentGameManager.Team.Green && !teamsAlive.Contains(PersistentGameManager.Team.Green))
                {
                    teamsAlive.Add(PersistentGameManager.Team.Green);
                }

                if (playersAlive[a].team == PersistentGameManager.Team.Yellow && !teamsAlive.Contains(PersistentGameManager.Team.Yellow))
                {
                    teamsAlive.Add(PersistentGameManager.Team.Yellow);
                }

            }

            if (teamsAlive.Count == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (playersAlive.Count == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Removing a player who is not in the list does nothing. After roundComplete, deaths are still
    /// removed until roundOver, so a trade kill inside that window can turn a win into a draw.
    /// </summary>
    public void KillPlayer(Player p)
    {
        if (!roundOver)
        {
            playersAlive.Remove(p);

            if (IsLastPlayerAlive() && !roundComplete)
            {
                if (roundWin == null)
                {
                    roundWin = StartCoroutine(CheckRoundWin());
                }

                levelUI.SetActive(false);
                roundComplete = true;
                // IsLastPlayerAlive returned true, so at least one player remains; in team modes
                // the first survivor in the list is recorded.
                lastPlayerAlive = playersAlive[0].gameObject.GetComponent<Player>().playerNumber;
            }
        }
    }

    /// <summary>
    /// The one-second delay lets simultaneous deaths settle. If everyone is gone by then, the round
    /// is a draw; otherwise the first survivor's number and team are scored.
    /// </summary>
    IEnumerator CheckRoundWin()
    {
        yield return new WaitForSeconds(1);

        roundOver = true;

        if (playersAlive.Count > 0)
        {
            gameManager.ScoreRoundWin(playersAlive[0].gameObject.GetComponent<Player>().playerNumber, playersAlive[0].gameObject.GetComponent<Player>().team);
        }

        else
        {
            scoreManager.Draw();


        }
    }


    /// <summary>
    /// Sets the text at startSize and eases its scale toward endSize for timer scaled seconds. It
    /// then clears the text and restores the scale it found, sharing startText with the countdowns.
    /// </summary>
    public IEnumerator ShowOnScreenText(string text, float timer, float startSize, float endSize)
    {
        float startTime = Time.time;

        Vector3 originalSize = startText.transform.localScale;
        Vector3 endingSize = new Vector3(endSize, endSize, 1.0f);

        startText.transform.localScale = new Vector3(startSize,startSize,1.0f);

        startText.text = text;

        while (Time.time < startTime + timer)
        {
            // Lerping from the current scale by deltaTime*10 each frame closes a fixed share of
            // the gap per frame, giving an ease-out rather than a linear tween.
            startText.transform.localScale = Vector3.Lerp(startText.transform.localScale, endingSize, Time.deltaTime * 10);

            

            yield return null;
        }


        startText.text = "";
        startText.transform.localScale = originalSize;

    }
    /// <summary>
    /// Movement is enabled before the countdown. Tutorials skip the countdown, weapon setup and
    /// timers and go straight to gameStarted.
    /// </summary>
    IEnumerator DoStart()
    {

        if(!gameManager.gameInProgress && !isTutorial)
        musicManager.PlayStartRoundSting();

        FindPlayers();
        allowMovement = true;
        
        if (!isTutorial)
        {

            // Each of the four steps (3, 2, 1, Go) lasts 0.4 scaled seconds, about 1.6 seconds in
            // all. Each step starts at 1.5 scale and shrinks back toward the original.
            float textTimer = 0.4f;
            Vector3 originalSize = startText.transform.localScale;
            Vector3 startSize = new Vector3(1.5f, 1.5f, 1.0f);

            float timer = Time.time;

            startText.transform.localScale = startSize;

            startText.text = "3";

            while (Time.time < timer + textTimer)
            {
                startText.transform.localScale = Vector3.Lerp(startText.transform.localScale, originalSize, Time.deltaTime * 10);



                yield return null;
            }
            timer = Time.time;
            startText.transform.localScale = startSize;

            startText.text = "2";

            while (Time.time < timer + textTimer)
            {
                startText.transform.localScale = Vector3.Lerp(startText.transform.localScale, originalSize, Time.deltaTime * 10);



                yield return null;
            }
            timer = Time.time;
            startText.transform.localScale = startSize;

            startText.text = "1";

            while (Time.time < timer + textTimer)
            {
                startText.transform.localScale = Vector3.Lerp(startText.transform.localScale, originalSize, Time.deltaTime * 10);



                yield return null;
            }
            timer = Time.time;
            startText.transform.localScale = startSize;

            startText.text = "Go";

            while (Time.time < timer + textTimer)
            {
                startText.transform.localScale = Vector3.Lerp(startText.transform.localScale, originalSize, Time.deltaTime * 10);



                yield return null;
            }

            startText.transform.localScale = originalSize;
            startText.text = "";


            // The switch has no default, so any other value leaves both weapon flags as they were.
            switch (gameManager.weaponsAllowed)
            {
                case PersistentGameManager.WeaponsAllowed.All:
                    allowGuns = true;
                    allowGrenades = true;
                    break;
                case PersistentGameManager.WeaponsAllowed.GrenadesOnly:
                    allowGuns = false;
                    allowGrenades = true;

                    break;

                case PersistentGameManager.WeaponsAllowed.GunsOnly:
                    allowGuns = true;
                    allowGrenades = false;
                    break;

                       
            }

            if (hasRoundtimer)
            {

                StartCoroutine(RoundTimer());
                StartCoroutine(DoRoundTime());


                
                
            }
        }

        gameStarted = true;

        // The first round of a match sets gameInProgress and starts the theme; later rounds skip
        // both, and Awake only stops music when no match is in progress.
        if (!gameManager.gameInProgress && !isTutorial)
        {
            gameManager.gameInProgress = true;
            musicManager.PlayLevelThemeMusic();
        }

            
    }
    /// <summary>
    /// The intro waits until the turkey hunt sting has finished before showing "Hunt!" for 0.75
    /// seconds. It then allows guns but not grenades and passes control to TurkeyHuntGameManager.
    /// </summary>
    IEnumerator DoTurkeyStart()
    {
        FindPlayers();

        musicManager.PlaySpecificSting(MusicManager.StingChoice.TurkeyHuntStart);
        
        while(musicManager._Sting.isPlaying == true)
        {
            yield return null;
        }
        
        
        float textTimer = 0.75f;
        Vector3 originalSize = startText.transform.localScale;
        Vector3 startSize = new Vector3(1.5f, 1.5f, 1.0f);

        float timer = Time.time;

        startText.transform.localScale = startSize;

        startText.text = "Hunt!";

        while (Time.time < timer + textTimer)
        {
            startText.transform.localScale = Vector3.Lerp(startText.transform.localScale, originalSize, Time.deltaTime * 10);



            yield return null;
        }
        
        startText.transform.localScale = originalSize;
        startText.text = "";

        allowMovement = true;
        allowGuns = true;
        allowGrenades = false;

        gameStarted = true;


        FindObjectOfType<TurkeyHuntGameManager>().StartGame();

        
    }

    /// <summary>
    /// Clears all music, plays the generic start sting and runs the same 3-2-1-Go countdown as
    /// DoStart. Movement and both weapons are enabled only afterwards, then control passes to
    /// SingleChallengeManager.
    /// </summary>
    IEnumerator DoSingleStart()
    {
        FindPlayers();

        musicManager.StopAllMusicAndStings();
        musicManager.StopStings();
        musicManager.PlaySpecificSting(MusicManager.StingChoice.StartRoundGeneric);


        float textTimer = 0.4f;
        Vector3 originalSize = startText.transform.localScale;
        Vector3 startSize = new Vector3(1.5f, 1.5f, 1.0f);

        float timer = Time.time;

        startText.transform.localScale = startSize;

        startText.text = "3";

        while (Time.time < timer + textTimer)
        {
            startText.transform.localScale = Vector3.Lerp(startText.transform.localScale, originalSize, Time.deltaTime * 10);



            yield return null;
        }
        timer = Time.time;
        startText.transform.localScale = startSize;

        startText.text = "2";

        while (Time.time < timer + textTimer)
        {
            startText.transform.localScale = Vector3.Lerp(startText.transform.localScale, originalSize, Time.deltaTime * 10);



            yield return null;
        }
        timer = Time.time;
        startText.transform.localScale = startSize;

        startText.text = "1";

        while (Time.time < timer + textTimer)
        {
            startText.transform.localScale = Vector3.Lerp(startText.transform.localScale, originalSize, Time.deltaTime * 10);



            yield return null;
        }
        timer = Time.time;
        startText.transform.localScale = startSize;

        startText.text = "Go";

        while (Time.time < timer + textTimer)
        {
            startText.transform.localScale = Vector3.Lerp(startText.transform.localScale, originalSize, Time.deltaTime * 10);



            yield return null;
        }

        startText.transform.localScale = originalSize;
        startText.text = "";

        
        allowGuns = true;
        allowGrenades = true;

        allowMovement = true;

        gameStarted = true;

        FindObjectOfType<SingleChallengeManager>().StartGame();
        musicManager.PlayLevelThemeMusic();

    }

    /// <summary>
    /// Only the newest request survives. Stopping the pending AdjustTime keeps an older one from
    /// resetting the scale to 1 in the middle of the new slowdown.
    /// </summary>
    public void SetTimeScale(float timeScale, float duration)
    {

        if (timeAdjust != null)
        {

            StopCoroutine(timeAdjust);
        }


        timeAdjust = AdjustTime(timeScale, duration);
        StartCoroutine(timeAdjust);
    }

    IEnumerator AdjustTime(float timeScale, float duration)
    {
        Time.timeScale = timeScale;
        // Real time is used so the duration is not stretched by the scale itself; for example,
        // scale 0.1 for 0.5 still ends after 0.5 real seconds, not 5.
        yield return new WaitForSecondsRealtime(duration);
        // This restores 1, not whatever scale was active before the call.
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// Stopping this object also stops any pending AdjustTime, so the global scale is reset here
    /// and in OnDisable to keep slow motion from outliving the level.
    /// </summary>
    void OnDestroy()
    {
        Time.timeScale = 1.0f;
    }

    void OnDisable()
    {
        Time.timeScale = 1.0f;

    }
}
