using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Frames every tracked player by centring on their bounding box and sizing the orthographic camera
/// to its larger side, with manual targeting and shake overriding the follow.
/// </summary>
public class CameraZoomFollow : MonoBehaviour {

    [Header("Configuration")]
    public bool enableZoom = true;
    public float minZoom;
    public float maxZoom;
    public float reductionFactor;
    public float moveSpeed;
    public float zoomSpeed;
    public float xOffset;
    public float yOffset;
    public Vector3 midPoint;
    private Vector3 target;  
    public List<GameObject> players;
    public float height;
    public float zoom;
    public float tempX;
    public float tempY;
    public float minX;
    public float maxX;
    public float minY;
    public float maxY;

    private float shakeAmount;
    private float shakeTimer;
    private float shakeSpeed;

    private bool manualTargetting;
    private float manualTargetTime;
    private float manualTargetTimer;

    public Vector3 manualTarget;

    private GameObject[] playersInPlay;

    private Colorful.Glitch glitch;
    private Coroutine flash;
    private PersistentGameManager gameManager;

    private void Awake()
    {
        gameManager = FindObjectOfType<PersistentGameManager>();          
    }

    void Start () {

      glitch = GetComponent<Colorful.Glitch>(); 
      glitch.enabled = false;

       height = transform.position.z; 
      
    }

    //Call players now from gamemanager because all rendering done at once and all
    //can get it...tho null ref as it starts on wake
    public void GetPlayers()
    {
        // Only objects already tagged Player and active at call time are found; calling this again
        // appends duplicates to players.
        playersInPlay = GameObject.FindGameObjectsWithTag("Player");

        for (int i = 0; i < playersInPlay.Length; i++)
        {
            players.Add(playersInPlay[i]);
        }

        StartCoroutine(ShowPlayers());
    }

