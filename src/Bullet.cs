/*
 * Moves a pooled projectile along its local right axis each physics step, raycasting just ahead
 * and dispatching each hit by collider tag to players, props and tiles. UseBullet or
 * UseSystemBullet places it and starts InitiateBullet, which sets travelling; FixedUpdate then
 * handles the hit in one of three ways: single hit, explosion with area damage, or bounce, while
 * piercing bullets keep going up to a hit limit. Each ending sets travelling false and calls
 * ReturnToPool, which parks the bullet at the gun position captured in Start. Kills are credited
 * through the game manager unless the shot was made by the system.
 */
using System.Collections;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    /// <summary>
    /// The parent's position taken at Start; ReturnToPool moves the bullet back here after each
    /// flight.
    /// </summary>
    Vector2 originalPosition;
    PoolManager pool;
    StatsManager statsManager;
    PersistentGameManager gameManager;
    CameraZoomFollow camScript;
    SpriteRenderer sprite;

    /// <summary>
    /// While set, hits never call ScoreKill and explosive hits skip the team-mate check;
    /// ReturnToPool clears it.
    /// </summary>
    public bool createdBySystem = false;
    public bool travelling = false;
    public LayerMask collisionLayers;

    public float speed;
    /// <summary>
    /// Seconds each hit frame stays on screen, so 0.05 plays 20 frames per second.
    /// </summary>
    float fps = 0.05f;

    [Header ("Sprites")]
    public Sprite sprites_flight;
    public Sprite[] sprites_hit;

    public bool explodes;

    public GameObject explosionSmoke;
    public GameObject particleTrail;
    public bool hasTrail;

    public int bulletDamage = 1;
    public int explosionRange = 3;

    public bool pierces = false;
    public int maxPierceHits = 10;

    public bool bounces = false;
    public int maxNumberOfBounces = 5;
    /// <summary>
    /// bounceCount and hitCount are reset by InitiateBullet; flightNumber tells the five-second
    /// timeout which flight it belongs to.
    /// </summary>
    int bounceCount;
    int hitCount;
    int flightNumber;

    /// <summary>
    /// Used as an index into gameManager.players for kill credit and team lookups.
    /// </summary>
    public int playerThatFiredMe = 0;

    public float minScale = 1f;
    public float maxScale = 2f;

    public bool dynamicResizing = true;


    void Start ()
    {
        camScript = Camera.main.GetComponent<CameraZoomFollow>();
        statsManager = FindObjectOfType<StatsManager>();
        gameManager = FindObjectOfType<PersistentGameManager>();
        pool = FindObjectOfType<PoolManager>();
        // Captured once, so the parking spot is wherever the parent stood when this bullet first
        // started.
        originalPosition = transform.parent.transform.position;
        sprite = GetComponent<SpriteRenderer>();

        // Stopped here so the particle trail only plays during a flight, where InitiateBullet
        // starts it.
        if (hasTrail) { particleTrail.GetComponent<ParticleSystem>().Stop(); }
    }

    /// <summary>
    /// Applies one hit by tag; a collider has one tag, so at most one tag branch acts, while
    /// explosive bullets also push any hit object that has a Rigidbody2D.
    /// </summary>
    void DoDamage(RaycastHit2D hit)
    {
        #region Regular Hit Behavior
        // A blocker ends the flight at once; for a regular bullet FixedUpdate has already started
        // HitAnimation, which calls ReturnToPool again when its frames finish.
        if (hit.collider.tag == "Blockers")
        {
            travelling = false;
            ReturnToPool();
        }

        //Hit monkey
        if (hit.collider.tag == "Monkey")
        {
            hit.collider.gameObject.GetComponent<TreeMonkey>().KillMonkey();
        }

        //Hit turkey
        if (hit.collider.tag == "Turkey")
        {
            hit.collider.gameObject.GetComponent<Turkey>().TakeHit(playerThatFiredMe);
            statsManager.saveData.numberOfTurkeyHuntKills ++;
        }
        #endregion

        #region If Regular Bullet
        if (!explodes)
        {
            #region Hit Player & Kill
            // During TurkeyHunt regular bullets leave players unharmed.
            if (hit.collider.tag == "Player" && gameManager.gameType != PersistentGameManager.GameType.TurkeyHunt)
            {
                if (gameManager.friendlyFireAllowed)
                {
                    if (bounces)
                    {
                        if (playerThatFiredMe == hit.collider.gameObject.GetComponent<Player>().playerNumber)
                        {
                            //Do nothing, this avoids self kills on bouncing since those don't have sperate -self to -enemy checks
                        }
                        else
                        {
                            // The isDead check stops a second hit on a fallen player from scoring
                            // again.
                            if(!hit.collider.gameObject.GetComponent<Player>().isDead)
                            {
                                if (!createdBySystem)
                                {
                                    // Credit goes to the shooter's team as stored in
                                    // gameManager.players.
                                    gameManager.ScoreKill(playerThatFiredMe, gameManager.players[playerThatFiredMe].team);
                                }
                                KillPlayer(hit);
                            }                            
                        }
                    }
                    else
                    {
                        if (!hit.collider.gameObject.GetComponent<Player>().isDead)
                        {
                            if (!createdBySystem)
                            {
                                gameManager.ScoreKill(playerThatFiredMe, gameManager.players[playerThatFiredMe].team);
                            }
                            KillPlayer(hit);
                        }
                    }
                }
                else //affect only enemys
                {
                    // The shooter is on their own team, so this check also keeps them safe from
                    // their own bullet.
                    if (gameManager.players[hit.collider.gameObject.GetComponent<Player>().playerNumber].team == gameManager.players[playerThatFiredMe].team)
                    {
                        //Don't hurt team mates
                    }
                    else
                    {
                        if (bounces)
                        {
                            if (playerThatFiredMe == hit.collider.gameObject.GetComponent<Player>().playerNumber)
                            {
                                //Do nothing, this avoids self kills on bouncing since those don't have sperate -self to -enemy checks
                            }
                            else
                            {
                                if (!hit.collider.gameObject.GetComponent<Player>().isDead)
                                {
                                    if (!createdBySystem)
                                    {
                                        gameManager.ScoreKill(playerThatFiredMe, gameManager.players[playerThatFiredMe].team);
                                    }
                                    KillPlayer(hit);
                                }
                            }
                        }
                        else
                        {
                            if (!hit.collider.gameObject.GetComponent<Player>().isDead)
                            {
                                if (!createdBySystem)
                                {
                                    gameManager.ScoreKill(playerThatFiredMe, gameManager.players[playerThatFiredMe].team);
                                }
                                KillPlayer(hit);
                            }
                        }
                    }
                }
            }
            #endregion

            //Directly Hit Explosive Object
            if (hit.collider.tag == "Explosive")
            {
                hit.collider.gameObject.GetComponent<Explosive>().DoImmediateExplode();
            }

            //Directly Hit Explosive Tile
            if (hit.collider.tag == "ExplosiveObject")
            {
                hit.collider.gameObject.GetComponent<ExplosiveObject>().Explode();
            }

            //Hit Platform & Break
            if (hit.collider.tag == "Platform")
            {
                // Regular bullets deal bulletDamage here and to crates; explosive ones use a fixed
                // 10 further down.
                hit.collider.gameObject.GetComponent<PlatformTile>().TakeDamage(bulletDamage);
            }

            //Hit Crate & Destroy
            if (hit.collider.tag == "Crate")
            {
                hit.collider.gameObject.GetComponent<Crate>().TakeDamage(bulletDamage);
            }

            //Hit Falling Object & Destroy
            if (hit.collider.tag == "FallingObject")
            {
                hit.collider.gameObject.GetComponent<FallingObject>().TriggerFall();
            }

            if (hit.collider.tag == "Target")
            {
                hit.collider.gameObject.GetComponent<TutorialTarget>().BreakTarget();
            }
        }
        #endregion

        #region If Explosive Bullet
        else
        {
            //Player: Hit Platform & Break
            if (hit.collider.tag == "Platform")
            {
                // Explosive hits deal a fixed 10 to platforms, whatever bulletDamage is.
                hit.collider.gameObject.GetComponent<PlatformTile>().TakeDamage(10);
            }

            //Player: Hit Player & Kill
            if (hit.collider.tag == "Player")
            {
                if (gameManager.friendlyFireAllowed)
                {
                    if (!hit.collider.gameObject.GetComponent<Player>().isDead)
                    {
                        if (!createdBySystem)
                        {
                            gameManager.ScoreKill(playerThatFiredMe, gameManager.players[playerThatFiredMe].team);
                        }
                        KillPlayer(hit);
                    }
                }
                else //affect only enemys
                {
                    // The team-mate exemption applies only to player shots; system explosions hurt
                    // every player they reach.
                    if (!createdBySystem && gameManager.players[hit.collider.gameObject.GetComponent<Player>().playerNumber].team == gameManager.players[playerThatFiredMe].team)
                    {
                        //Don't hurt team mates
                    }
                    else
                    {
                        if (!hit.collider.gameObject.GetComponent<Player>().isDead)
                        {
                            if (!createdBySystem)
                            {
                                gameManager.ScoreKill(playerThatFiredMe, gameManager.players[playerThatFiredMe].team);
                            }
                            KillPlayer(hit);
                        }
                    }
                }
            }

            //Hit Crate & Destroy
            if (hit.collider.tag == "Crate")
            {
                hit.collider.gameObject.GetComponent<Crate>().TakeDamage(10);
            }

            //Hit Falling Object & Destroy
            if (hit.collider.tag == "FallingObject")
            {
                hit.collider.gameObject.GetComponent<FallingObject>().TriggerFall();
            }

            if (hit.collider.tag == "Target")
            {
                hit.collider.gameObject.GetComponent<TutorialTarget>().BreakTarget();
            }

            if (hit.collider.gameObject.GetComponent<Rigidbody2D>())
            {
                // The impulse of 50 points from the bullet toward the collider's position, so
                // objects are pushed away from the blast.
                Vector3 direction = hit.collider.transform.position - transform.position; //explosion shoot back force
                hit.collider.gameObject.GetComponent<Rigidbody2D>().AddForce(direction.normalized * 50.0f, ForceMode2D.Impulse);
            }
        }
        #endregion
    }

    /// <summary>
    /// Invincible players stay alive and do not add to numberOfKills.
    /// </summary>
    void KillPlayer(RaycastHit2D hit)
    {
        if(!hit.collider.gameObject.GetComponent<Player>().isInvincible)
        {
            hit.collider.gameObject.GetComponent<Player>().Die(false);
            statsManager.saveData.numberOfKills++;
        }
    }

    void FixedUpdate()
    {
        // Size follows camera zoom only while in flight.
        if (travelling && dynamicResizing) { AdjustSize(); } //dynamic adjustment to edge of camera

        if (travelling && !pierces) //if bullet & now piecing, do single hit behavior
        {
            // Time.deltaTime inside FixedUpdate returns the fixed step, so speed 20 with a 0.02
            // second step moves 0.4 units per step.
            transform.Translate((Vector2.right) * speed * Time.deltaTime, Space.Self); //move
            // Looks 0.2 units ahead along the bullet's facing, against the layers given at launch.
            RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.right, 0.2f, collisionLayers); //center ray cast

            if (hit) //has a hit and is not marked as piercing
            {
                #region if regular hit leasf & bounce false
                // Stops the flight and shows the hit frames before applying damage; HitAnimation
                // then returns the bullet to the pool.
                if (!explodes && !bounces)
                {
                    travelling = false;
                    StartCoroutine(HitAnimation());
                    DoDamage(hit);
                }
                #endregion

                #region if explosive bullet (explodes == true), cause explosion
                if (explodes)
                {
                    travelling = false;

                    #region Explosion Sound & Animation Effects
                    // The explosion visuals and sound come from the pool; only the smoke is
                    // instantiated, and it is destroyed after 10 seconds.
                    GameObject explosion = pool.GetMediumExplosion();
                    explosion.transform.position = transform.position;
                    explosion.GetComponent<StaticAnimation>().DoAnimation();
                    explosion.GetComponent<PlaySound>().PlaySoundEffect();
                    Camera.main.GetComponent<CameraZoomFollow>().Shake(3, 0.5f, 12f, false);

                    // Every PlayerInput in the scene vibrates, not just the shooter's.
                    PlayerInput[] pInput = FindObjectsOfType<PlayerInput>();

                    GameObject smoke = Instantiate(explosionSmoke, transform.position, Quaternion.identity);
                    Destroy(smoke, 10f);

                    for (int i = 0; i < pInput.Length; i++)
                    {
                        pInput[i].VibrateController(0.5f, 1f, 1f);
                    }
                    #endregion

                    //damage all around me
                    RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, explosionRange, Vector2.right, 0f);
                    // With distance 0 the circle cast returns every collider within explosionRange
                    // of the bullet, using Unity's default raycast layers rather than
                    // collisionLayers, and each of them goes through DoDamage.
                    for (int i = 0; i < hits.Length; i++)
                    {
                        DoDamage(hits[i]);
                    }
                    ReturnToPool();
                }
                #endregion

                #region if bounce true
                if (bounces) //is bouncing
                {
                    // Another player is damaged and bounced off, the shooter is passed through
                    // without counting a bounce, and anything else is damaged and bounced off.
                    if (hit.collider.tag == "Player" && playerThatFiredMe != hit.collider.gameObject.GetComponent<Player>().playerNumber) //bounces off other players
                    {
                        DoDamage(hit); //deal damage if that player

                        //Bounce Behavior
                        bounceCount++;

                        // With the default of 5, the fifth counted bounce ends the flight.
                        if (bounceCount >= maxNumberOfBounces) //over hit limit
                        {
                            travelling = false;
                            ReturnToPool();
                        }

                        Ray r = new Ray(transform.position, transform.right * 1.0f);
                        // Mirrors the heading about the surface normal: heading (1, 0) on normal
                        // (-1, 0) becomes (-1, 0), which Atan2 turns into 180 degrees.
                        Vector3 direction = Vector3.Reflect(r.direction, hit.normal);
                        float rotZ = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                        // Only z rotation is set, keeping the bullet in the 2D plane.
                        transform.eulerAngles = new Vector3(0f, 0f, rotZ);
                    }
                    else if (hit.collider.tag == "Player" && playerThatFiredMe == hit.collider.gameObject.GetComponent<Player>().playerNumber) //keep going with impact if this is the player that fired
                    {
                        //pass through
                    }
                    else
                    {
                        DoDamage(hit); //deal damage if that player

                        //Bounce Behavior
                        bounceCount++;

                        if (bounceCount >= maxNumberOfBounces) //over hit limit
                        {
                            travelling = false;
                            ReturnToPool();
                        }

                        Ray r = new Ray(transform.position, transform.right * 1.0f);
                        Vector3 direction = Vector3.Reflect(r.direction, hit.normal);
                        float rotZ = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                        transform.eulerAngles = new Vector3(0f, 0f, rotZ);                            
                    }
                }
                #endregion
            }
        }

        // Piercing bullets skip the single-hit, explosion and bounce handling above and keep
        // moving through what they hit.
        if(pierces && travelling)
        {
            transform.Translate((Vector2.right) * speed * Time.deltaTime, Space.Self); //move
            RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.right, 0.2f, collisionLayers); //center ray cast

            if(hit)
            {
                DoDamage(hit);
                // Counted once per physics step with a hit, so a collider that stays under the ray
                // for several steps is damaged and counted each time.
                hitCount++;
            }

            if(hitCount >= maxPierceHits)
            {
                travelling = false;
                ReturnToPool();
            }
        }
    }



    #region Dynamic Re-Size To Camera Zoom
    /// <summary>
    /// InverseLerp clamps to 0 to 1: with zoom limits 5 and 15 and a size of 10, t is 0.5 and the
    /// default scales give 1.5.
    /// </summary>
    void AdjustSize()
    {
        float t = Mathf.InverseLerp(camScript.minZoom, camScript.maxZoom, Camera.main.orthographicSize); //get range of camera zoom
        float scale = minScale + (maxScale - minScale) * t; //get equation to map this to our own min & max range
        transform.localScale = new Vector3(scale, scale, scale); //set object to be between the two
    }
    #endregion



    #region Shooting (Called from PlayerInput or Effect Events)
    /// <summary>
    /// Places the bullet and starts a new flight; the mask decides what the ray in FixedUpdate can
    /// hit.
    /// </summary>
    public void UseBullet(Vector2 position, Quaternion rotation, LayerMask collisions)
    {
        transform.position = position;
        transform.rotation = rotation;
        collisionLayers = collisions;

        StartCoroutine(InitiateBullet());
    }

    /// <summary>
    /// Works as UseBullet but marks the shot as system-made until ReturnToPool clears it.
    /// </summary>
    public void UseSystemBullet(Vector2 position, Quaternion rotation, LayerMask collisions)
    {
        createdBySystem = true;

        transform.position = position;
        transform.rotation = rotation;
        collisionLayers = collisions;

        StartCoroutine(InitiateBullet());
    }

    /// <summary>
    /// Starts the flight and ends it after 5 seconds if this flight is still travelling.
    /// </summary>
    IEnumerator InitiateBullet()
    {
        // Each flight gets a new number, so a timeout left over from an earlier flight of this
        // reused bullet sees a mismatch and leaves the current one alone.
        int flight = ++flightNumber;
        travelling = true;
        // Counters restart so the pierce and bounce limits apply per flight.
        hitCount = 0;
        bounceCount = 0;

        StartAnimation();

        if (GetComponent<TrailRenderer>())
        {
            GetComponent<TrailRenderer>().enabled = true;
        }

        if (hasTrail)
        {
            particleTrail.GetComponent<ParticleSystem>().Play();
        }

        //bullet will be crazy if it's living for too long, make sure to clean up and remove that bullet
        yield return new WaitForSeconds(5.0f);
        if (travelling && flight == flightNumber)
        {
            travelling = false;
            ReturnToPool();
        }            
    }
    #endregion

    #region Animation & Walls
    /// <summary>
    /// Parks the bullet without deactivating it or changing travelling, so callers clear travelling
    /// themselves first.
    /// </summary>
    void ReturnToPool()
    {
        // Cleared so the next shot from this pooled bullet counts as a player shot unless
        // UseSystemBullet marks it again.
        createdBySystem = false;

        //Always start from the original gun position
        transform.position = originalPosition;

        if (hasTrail)
        {
            particleTrail.GetComponent<ParticleSystem>().Stop();
        }

        if (GetComponent<TrailRenderer>())
        {
            GetComponent<TrailRenderer>().enabled = false;
        }
    }

    void StartAnimation()
    {
        sprite.sprite = sprites_flight;
    }

    /// <summary>
    /// Shows each hit frame for fps seconds, so 4 frames at 0.05 take 0.2 seconds, then returns the
    /// bullet to the pool.
    /// </summary>
    IEnumerator HitAnimation()
    {
        for (int i = 0; i < sprites_hit.Length; i++)
        {
            sprite.sprite = sprites_hit[i];

            yield return new WaitForSeconds(fps);
        }
        ReturnToPool();
    }
    #endregion
}
