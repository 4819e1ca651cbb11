/*
 * Drives the player's sprite visuals through coroutines started in Start that loop for the
 * object's life: body frames chosen from movement state, head frames, a walking bob of the head
 * and arm holders, a flag shown in place of the gun, and invincibility blinking. The body and head
 * loops share the animateHead flag. They do nothing until SetHeadAnimations has loaded the head
 * frames and set setupComplete. Two loops toggle the same four renderers, and the disable loop
 * stands aside while the player is invincible or wall sliding so it does not override the blink.
 * RemoveAllSprites stops every loop and clears the sprites.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAnimator : MonoBehaviour
{
    Player player;
    PlayerInput input;
    PlayerSounds sounds;
    Controller2D controller;
    PlayerGunSprite gunSpriteManager;
    StatsManager statsManager;

    public SpriteRenderer bodySprite;
    public SpriteRenderer headSprite;
    public SpriteRenderer gunSprite;
    public SpriteRenderer rearArm;

    public GameObject armHolder;
    public GameObject headHolder;
    public GameObject playerTargetter;

    PoolManager pool;

    /// <summary>
    /// Indices into running; when the running loop shows one of these frames it spawns a footstep
    /// puff, plays a step sound and records a step stat.
    /// </summary>
    public int[] footstepFrames;

    public Sprite[] idle;
    public Sprite[] running;
    public Sprite[] jumpUp;
    public Sprite[] jumpDown;
    public Sprite[] headAnim;
    public Sprite wallSlide;
    public Sprite[] playerFlag;

    public string head;

    /// <summary>
    /// Set by SetHeadAnimations; the body, head and gun animations do nothing until it is true.
    /// </summary>
    public bool setupComplete = false;
    /// <summary>
    /// Written by AnimateSprites (true while jumping, falling or running, false when idle) and read
    /// by AnimateHead to choose between cycling headAnim and holding its first frame.
    /// </summary>
    bool animateHead;

    /// <summary>
    /// Read every frame by CheckForDisabled to hide or show all four renderers.
    /// </summary>
    public bool spritesDisabled;

    /// <summary>
    /// Delay in seconds between animation frames, about 33 frames a second.
    /// </summary>
    float fps = 0.03f;

    /// <summary>
    /// Land puffs are spaced at least landTimer seconds apart, measured from lastLandTime.
    /// </summary>
    float lastLandTime;
    float landTimer = 0.5f;

    /// <summary>
    /// References are gathered here so PlayerGunSprite and the coroutines can use them from Start
    /// onward.
    /// </summary>
    private void Awake()
    {
        gunSpriteManager = GetComponent<PlayerGunSprite>();
        controller = GetComponent<Controller2D>();
        sounds = GetComponent<PlayerSounds>();
        input = GetComponent<PlayerInput>();
        pool = FindObjectOfType<PoolManager>();
        player = GetComponent<Player>();
        statsManager = FindObjectOfType<StatsManager>();

    }
    private void Start()
    {
        // Each loop below runs until RemoveAllSprites stops it.
        StartCoroutine(AnimateSprites());
        StartCoroutine(AnimateHead());
        StartCoroutine(PartsBob());
        StartCoroutine(AnimateFlag());
        StartCoroutine(CheckForInvincible());
        StartCoroutine(CheckForDisabled());

        // Shows the idle sprite of gun index 0; PlayerGunSprite found its animator reference in
        // its own Awake, which runs before Start.
        gunSpriteManager.SwapGunSprite(0);
    }

    private void Update()
    {
        // Targetter visibility follows hasFlag, and SetActive is only called when the state has to
        // change.
        if (player.hasFlag)
        {
            if (!playerTargetter.activeSelf)
            {
                playerTargetter.SetActive(true);
            }
        }
        else if (playerTargetter.activeSelf)
        {
            playerTargetter.SetActive(false);
        }
    }

    IEnumerator CheckForDisabled()
    {
        while (true)
        {

            // Skipped while invincible, when CheckForInvincible owns the renderers, and while wall
            // sliding.
            if (!player.isInvincible && !player.wallSliding)
            {
                if (spritesDisabled)
                {
                    if (bodySprite.enabled)
                    {
                        bodySprite.enabled = false;
                    }
                    if (headSprite.enabled)
                    {
                        headSprite.enabled = false;
                    }
                    if (gunSprite.enabled)
                    {
                        gunSprite.enabled = false;
                    }
                    if (rearArm.enabled)
                    {
                        rearArm.enabled = false;
                    }
                }
                else
                {
                    if (!bodySprite.enabled)
                    {
                        bodySprite.enabled = true;
                    }
                    if (!headSprite.enabled)
                    {
                        headSprite.enabled = true;
                    }
                    if (!gunSprite.enabled)
                    {
                        gunSprite.enabled = true;
                    }
                    if (!rearArm.enabled)
                    {
                        rearArm.enabled = true;
                    }
                }
            }
            yield return null;
        }
    }
    IEnumerator PartsBob()
    {
        // Original positions are captured once when the coroutine starts, so the bob offsets are
        // measured from them rather than accumulated.
        Vector3 headOriginalPos = headHolder.transform.localPosition;
        Vector3 armsOriginalPos = armHolder.transform.localPosition;

        while (true)
        {
            // While moving horizontally on the ground, the head alternates 0.02 above and below
            // its original y and the arms 0.035, switching every 0.1 s; x and z are kept.
            while (input.directionalInput.x != 0 && controller.collisions.below)
            {
                headHolder.transform.localPosition = new Vector3(headHolder.transform.localPosition.x, headOriginalPos.y + 0.02f, headHolder.transform.localPosition.z);
                armHolder.transform.localPosition = new Vector3(armHolder.transform.localPosition.x, armsOriginalPos.y+0.035f, armHolder.transform.localPosition.z);

                yield return new WaitForSeconds(0.1f);
                headHolder.transform.localPosition = new Vector3(headHolder.transform.localPosition.x, headOriginalPos.y -0.02f, headHolder.transform.localPosition.z);
                armHolder.transform.localPosition = new Vector3(armHolder.transform.localPosition.x, armsOriginalPos.y -0.035f, armHolder.transform.localPosition.z);
                yield return new WaitForSeconds(0.1f);
            }
            // Once the walk stops, both holders snap back to their original positions.
            headHolder.transform.localPosition = headOriginalPos;
            armHolder.transform.localPosition = armsOriginalPos;
            yield return null;
        }
    }

    /// <summary>
    /// Loads every sprite under Art/Player/ plus head from Resources as the head frames and unlocks
    /// the animation loops, so head must be set first.
    /// </summary>
    public void SetHeadAnimations()
    {
        headAnim = Resources.LoadAll<Sprite>("Art/Player/" + head);
        setupComplete = true;
  
    }

    public void EnableGun()
    {
        // The gun stays hidden while invincible so the blink is not broken.
        if (!player.isInvincible)
        {
            gunSprite.enabled = true;
        }
    }
    public void DisableGun()
    {
        gunSprite.enabled = false;
    }

    IEnumerator CheckForInvincible()
    {
        while (true)
        {
            // While invincible, all four renderers blink: hidden for 0.1 s, then shown for 0.1 s,
            // with the gun left hidden during a wall slide.
            while (player.isInvincible)
            {
                bodySprite.enabled = false;
                gunSprite.enabled = false;
                headSprite.enabled = false;
                rearArm.enabled = false;

                yield return new WaitForSeconds(0.1f);

                bodySprite.enabled = true;
                if (!player.wallSliding)
                {
                    gunSprite.enabled = true;
                }
                headSprite.enabled = true;
                rearArm.enabled = true;

                yield return new WaitForSeconds(0.1f);

                // If invincibility has ended by the end of a blink cycle, every renderer is left
                // visible and the inner loop exits.
                if (!player.isInvincible)
                {
                    bodySprite.enabled = true;
                    if (!player.wallSliding)
                    {
                        gunSprite.enabled = true;
                    }
                    headSprite.enabled = true;
                    rearArm.enabled = true;
                    break;
                }
            }
            yield return null;
        }
    }
    /// <summary>
    /// Picks one clip per pass in priority order: wall slide, rising in the air, falling in the
    /// air, running input, then idle. Each clip plays to its end before the state is checked again,
    /// so a change of state waits for the current clip; only running can break off early.
    /// </summary>
    IEnumerator AnimateSprites()
    {
        while (true)
        {
            if (setupComplete)
            {
                if (player.wallSliding)
                {
                    bodySprite.sprite = wallSlide;
                }
                else if (player.velocity.y > 0 && !controller.collisions.below)
                {
                    animateHead = true;

                    for (int i = 0; i < jumpUp.Length; i++)
                    {
                        bodySprite.sprite = jumpUp[i];
                        yield return new WaitForSeconds(fps);
                    }
                }
                else if (player.velocity.y < 0 && !controller.collisions.below)
                {
                    animateHead = true;
                    for (int i = 0; i < jumpDown.Length; i++)
                    {
                        bodySprite.sprite = jumpDown[i];
                        yield return new WaitForSeconds(fps);
                    }
                }

                else if (input.directionalInput.x != 0)
                {
                    animateHead = true;
                    for (int i = 0; i < running.Length; i++)
                    {
                        // Running stops early when horizontal input is released or vertical
                        // velocity becomes non-zero.
                        if (input.directionalInput.x == 0)
                        {
                            break;
                        }
                        if (player.velocity.y != 0)
                        {
                            break;
                        }

                        bodySprite.sprite = running[i];
                        // Example: with footstepFrames {2, 6}, frames 2 and 6 of each running
                        // cycle each trigger one puff, one sound and one step stat.
                        for (int a = 0; a < footstepFrames.Length; a++)
                        {
                            if (i == footstepFrames[a])
                            {
                                pool.GetFootstepPuff().GetComponent<FootstepSprite>().StartPuff(transform.position);
                                sounds.PlayFootStepSound();
                                statsManager.TrackStat(player.playerNumber, StatsManager.StatType.StepTaken);
                            }
                        }
                        yield return new WaitForSeconds(fps);
                    }
                }
                else if (input.directionalInput.x == 0 && player.velocity.y > -2f) 
                {
                    // Idle plays only with no horizontal input and vertical velocity above -2; in
                    // any other leftover case the sprite is left as it is and the loop waits a
                    // frame.
                    animateHead = false;
                    for (int i = 0; i < idle.Length; i++)
                    {
                        bodySprite.sprite = idle[i];
                        yield return new WaitForSeconds(fps);
                    }
                }
            }

            // Waiting a frame keeps the loop from spinning when no branch plays frames.
            yield return null;
        }

    }
    IEnumerator AnimateFlag()
    {
        while (true)
        {
            // While the flag is held, the gun renderer cycles playerFlag frames every 0.05 s; if
            // the flag is dropped mid-cycle, the current gun idle sprite is restored at once.
            if (player.hasFlag)
            {
                
                for (int i = 0; i < playerFlag.Length; i++)
                {
                    if (!player.hasFlag)
                    {
                        gunSprite.sprite = gunSpriteManager.currentGunIdle;
                        break;
                    }

                    gunSprite.sprite = playerFlag[i];
                    yield return new WaitForSeconds(0.05f);
                }
            }
            else
            {
                // Without the flag, any flag frame still shown on the gun renderer is replaced by
                // the gun idle sprite.
                for (int i = 0; i < playerFlag.Length; i++)
                {
                    if (gunSprite.sprite == playerFlag[i])
                    {
                        gunSprite.sprite = gunSpriteManager.currentGunIdle;
                    }
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Started by a caller rather than in Start. It shows the fire sprite for 0.09 s, then the idle
    /// sprite, then waits another 0.09 s before finishing, and does nothing before setup.
    /// </summary>
    public IEnumerator AnimateGun()
    {
        if (setupComplete)
        {
            gunSprite.sprite = gunSpriteManager.currentGunFire;

            yield return new WaitForSeconds(0.09f);

            gunSprite.sprite = gunSpriteManager.currentGunIdle;

            yield return new WaitForSeconds(0.09f);
        }
    }

    IEnumerator AnimateHead()
    {
        while (true)
        {
            if (setupComplete)
            {
                // Cycles head frames while animateHead holds, stopping mid-cycle once it turns
                // false; otherwise it holds the first head frame.
                if (animateHead)
                {
                    for (int i = 0; i < headAnim.Length; i++)
                    {
                        if (!animateHead)
                        {
                            break;
                        }
                        headSprite.sprite = headAnim[i];
                        yield return new WaitForSeconds(fps);
                    }
                }
                else
                {
                    headSprite.sprite = headAnim[0];
                }
            }
            yield return null;
        }

    }

    public void Jump()
    {
        pool.GetJumpPuff().GetComponent<FootstepSprite>().StartPuff(transform.position);
        
    }
    public void Land()
    {
        // Example: a landing at 3.0 s spawns a puff, another at 3.3 s is ignored, and one at 3.6 s
        // spawns again.
        if (Time.time > lastLandTime+landTimer)
        {
            pool.GetLandPuff().GetComponent<FootstepSprite>().StartPuff(transform.position);
            lastLandTime = Time.time;
        }
       
    }
    public void RemoveAllSprites()
    {
        // Stops every coroutine on this component, including all the loops from Start, so none of
        // them reassigns a sprite after it is cleared.
        StopAllCoroutines();
        headSprite.sprite = null;
        bodySprite.sprite = null;
        gunSprite.sprite = null;
    }
}