    //Uses timer variables and lerps the camera to specific positions, intial
    //to show all the players in the level then to position to keep all the players
    //within the screen 
    void Update () {

        // players must be non-empty here because the min/max helpers read playerObjects[0]
        // unconditionally.
        if (players.Count > 0 && !manualTargetting)
        {
            minX = MinValueX(players);
            maxX = MaxValueX(players);
            minY = MinValueY(players);
            maxY = MaxValueY(players);

            float camPositionX = (minX + maxX) / 2f;
            float camPositionY = (minY + maxY) / 2f;

            target = new Vector3(camPositionX, camPositionY, height);
            midPoint = new Vector3(camPositionX, camPositionY, transform.position.z);

            // Bounding box width and height; the larger one drives zoom, e.g. width 10, height 4,
            // reductionFactor 0.5 gives zoom 5.
            tempX = maxX - minX;
            tempY = maxY - minY;

            if(tempX > tempY)
            {
                zoom = Mathf.Abs(tempX) * reductionFactor;
            }
            else
            {
                zoom = Mathf.Abs(tempY) * reductionFactor;
            }

            if (enableZoom)
            {
                // Zoom is clamped by lerping toward minZoom or maxZoom instead of the raw value
                // when out of range; at exactly a bound two branches both run toward the same
                // value.
                if (zoom >= minZoom && zoom <= maxZoom)
                {
                    // Unscaled time keeps the camera moving smoothly while SetTimeScale slows the
                    // game.
                    Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, zoom, Time.unscaledDeltaTime * zoomSpeed);
                }

                if (zoom <= minZoom)
                {
                    Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, minZoom, Time.unscaledDeltaTime * zoomSpeed);
                }

                if (zoom >= maxZoom)
                {
                    Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, maxZoom, Time.unscaledDeltaTime * zoomSpeed);
                }
            }

            if (shakeTimer <= 0)
            {
                // height is the z captured in Start, so the camera never moves in depth.
                transform.position = Vector3.Lerp(transform.position, new Vector3(target.x + xOffset, target.y + yOffset, height), Time.unscaledDeltaTime * moveSpeed);
            }
            else
            {
                // Each frame jitters the target by up to ±shakeAmount on both axes around the
                // followed point rather than a fixed rest position.
                float x = Random.Range(-shakeAmount, shakeAmount);
                float y = Random.Range(-shakeAmount, shakeAmount);

                transform.position = Vector3.Lerp(transform.position, new Vector3(target.x + x + xOffset, target.y + y + yOffset, height), Time.unscaledDeltaTime * shakeSpeed);
                shakeTimer -= Time.unscaledDeltaTime;
            }
        }
        else if (manualTargetting && Time.unscaledTime < manualTargetTime + manualTargetTimer)
        {
            // Cancels any pending shake so it does not resume once manual targeting ends.
            shakeTimer = 0;

            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, minZoom, Time.unscaledDeltaTime * zoomSpeed);
            transform.position = Vector3.Lerp(transform.position, new Vector3(manualTarget.x + xOffset, manualTarget.y + yOffset, height), Time.unscaledDeltaTime * moveSpeed);
        }
        else
        {
            // Reached when manual time runs out, or when there are no players; clearing the flag
            // returns control to the follow branch.
            manualTargetting = false;
        }
    }

    private void StartGlitch()
    {
        // Restarting the coroutine keeps only one glitch running, so a new request extends the
        // flash to a full second from now.
        if(flash != null)
        {
            StopCoroutine(flash);
        }

        flash = StartCoroutine(DoGlitch());
           
    }

    IEnumerator DoGlitch()
    {

        glitch.enabled = true;
        yield return new WaitForSeconds(1);
        glitch.enabled = false;
    }

    //Used to wait for music and start of game on rounds. Sets manual target to focus
    //on a specific player before beginning. Check for game type allows the camera to 
    //show all players if they are in a different type of game like joust rather than brawl
    IEnumerator ShowPlayers()
    {
        // Realtime wait so the intro is not stretched by any time scale in effect.
        yield return new WaitForSecondsRealtime(1f);

        if (gameManager.gameType != PersistentGameManager.GameType.Joust)
        {
            for (int i = 0; i < playersInPlay.Length; i++)
            {
                // Each player is focused for 0.75 s of scaled time, though the target lasts 1.5 s,
                // so consecutive targets overlap and the last one stays until its own timer
                // expires.
                SetManualTarget(1.5f, playersInPlay[i].transform.position, false);
                yield return new WaitForSeconds(0.75f);             
            }
        }
        else
        {
            yield return new WaitForSeconds(0.75f);
        }

        manualTargetting = false;
        // The round only starts after the intro sweep, so LevelManager must exist in the scene.
        FindObjectOfType<LevelManager>().StartGame();   
    }
     

    /// <summary>
    /// This function is used to manually target a certain spot, used for intro when all black and once the game begins
    /// </summary>
    /// <param name="time">How long this will last for</param>
    /// <param name="target">What position it will be pointed at</param>
    public void SetManualTarget(float time, Vector3 target, bool slowdown)
    {
        // slowdown asks LevelManager for a quarter-speed time scale lasting the same duration as
        // the focus.
        if (slowdown)
        {
            FindObjectOfType<LevelManager>().SetTimeScale(0.25f, time);
        }

        // Measured in unscaled time to match the check in Update, so slow motion does not lengthen
        // the focus.
        manualTargetTime = Time.unscaledTime;
        manualTargetTimer = time;
        manualTarget = target;
        manualTargetting = true;  
    }


    /// <summary>
    /// This function is used to call the camera to shake (used by brawl weapons and when a player dies) 
    /// </summary>
    /// <param name="amount">how far it shakes</param>
    /// <param name="duration">How long it shakes for</param>
    /// <param name="speed">How fast it shakes</param>
    /// <param name="glitch">Uses the image shader</param>
    public void Shake(float amount, float duration, float speed, bool glitch = false)
    {
        shakeAmount = amount;
        shakeTimer = duration;
        shakeSpeed = speed;

        if (glitch == true)
        {
            StartGlitch();
        }
    }

    private float MaxValueX(List<GameObject> playerObjects)
    {
        float maxValue = playerObjects[0].transform.position.x;

        for (int i = 0; i < playerObjects.Count; i++)
        {
            if (playerObjects[i].transform.position.x > maxValue)
            {
                maxValue = playerObjects[i].transform.position.x;
            }
        }

        return maxValue;
    }

    private float MinValueX(List<GameObject> playerObjects)
    {
        float minValue = playerObjects[0].transform.position.x;

        for (int i = 0; i < playerObjects.Count; i++)
        {
            if (playerObjects[i].transform.position.x < minValue)
            {
                minValue = playerObjects[i].transform.position.x;
            }
        }

        return minValue;
    }

    private float MaxValueY(List<GameObject> playerObjects)
    {
        float maxValue = playerObjects[0].transform.position.y;

        for (int i = 0; i < playerObjects.Count; i++)
        {
            if (playerObjects[i].transform.position.y > maxValue)
            {
                maxValue = playerObjects[i].transform.position.y;
            }
        }

        return maxValue;
    } 

    private float MinValueY(List<GameObject> playerObjects)
    {
        float minValue = playerObjects[0].transform.position.y;

        for (int i = 0; i < playerObjects.Count; i++)
        {
            if (playerObjects[i].transform.position.y < minValue)
            {
                minValue = playerObjects[i].transform.position.y;
            }
        }

        return minValue;
    }

}
