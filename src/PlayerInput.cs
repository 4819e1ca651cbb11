/*
 * Turns one Rewired player's input, chosen by the Player's playerNumber, into game actions each
 * frame. Update handles pause first. Unless controls are disabled, it then handles movement and
 * jumps, gun fire, grenades and fire vibration, each gated by the level's allow flags and the
 * pause state. SetAxisInput reads menu navigation into one-frame pressing flags that drive the
 * pause menu. A flash bang inverts both sticks for ten seconds, and holding Secondary charges a
 * grenade throw shown on grenadeBar.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Player))]
public class PlayerInput : MonoBehaviour
{

    Player playerManager;
    Rewired.Player player;

    GunController gun;
    GrenadeController grenade;

    /// <summary>
    /// Left stick after inversion and snapping; PlayerAnimator reads its x for running and bobbing.
    /// </summary>
    public Vector2 directionalInput;
    public Vector2 rotationalInput;
    public Image grenadeBar;

    FlameDamage flameDamage;

    /// <summary>
    /// holdingFire is true while Primary is held and releasedFire only in the frame it is released;
    /// both keep their last value while guns are not allowed.
    /// </summary>
    public bool holdingFire;
    public bool releasedFire;

    LevelManager levelManager;
    PersistentGameManager gameManager;
    SingleChallengeManager challengeManager;
    UIManager uiManager;

    /// <summary>
    /// The running confusion coroutine, kept so a new flash bang can stop it.
    /// </summary>
    Coroutine flash;
    ScoreScreenManager scoreManager;

    public bool controlsDisabled;
    public GameObject confusion;

    /// <summary>
    /// One-frame menu pulses: cleared at the start of each Update, set by SetAxisInput and read
    /// later in the same Update.
    /// </summary>
    bool pressingUp;
    bool pressingDown;
    bool pressingLeft;
    bool pressingRight;
    bool pressingSelect;
    bool pressingCancel;

    /// <summary>
    /// Minimum unscaled seconds between menu pulses, so a held direction repeats about every 0.15
    /// s.
    /// </summary>
    float timeBetweenAxisInputs = 0.15f;
    float lastInputTime;
    Vector2 rawInput;

    /// <summary>
    /// jumpAllowed gates both the press and the release of Jump.
    /// </summary>
    public bool jumpAllowed = true;
    public bool wallSlideAllowed = true;

    bool isConfused;
    
    
    private void Start()
    {
        playerManager = GetComponent<Player>();
        levelManager = FindObjectOfType<LevelManager>();
        gameManager = FindObjectOfType<PersistentGameManager>();
        uiManager = FindObjectOfType<UIManager>();
        flameDamage = GetComponent<FlameDamage>();
        scoreManager = FindObjectOfType<ScoreScreenManager>();

        player = ReInput.players.GetPlayer(playerManager.playerNumber);
        gun = GetComponent<GunController>();
        grenade = GetComponent<GrenadeController>();

        // challengeManager is found only in single-player games, and SetGrenadePower uses it only
        // in that mode.
        if (gameManager.gameType == PersistentGameManager.GameType.SinglePlayer)
        {
            challengeManager = FindObjectOfType<SingleChallengeManager>();
        }

    }
    
    private void Update()
    {
        // Start toggles pause only once the game has started, the round is still running and no
        // score screen is open.
        if (player.GetButtonDown("Start") && levelManager.gameStarted && !levelManager.roundComplete && !scoreManager.scoreScreenOpen)
        {
            gameManager.TogglePauseGame(false);
        }

        // Pulses are cleared before SetAxisInput so each lasts exactly one frame.
        pressingUp = false;
        pressingDown = false;
        pressingLeft = false;
        pressingRight = false;
        pressingSelect = false;
        pressingCancel = false;
        SetAxisInput();

        if (!controlsDisabled)
        {
            if (levelManager.allowMovement && !gameManager.gameIsPaused)
            {
                // While confused, both sticks are inverted.
                if (!isConfused)
                {
                    directionalInput = new Vector2(player.GetAxisRaw("L_Horizontal"), player.GetAxisRaw("L_Vertical"));
                    rotationalInput = new Vector2(player.GetAxisRaw("R_Horizontal"), player.GetAxisRaw("R_Vertical"));
                }
                else
                {
                    directionalInput = new Vector2(-player.GetAxisRaw("L_Horizontal"), -player.GetAxisRaw("L_Vertical"));
                    rotationalInput = new Vector2(-player.GetAxisRaw("R_Horizontal"), -player.GetAxisRaw("R_Vertical"));
                }

                // Horizontal movement is snapped to -1, 0 or 1: beyond 0.4 in either direction
                // becomes full, and smaller non-zero values become zero. Example: -0.7 gives -1
                // and 0.3 gives 0.
                if (directionalInput.x < -0.4f)
                {
                    directionalInput.x = -1;
                }
                else if (directionalInput.x > -0.4f && directionalInput.x < 0)
                {
                    directionalInput.x = 0;
                }

                if (directionalInput.x > 0.4f)
                {
                    directionalInput.x = 1;
                }
                else if (directionalInput.x < 0.4f && directionalInput.x > 0)
                {
                    directionalInput.x = 0;
                }
               
                playerManager.SetDirectionalInput(directionalInput);

                // Jump press and release are forwarded separately.
                if (player.GetButtonDown("Jump") && jumpAllowed)
                {
                    playerManager.OnJumpInputDown();
                }

                if (player.GetButtonUp("Jump") && jumpAllowed)
                {
                    playerManager.OnJumpInputUp();
                }
            }


            // Firing is blocked while carrying the flag or while invincible.
            if (levelManager.allowGuns && !gameManager.gameIsPaused && !playerManager.hasFlag && !playerManager.isInvincible)
            {
                if (player.GetButton("Primary"))
                {
                    gun.OnFireGun();
                    holdingFire = true;

                    // In the turkey modes firing vibrates only while there is ammo; in other modes
                    // every held frame vibrates.
                    if (gameManager.gameType == PersistentGameManager.GameType.TurkeyHunt || gameManager.gameType == PersistentGameManager.GameType.TurkeySingle)
                    {
                        if (gun.currentAmmo > 0)
                        {
                            VibrateController(0.1f, 0.25f, 0.25f);
                        }
                    }
                    else
                    {
                        VibrateController(0.1f, 0.25f, 0.25f);
                    }
                }
                else
                {
                    holdingFire = false;
                }

                if (player.GetButtonUp("Primary"))
                {
                    releasedFire = true;
                }
                else
                {
                    releasedFire = false;
                }
            }


            if (levelManager.allowGrenades && !gameManager.gameIsPaused && !playerManager.hasFlag && !playerManager.isInvincible)
            {
                // A Secondary press starts charging when ammo remains and no grenade is out; with
                // a grenade already out, it detonates that grenade instead.
                if (player.GetButtonDown("Secondary"))
                {
                    if (grenade.currentAmmo > 0 && grenade.thrownGrenade == null)
                    {
                        StartCoroutine(SetGrenadePower());
                    }
                    else if (grenade.thrownGrenade)
                    {
                        grenade.DetonateGrenade();
                    }
                }
            }

            // Strong vibration is renewed every frame while burning.
            if (flameDamage.onFire && !gameManager.gameIsPaused)
            {
                VibrateController(0.1f, 1, 1);
            }
        }

        // Pause-menu navigation runs even when controls are disabled, using the pulses set above.
        if (levelManager.gameStarted && gameManager.gameIsPaused)
        {
            if (pressingUp)
            {
                uiManager.DoPauseMenuInput(UIManager.PauseMenuInput.Up);
            }

            if (pressingDown)
            {
                uiManager.DoPauseMenuInput(UIManager.PauseMenuInput.Down);
            }

            if (pressingLeft)
            {
                uiManager.DoPauseMenuInput(UIManager.PauseMenuInput.Left);
            }

            if (pressingRight)
            {
                uiManager.DoPauseMenuInput(UIManager.PauseMenuInput.Right);
            }

            if (pressingCancel)
            {
                uiManager.DoPauseMenuInput(UIManager.PauseMenuInput.Cancel);
            }

            if (pressingSelect)
            {
                uiManager.DoPauseMenuInput(UIManager.PauseMenuInput.Select);
            }
        }

        // When movement is not allowed, the player gets zero input every frame, which clears any
        // value left from before.
        if (!levelManager.allowMovement)
        {
            directionalInput = new Vector2(0, 0);
            playerManager.SetDirectionalInput(directionalInput);
        }

    }

    /// <summary>
    /// Sets at most one pulse per call, in the priority right, left, up, down, select, cancel.
    /// Directions count from a held button or an axis at 0.9 or more, while select and cancel need
    /// a fresh press. Unscaled time keeps the repeat delay working when the time scale changes.
    /// Example: holding right from 1.00 s gives a pulse at 1.00 s, then the next on the first frame
    /// after 1.15 s.
    /// </summary>
    void SetAxisInput()
    {
        if (Time.unscaledTime > lastInputTime + timeBetweenAxisInputs)
        {
            rawInput = new Vector2(player.GetAxis("UI_Horizontal"), player.GetAxis("UI_Vertical"));
            if (rawInput.x >= 0.9f || player.GetButton("UI_Right"))
            {
                pressingRight = true;
                lastInputTime = Time.unscaledTime;
            }
            else if (rawInput.x <= -0.9f || player.GetButton("UI_Left"))
            {
                pressingLeft = true;
                lastInputTime = Time.unscaledTime;
            }
            else if (rawInput.y >= 0.9f || player.GetButton("UI_Up"))
            {
                pressingUp = true;
                lastInputTime = Time.unscaledTime;
            }
            else if (rawInput.y <= -0.9f || player.GetButton("UI_Down"))
            {
                pressingDown = true;
                lastInputTime = Time.unscaledTime;
            }
            else if (player.GetButtonDown("UI_Select"))
            {
                pressingSelect = true;
                lastInputTime = Time.unscaledTime;
            }
            else if (player.GetButtonDown("UI_Cancel"))
            {
                pressingCancel = true;
                lastInputTime = Time.unscaledTime;
            }
        }
    }

    public void DoFlashBang()
    {
        // Stopping the earlier coroutine makes a new flash restart the full ten seconds, so the
        // first one cannot end the confusion early.
        if (flash != null)
        {
            StopCoroutine(flash);
        }
        flash = StartCoroutine(DoConfusion());
    }

    IEnumerator DoConfusion()
    {
        isConfused = true;
        confusion.SetActive(true);
        yield return new WaitForSeconds(10f);

        confusion.SetActive(false);
        isConfused = false;
    }

    /// <summary>
    /// While Secondary is held, power grows by 20 per step, and each step waits at least 0.01 s.
    /// The bar width is power/1000 times a third of the camera size, so it scales with zoom.
    /// Example: orthographicSize 6 gives camSize 2, so power 500 draws a bar 1 wide and 10 tall.
    /// Releasing throws at the current power; otherwise the grenade is thrown once power passes
    /// 1000, at 1020 after 51 steps.
    /// </summary>
    IEnumerator SetGrenadePower()
    {
        if (gameManager.gameType == PersistentGameManager.GameType.SinglePlayer)
        {
            challengeManager.grenadesThrown++;
        }
        grenadeBar.gameObject.SetActive(true);

        int power = 0;
        float amount = 0;

        while (player.GetButton("Secondary"))
        {
            power += 20;

            amount = (power) / 1000f;
            float camSize = Camera.main.orthographicSize/3;
            grenadeBar.transform.localScale = new Vector3(amount*camSize, 5 * camSize, 1);

            // Green below 600, yellow between 600 and 800, red above 800.
            if (power < 600)
            {
                grenadeBar.color = Color.green;
            }
            else if (power > 600 && power < 800)
            {
                grenadeBar.color = Color.yellow;
            }
            else if (power > 800)
            {
                grenadeBar.color = Color.red;
            }

            yield return new WaitForSeconds(0.01f);

            if (power > 1000)
            {
                grenade.ThrowGrenade(power);
                grenadeBar.gameObject.SetActive(false);
                yield break;
            }
        }

        grenade.ThrowGrenade(power);

        grenadeBar.gameObject.SetActive(false);
    }

    public void VibrateController(float duration, float leftMotorValue, float rightMotorValue)
    {
        // Applies the same duration to every vibration-capable joystick assigned to this player;
        // motor 0 takes the left value and motor 1 the right.
        foreach (Joystick joystick in player.controllers.Joysticks)
        {
            if (!joystick.supportsVibration) continue; // skip this joystick if it doesn't support vibration

            // Set vibration
            if (joystick.vibrationMotorCount > 0)
            {
                // Set left motor vibration
                joystick.SetVibration(0, leftMotorValue, duration);
            }
            if (joystick.vibrationMotorCount > 1)
            {
                // Set right motor vibration
                joystick.SetVibration(1, rightMotorValue, duration);
            }
        }
    }
}
