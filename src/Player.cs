/*
 * Drives one player character in a 2D platformer. Each frame, Update turns directional input and
 * gravity into a velocity, optionally clamps it for wall sliding, passes the frame's displacement
 * to Controller2D.Move and reacts to the collision flags it reports. Jumping, firing and steering
 * come in through public methods that share the velocity field and the grounded, wallSliding and
 * justFiredGun flags with Update and with several coroutines. Die branches on game type: in some
 * modes the player is marked dead and LateUpdate destroys it, while in capture-the-flag and
 * single-player the Respawn coroutine hides the player and returns it to the spawn point. Start
 * must run first, because every other method uses the references it caches.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

using Rewired;



/// <summary>
/// Start fetches Controller2D and Update calls Move on it every frame, so the component has to be
/// present.
/// </summary>
[RequireComponent(typeof(Controller2D))]

public class Player : MonoBehaviour

{



    public float accelerationTimeAirborne = 0.2f;

    public float accelerationTimeGrounded = 0.1f;

    public float moveSpeed = 6;



    public int playerNumber;

    public PersistentGameManager.Team team;



    public float respawnTime = 3;



    public float wallSlideSpeedMax = 3;

    public float wallStickTime = .25f;

    float doubleJumpTimer = 0.25f;

    public Vector2 wallJumpClimb;

    public Vector2 wallJumpOff;

    public Vector2 wallLeap;

    /// <summary>
    /// While this is positive during a wall slide, horizontal velocity is held at zero so the
    /// player stays stuck to the wall.
    /// </summary>
    float timeToWallUnstick;



    /// <summary>
    /// Units per second; Update multiplies it by Time.deltaTime before passing it to Move.
    /// </summary>
    public Vector3 velocity;

    /// <summary>
    /// Taken from the starting position in Start; both branches of Respawn teleport the player back
    /// here.
    /// </summary>
    Vector3 spawnPoint;

    /// <summary>
    /// The ref state for SmoothDamp; HandleWallSliding zeroes it while the player is stuck so
    /// smoothing starts again from rest.
    /// </summary>
    float velocityXSmoothing;



    /// <summary>
    /// While true, HandleWallSliding keeps wallSliding false whatever the collisions are.
    /// </summary>
    public bool touchingBlocker = false;



    Controller2D controller;

    GunController gun;

    GravityManager gravityManager;

    PlayerSounds sounds;



    public GameObject gunHolder;

    public GameObject deathGib;

    public GameObject waterGib;

    public GameObject respawnParticle;

    public GameObject flag;



    public Text namePanel;



    LevelManager levelManager;

    PlayerAnimator animator;

    PlayerInput inputManager;

    PersistentGameManager gameManager;

    StatsManager statsManager;

    SingleChallengeManager singlePlayerMananger;

    public ParticleSystem wallSlide;

    public ParticleSystem jumpParticles;

    /// <summary>
    /// Kept so that a second death during a respawn stops the first Respawn before a new one
    /// starts.
    /// </summary>
    Coroutine respawn;

    /// <summary>
    /// Filled in Start only in capture-the-flag; a flag lost in a water death is placed here
    /// instead of at the death spot.
    /// </summary>
    [HideInInspector] public Vector3 flagSpawnPoint;

    Vector2 directionalInput;



    public bool wallSliding;

    public int wallDirX;



    public bool justFiredGun = false;

    /// <summary>
    /// Holds the current SetControlStatusForGun enumerator so OnFireGun can stop it and restart the
    /// lock.
    /// </summary>
    IEnumerator firedGun;



    #region BooleanVariables



    public bool isDead = false;

    public bool falling = false;

    public bool hasDoubleJumped = false;

    public bool hasFlag = false;

    public bool isInvincible = false;

    public bool isRespawning = false;

    Coroutine invincible;



    float lastDoubleJump;

    bool hasJumped = false;

    /// <summary>
    /// Kept true by GroundCheckTimer for a short grace period after leaving the ground, so a jump
    /// pressed just off a ledge still counts as a ground jump.
    /// </summary>
    public bool grounded;



    public bool onPlatform = false;

    /// <summary>
    /// A ground jump from a platform adds this to horizontal velocity once and then clears
    /// onPlatform.
    /// </summary>
    public float platformSpeed = 0f;



    #endregion



    void Start()

    {

        spawnPoint = transform.position;

        gameManager = FindObjectOfType<PersistentGameManager>();



        // Stopped so that wall-slide particles appear only through the Emit calls in
        // WallSlideParticles.
        wallSlide.Stop();

        StartCoroutine(WallSlideParticles());



        inputManager = GetComponent<PlayerInput>();

        animator = GetComponent<PlayerAnimator>();

        sounds = GetComponent<PlayerSounds>();

        controller = GetComponent<Controller2D>();

        statsManager = FindObjectOfType<StatsManager>();

        gun = GetComponent<GunController>();

        gravityManager = FindObjectOfType<GravityManager>();

        levelManager = FindObjectOfType<LevelManager>();



        // Created but not started, so justFiredGun stays false until the first shot; OnFireGun
        // therefore always has an enumerator to stop.
        firedGun = SetControlStatusForGun();



        if (gameManager.gameType == PersistentGameManager.GameType.CatpureTheFlag)

        {

            // Expects a Flag in every capture-the-flag scene; the dereference fails if none is
            // found.
            flagSpawnPoint = FindObjectOfType<Flag>().transform.position;

            FindPortals();

        }



        if(gameManager.gameType == PersistentGameManager.GameType.TurkeySingle)

        {

            namePanel.gameObject.SetActive(false);

        }



        if (gameManager.gameType == PersistentGameManager.GameType.SinglePlayer)

        {

            singlePlayerMananger = FindObjectOfType<SingleChallengeManager>();

        }

        // Started after controller is assigned, because the coroutine reads controller.collisions
        // straight away.
        StartCoroutine(GroundCheckTimer());

    }



    void Update()

    {



        // While respawning, no velocity or movement is applied, so the player stays frozen until
        // Respawn teleports it.
        if (!isRespawning)

        {



            CalculateVelocity();



            if(inputManager.wallSlideAllowed)

            {



                HandleWallSliding();

            }



            controller.Move(velocity * Time.deltaTime, directionalInput);



            // Hitting a ceiling or floor cancels vertical speed so gravity does not build up while
            // resting. On a slope too steep to stand on, slopeNormal.y times the negated gravity
            // is added instead, so with a normal y of 0.5 the net vertical acceleration is half of
            // gravity.
            if (controller.collisions.above || controller.collisions.below)

            {

                if (controller.collisions.slidingDownMaxSlope)

                {

                    velocity.y += controller.collisions.slopeNormal.y * -gravityManager.gravity * Time.deltaTime;

                }

                else

                {

                    velocity.y = 0;

                }

            }



            // falling becomes true only once velocity turns downward, so the landing block below
            // runs once per landing and not on every grounded frame.
            if (velocity.y < 0)

            {

                falling = true;

            }



            if (falling && controller.collisions.below)

            {

                falling = false;

                wallSliding = false;

                animator.Land();

                sounds.PlayLandSound();

            }



            // Touching the ground makes both jumps available again.
            if (controller.collisions.below)

            {

                hasDoubleJumped = false;

                hasJumped = false;

                wallSliding = false;

            }

        }



        // Checked every frame, even while respawning; the name label is hidden once guns are
        // allowed.
        if (namePanel.enabled && levelManager.allowGuns)

        {

            namePanel.enabled = false;

        }



    }



    /// <summary>
    /// grounded turns true on the first frame of contact. After contact ends, the coroutine waits
    /// 0.075s before clearing it: leaving a ledge at t=2.0 keeps grounded true until about 2.075.
    /// </summary>
    IEnumerator GroundCheckTimer()

    {

        while(true)

        {

            while (controller.collisions.below)

            {

                grounded = true;

                yield return null;

            }



            yield return new WaitForSeconds(0.075f);

            grounded = false;

        }

    }



    /// <summary>
    /// Spreads fire: a burning FlameDamage on the hit object sets this player's own FlameDamage on
    /// fire, so the player needs that component.
    /// </summary>
    public void CheckForOnFire(GameObject hit)

    {

        if (hit.GetComponent<FlameDamage>())

        {

            if (hit.GetComponent<FlameDamage>().onFire)

            {

                GetComponent<FlameDamage>().SetOnFire();

            }

        }

    }



    /// <summary>
    /// Die only sets isDead; removal happens here, after Update, and the player is taken out of the
    /// camera's follow list before the object is destroyed.
    /// </summary>
    private void LateUpdate()

    {

        if (isDead)

        {

            GetComponent<PlayerAnimator>().RemoveAllSprites();

            if (FindObjectOfType<UIManager>())

            {

                FindObjectOfType<UIManager>().KillPlayer(GetComponent<Player>().playerNumber);

            }

            Camera.main.GetComponent<CameraZoomFollow>().players.Remove(gameObject);

            Destroy(gameObject);

        }

    }



    /// <summary>
    /// Called once from Start in capture-the-flag; it registers the player with every portal of its
    /// own team and turns each one on.
    /// </summary>
    void FindPortals()

    {

        FlagPortal[] portals = FindObjectsOfType<FlagPortal>();

        for (int i = 0; i < portals.Length; i++)

        {

            if (portals[i].team == team)

            {

                portals[i].myTeamPlayers.Add(this);

                portals[i].TurnOn();

            }

        }

    }



    /// <summary>
    /// Emits 1 or 2 particles (the integer Random.Range excludes 3) every 0.1s while sliding, and
    /// otherwise polls each frame.
    /// </summary>
    IEnumerator WallSlideParticles()

    {

        while (true)

        {

            if (wallSliding)

            {

                wallSlide.Emit(Random.Range(1, 3));

                yield return new WaitForSeconds(.1f);

            }



            yield return null;

        }



    }



    /// <summary>
    /// Blocks steering for the current gun's controlDisableTimer and then until horizontal speed is
    /// within ±0.1, so recoil is not steered away before it dies down.
    /// </summary>
    IEnumerator SetControlStatusForGun()

    {

        justFiredGun = true;

        yield return new WaitForSeconds(gun.guns[gun.currentGun].controlDisableTimer);

        while (velocity.x > 0.1f || velocity.x < -0.1f)

        {

            yield return null;

        }

        justFiredGun = false;

    }



    /// <summary>
    /// While the gun lock is on, input is replaced by zero, so CalculateVelocity targets zero x
    /// speed and SmoothDamp slows the recoil.
    /// </summary>
    public void SetDirectionalInput(Vector2 input)

    {

        if (!justFiredGun)

        {

            directionalInput = input;

        }

        else

        {

            directionalInput = new Vector2(0f, 0f);

        }

    }



    /// <summary>
    /// A ground jump or, in the air, a single double jump is handled first; a wall slide then
    /// overrides velocity with a leap and makes the double jump available again.
    /// </summary>
    public void OnJumpInputDown()

    {



        if (grounded)

        {



            sounds.PlayJumpSound();

            statsManager.TrackStat(playerNumber, StatsManager.StatType.Jump);

            animator.Jump();

            // On a slope too steep to stand on, the jump goes along the slope normal unless input
            // pushes into the slope: with normal (0.6, 0.8) and maxJumpVelocity 10, velocity
            // becomes (6, 8).
            if (controller.collisions.slidingDownMaxSlope)

            {

                if (directionalInput.x != -Mathf.Sign(controller.collisions.slopeNormal.x))

                {

                    velocity.y = gravityManager.maxJumpVelocity * controller.collisions.slopeNormal.y;

                    velocity.x = gravityManager.maxJumpVelocity * controller.collisions.slopeNormal.x;



                }

            }

            else

            {

                // A jump from a moving platform carries the platform's speed into horizontal
                // velocity.
                if(onPlatform)

                {

                    hasJumped = true;

                    sounds.PlayJumpSound();

                    lastDoubleJump = Time.time;

                    velocity.y = gravityManager.maxJumpVelocity;

                    velocity.x = velocity.x + platformSpeed;

                    onPlatform = false;

                }

                else

                {

                    hasJumped = true;

                    sounds.PlayJumpSound();

                    lastDoubleJump = Time.time;

                    velocity.y = gravityManager.maxJumpVelocity;

                }



            }



        }

        else if (!hasDoubleJumped)

        {

            velocity.y = gravityManager.maxJumpVelocity;

            sounds.PlayJumpSound();

            statsManager.TrackStat(playerNumber, StatsManager.StatType.Jump);

            jumpParticles.Play();

            hasDoubleJumped = true;



        }



        // A wall leap pushes away from the wall: with the wall on the left, wallDirX is -1 and
        // velocity.x becomes +wallLeap.x.
        if (wallSliding)

        {



            lastDoubleJump = Time.time;

            sounds.PlayJumpSound();

            velocity.x = -wallDirX * wallLeap.x;

            velocity.y = wallLeap.y;

            hasDoubleJumped = false;



        }



        if (hasJumped && !hasDoubleJumped)

        {

            if(!grounded)

            {

                if (Time.time > lastDoubleJump + doubleJumpTimer)

                {

                    velocity.y = gravityManager.maxJumpVelocity;

                    sounds.PlayJumpSound();

                    statsManager.TrackStat(playerNumber, StatsManager.StatType.Jump);

                    jumpParticles.Play();

                    hasDoubleJumped = true;



                }

            }



        }



    }



    /// <summary>
    /// Variable jump height: releasing early caps upward speed at minJumpVelocity, and a lower or
    /// falling speed is left as it is.
    /// </summary>
    public void OnJumpInputUp()

    {



        if (velocity.y > gravityManager.minJumpVelocity)

        {

            velocity.y = gravityManager.minJumpVelocity;

        }



    }



    /// <summary>
    /// Recoil is gunRecoil scaled by the dot products of the reversed gun-holder up vector with the
    /// player's up and right axes, and it is halved on the ground. A recoil of 10 fully aligned
    /// gives 5 grounded or 10 airborne. Assigning a Vector2 also sets z to zero.
    /// </summary>
    public void OnFireGun()

    {

        if (controller.collisions.below)

        {

            float recoilX = gun.guns[gun.currentGun].gunRecoil / 2 * Vector3.Dot(transform.up, -gunHolder.transform.up);

            float recoilY = gun.guns[gun.currentGun].gunRecoil / 2 * Vector3.Dot(transform.right, -gunHolder.transform.up);

            velocity = new Vector2(velocity.x + recoilX, velocity.y - recoilY);

        }

        else

        {

            float recoilX = gun.guns[gun.currentGun].gunRecoil * Vector3.Dot(transform.up, -gunHolder.transform.up);

            float recoilY = gun.guns[gun.currentGun].gunRecoil * Vector3.Dot(transform.right, -gunHolder.transform.up);

            velocity = new Vector2(velocity.x + recoilX, velocity.y - recoilY);

        }

        #region FiredGunControlCoroutine



        // Stopping the previous lock makes the control-disable period start over from the latest
        // shot.
        if (firedGun != null)

        {

            StopCoroutine(firedGun);

        }



        firedGun = SetControlStatusForGun();

        StartCoroutine(firedGun);

        #endregion

    }



    /// <summary>
    /// wallDirX is 1 whenever there is no left collision, even with no wall. Sliding needs a side
    /// contact, no ground and downward speed, and fall speed is capped: -7 becomes -3 when
    /// wallSlideSpeedMax is 3.
    /// </summary>
    void HandleWallSliding()

    {

        if (!touchingBlocker)

        {



            wallDirX = (controller.collisions.left) ? -1 : 1;



            wallSliding = false;



            if ((controller.collisions.left || controller.collisions.right))

            {



                if (!controller.collisions.below && velocity.y < 0)

                {

                    wallSliding = true;



                    if (velocity.y < -wallSlideSpeedMax)

                    {

                        velocity.y = -wallSlideSpeedMax;



                    }



                    if (timeToWallUnstick > 0)

                    {

                        velocityXSmoothing = 0;

                        velocity.x = 0;



                        // Pushing away from the wall counts the stick timer down, while pushing
                        // toward it or giving no input resets it. When the timer runs out, the
                        // next frame resets it without zeroing x, which lets the player come off
                        // the wall.
                        if (directionalInput.x != wallDirX && directionalInput.x != 0)

                        {

                            timeToWallUnstick -= Time.deltaTime;

                        }

                        else

                        {

                            timeToWallUnstick = wallStickTime;

                        }



                    }

                    else

                    {

                        timeToWallUnstick = wallStickTime;

                    }



                }



            }



        }

        else

        {

            wallSliding = false;

        }



    }



    /// <summary>
    /// Horizontal speed eases toward input times moveSpeed, taking accelerationTimeGrounded on the
    /// ground and accelerationTimeAirborne in the air; gravity is then added for this frame.
    /// </summary>
    void CalculateVelocity()

    {



        float targetVelocityX = directionalInput.x * moveSpeed;



        velocity.x = Mathf.SmoothDamp(velocity.x, targetVelocityX, ref velocityXSmoothing, (controller.collisions.below)?accelerationTimeGrounded : accelerationTimeAirborne);



        velocity.y += gravityManager.gravity * Time.deltaTime;



    }



    /// <summary>
    /// In a tutorial level, modes other than capture-the-flag and single-player only get the
    /// vibration.
    /// </summary>
    public void Die(bool waterDeath = false)

    {



        inputManager.VibrateController(1f, 1f, 1f);

        if (!levelManager.isTutorial)

        {

            if (gameManager.gameType != PersistentGameManager.GameType.CatpureTheFlag && gameManager.gameType != PersistentGameManager.GameType.SinglePlayer)

            {

                levelManager.KillPlayer(this);



                if (levelManager.IsLastPlayerAlive())

                {

                    Camera.main.GetComponent<CameraZoomFollow>().SetManualTarget(1f, gameObject.transform.position, true);

                }



                if (!waterDeath)

                {



                    Instantiate(deathGib, transform.position, Quaternion.identity);



                }

                else

                {



                    Instantiate(waterGib, transform.position, Quaternion.identity);



                }

                // Stops every coroutine, including GroundCheckTimer and the particle loop; isDead
                // then lets LateUpdate destroy the object.
                StopAllCoroutines();

                isDead = true;

            }

        }





            if (gameManager.gameType == PersistentGameManager.GameType.CatpureTheFlag || gameManager.gameType == PersistentGameManager.GameType.SinglePlayer)

            {

                // The position is captured so the gib and a dropped flag appear where the player
                // died.
                Vector3 currposition = transform.position;



                if (respawn != null)

                {

                    StopCoroutine(respawn);

                }

                respawn = StartCoroutine(Respawn());



                if (!waterDeath)

                {

                    Instantiate(deathGib, currposition, Quaternion.identity);

                    // A normal death drops the flag at the death spot, while a water death sends
                    // it back to flagSpawnPoint.
                    if (hasFlag)

                    {

                        hasFlag = false;

                        Instantiate(flag, currposition, Quaternion.identity);



                    }

                }

                else

                {

                    Instantiate(waterGib, currposition, Quaternion.identity);

                    if (hasFlag)

                    {

                        hasFlag = false;

                        Instantiate(flag, flagSpawnPoint, Quaternion.identity);



                    }





                }



                if (gameManager.gameType == PersistentGameManager.GameType.SinglePlayer)

                {



                    FindObjectOfType<SingleChallengeManager>().RegisterDeath();



                }





            }



    }



    /// <summary>
    /// In single-player the player is hidden, with collider and controls off, for a fixed 2s, and
    /// the level may be reset. The other branch cancels invincibility, waits respawnTime, shows a
    /// respawn effect and grants 2s of invincibility.
    /// </summary>
    IEnumerator Respawn()

    {

        if(gameManager.gameType == PersistentGameManager.GameType.SinglePlayer)

        {



            isRespawning = true;

            wallSliding = false;

            inputManager.controlsDisabled = true;

            // Input held at the moment of death is cleared, so the player does not carry on moving
            // after respawning.
            inputManager.directionalInput = new Vector2(0f, 0f);



            animator.spritesDisabled = true;



            GetComponent<BoxCollider2D>().enabled = false;



            // Zeroed so Update resumes from rest once isRespawning clears.
            velocity = new Vector2(0f, 0f);

            GetComponent<FlameDamage>().Reset();

            yield return new WaitForSeconds(2f);



            transform.position = spawnPoint;



            // On request, platforms are flagged to reset and crumbling blocks are restored, so the
            // challenge starts again from its initial state.
            if(singlePlayerMananger.resetPlatformsOnPlayerDeath)

            {

                PlatformController[] platforms = FindObjectsOfType<PlatformController>();

                if (platforms != null)

                {

                    for (int i = 0; i < platforms.Length; i++)

                    {

                        platforms[i].resetAtEndOfFrame = true;

                    }

                }



                CrumblingBlock[] blocks = FindObjectsOfType<CrumblingBlock>();

                if (blocks != null)

                {

                    for (int i = 0; i < blocks.Length; i++)

                    {

                        blocks[i].ResetBlock();

                    }

                }

            }





            isRespawning = false;



            GetComponent<BoxCollider2D>().enabled = true;

            inputManager.controlsDisabled = false;

            animator.spritesDisabled = false;



        }

        else

        {



            isInvincible = false;

            if (invincible != null)

            {

                StopCoroutine(invincible);

            }



            isRespawning = true;

            wallSliding = false;

            inputManager.controlsDisabled = true;

            inputManager.directionalInput = new Vector2(0f, 0f);



            animator.spritesDisabled = true;



            GetComponent<BoxCollider2D>().enabled = false;



            velocity = new Vector2(0f, 0f);

            GetComponent<FlameDamage>().Reset();

            yield return new WaitForSeconds(respawnTime);



            transform.position = spawnPoint;



            isRespawning = false;



            GetComponent<BoxCollider2D>().enabled = true;

            inputManager.controlsDisabled = false;

            animator.spritesDisabled = false;



            Instantiate(respawnParticle, transform.position, Quaternion.identity);

            BecomeInvincible();

        }

    }



    /// <summary>
    /// Restarts the 2s invincibility window instead of stacking windows, because any running
    /// SetInvincible is stopped first.
    /// </summary>
    public void BecomeInvincible()

    {

        if(invincible != null)

        {

            StopCoroutine(invincible);

        }



        invincible = StartCoroutine(SetInvincible());

    }



    IEnumerator SetInvincible()

    {

        isInvincible = true;

        yield return new WaitForSeconds(2f);

        isInvincible = false;

    }



}
