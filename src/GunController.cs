/*
 * Turns fire input into shots for one player. OnFireGun applies the rate-of-fire delay and, in the
 * two turkey modes, an ammo check. It then sends flamethrower guns to DoFlame and every other shot
 * type to FireGun. FireGun records stats, ejects a pooled shell, shakes the camera, restarts the
 * muzzle flash, plays a shot sound and spawns pooled bullets at the muzzle points chosen by the
 * gun's ShotType. The guns array, currentGun and currentAmmo are shared state: firing spends ammo,
 * and once it runs out the sprite is swapped back and Update falls back to slot 0. A coroutine
 * started in Start loops the flamethrower sound while fire is held.
 */
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GunController : MonoBehaviour
{
    /// <summary>
    /// Gun definitions indexed by currentGun. Slot 0 is the fallback gun that Update returns to
    /// when currentAmmo runs out, and outside the turkey modes it fires without spending ammo.
    /// </summary>
    public Gun[] guns;
    /// <summary>
    /// Index into guns, read on every shot and every frame by flameSound, so it must stay within
    /// the array bounds.
    /// </summary>
    public int currentGun;
    /// <summary>
    /// Ammo for the gun in hand. FireGun and DoFlame lower it, and at zero or below Update resets
    /// currentGun to 0 on the next frame.
    /// </summary>
    public int currentAmmo;
    /// <summary>
    /// Source of playerNumber for stats and bullets, and of the wall sliding and double jump state
    /// read and written when firing.
    /// </summary>
    Player player;
    PlayerInput playerInput;
    /// <summary>
    /// Spawn point for Single shots; shell casings also start here for every non-flame shot type.
    /// </summary>
    public GameObject muzzleSinglePoint;
    /// <summary>
    /// Each muzzle array holds one spawn transform per bullet. A spread fires as many bullets as
    /// its array has entries, whatever the ShotType name says, each along its point's rotation.
    /// </summary>
    public GameObject[] muzzleThreePoint;
    public GameObject[] muzzleFivePoint;
    public GameObject[] muzzleSevenPoint;
    public GameObject[] muzzleWideFour;
    public GameObject[] muzzleWideEight;
    /// <summary>
    /// Points used one at a time, in turn, by the Alternating shot type, indexed by lastUsedPoint.
    /// </summary>
    public GameObject[] alternatingPoint;
    /// <summary>
    /// Handed to every bullet through UseBullet.
    /// </summary>
    public LayerMask gunCollisionLayers;
    public ParticleSystem flamethrower;
    /// <summary>
    /// Supplies both bullets and shell casings, so nothing is instantiated directly in this class.
    /// </summary>
    PoolManager pool;
    PlayerAnimator animator;
    /// <summary>
    /// Earliest Time.time at which the next shot or empty click may happen. Start sets it to the
    /// current time, so the first press fires as soon as time moves past it.
    /// </summary>
    float timer;
    PlayerSounds sounds;

    //MuzzleFlash
    public Sprite[] muzzleFlashSprites;
    /// <summary>
    /// Renderer whose sprite FlashMuzzle steps through muzzleFlashSprites and then clears.
    /// </summary>
    public SpriteRenderer muzzleFlash;
    /// <summary>
    /// Handle of the running FlashMuzzle coroutine, kept so a new shot can stop it before starting
    /// a fresh one.
    /// </summary>
    IEnumerator muzzleFlashRoutine;

    //Bullet tossing
    public int lastUsedPoint;

    /// <summary>
    /// True while the looped flamethrower sound has been started and not yet stopped. It keeps
    /// flameSound from restarting the loop on each frame that fire is held.
    /// </summary>
    bool playingFlameSound;

    public ParticleSystem smokeParticles;

    CameraZoomFollow camShake;

    /// <summary>
    /// Its below-collision flag tells whether the player is grounded at the moment a shot is fired.
    /// </summary>
    Controller2D controller;

    StatsManager statsManager;
    PersistentGameManager gameManager;
    SingleChallengeManager challengeManager;

    /// <summary>
    /// challengeManager is looked up only in SinglePlayer games. Every use of it below sits
    /// behind the same game-type check, so in other modes it stays null.
    /// </summary>
    void Start()
    {
        gameManager = FindObjectOfType<PersistentGameManager>();
        controller = GetComponent<Controller2D>();
        statsManager = FindObjectOfType<StatsManager>();
        camShake = Camera.main.GetComponent<CameraZoomFollow>();
        // Both particle systems are stopped so they only emit through the explicit Emit calls in
        // FireGun and DoFlame.
        smokeParticles.Stop();
        flamethrower.Stop();
        sounds = GetComponent<PlayerSounds>();
        animator = GetComponent<PlayerAnimator>();
        timer = Time.time;
        player = GetComponent<Player>();
        playerInput = GetComponent<PlayerInput>();
        pool = FindObjectOfType<PoolManager>();
        // Started last because StartCoroutine runs flameSound up to its first yield at once. That
        // first pass already reads guns, playerInput and sounds, which must be assigned above.
        StartCoroutine(flameSound());

        //Set up challenge count
        if (gameManager.gameType == PersistentGameManager.GameType.SinglePlayer)
        {
            challengeManager = FindObjectOfType<SingleChallengeManager>();
        }
    }

    void Update()
    {
        // Runs every frame, so an empty pickup gun is dropped back to slot 0 at most one frame
        // after its last shot; slot 0 itself stays selected at zero ammo.
        if(currentAmmo <= 0)
        {
            currentGun = 0;
        }
    }

    public void OnFireGun()
    {
        // The two turkey modes ration every gun, slot 0 included, through currentAmmo. All other
        // modes only ration pickup guns, inside FireGun and DoFlame.
        if (gameManager.gameType == PersistentGameManager.GameType.TurkeyHunt || gameManager.gameType == PersistentGameManager.GameType.TurkeySingle)
        {
            if (currentAmmo > 0)
            {
                // Gate: fire only after the delay has passed and never while wall sliding. With
                // rateOfFirePerSec 0.25 and a shot at Time.time 10.0, timer becomes 10.25 and
                // presses before then do nothing.
                if (Time.time > timer && !player.wallSliding)
                {
                    // The field is used as seconds between shots: it is added to the current time,
                    // not divided into one second.
                    timer = Time.time + guns[currentGun].rateOfFirePerSec;
                    player.OnFireGun();
                    // Flamethrower guns spend ammo per DoFlame call instead of spawning bullets,
                    // so they skip FireGun entirely.
                    if (guns[currentGun].shotType != Gun.ShotType.Flamethrower)
                    {
                        FireGun();
                        // FireGun takes the ammo of a pickup weapon; slot 0 loses its turkey
                        // ammo here.
                        if (currentGun == 0)
                        {
                            currentAmmo -= 1;
                        }
                    }
                    else
                    {
                        DoFlame();
                    }

                    // Firing while airborne marks the double jump as used.
                    if (!controller.collisions.below)
                    {
                        player.hasDoubleJumped = true;
                    }
                }
            }
            else//No ammo
            {
                // The empty click shares the same delay, so holding fire with no ammo clicks at
                // the gun's fire rate rather than every frame.
                if (Time.time > timer && !player.wallSliding)
                {
                    timer = Time.time + guns[currentGun].rateOfFirePerSec;
                    sounds.PlayGunEmptySound();
                }
            }

            //do normal shit
        }
        else
        {
            // Outside the turkey modes there is no ammo check here. Pickup guns spend ammo in
            // FireGun or DoFlame, and Update drops back to slot 0 once it runs out.
            if (Time.time > timer && !player.wallSliding)
            {
                timer = Time.time + guns[currentGun].rateOfFirePerSec;
                player.OnFireGun();
                if (guns[currentGun].shotType != Gun.ShotType.Flamethrower)
                {
                    FireGun();

                }
                else
                {
                    DoFlame();
                }

                if (!controller.collisions.below)
                {
                    player.hasDoubleJumped = true;
                }
            }
        }
    }

    /// <summary>
    /// Handles one non-flame shot in order: stats first, then effects, then the bullets, then ammo
    /// and the sprite fallback.
    /// </summary>
    void FireGun()
    {
        //handle callenge tracking
        statsManager.TrackStat(player.playerNumber, StatsManager.StatType.ShotFired);
        // Adds to the saved lifetime shot total as well as the per-player stat.
        statsManager.saveData.numberOfShotsFired += 1;
        if(gameManager.gameType == PersistentGameManager.GameType.SinglePlayer)
        {
            challengeManager.shotsFired += 1;
        }

        // Extra per-weapon stat on top of ShotFired. Basic bullets get none here; the Minigun stat
        // for alternating Basic shots is counted further down.
        switch (guns[currentGun].bulletType)
        {
            case Gun.BulletType.Bounce:
                statsManager.TrackStat(player.playerNumber, StatsManager.StatType.Bounce);
                break;
            case Gun.BulletType.Guass:
                statsManager.TrackStat(player.playerNumber, StatsManager.StatType.Gauss);
                break;
            case Gun.BulletType.Sniper:
                statsManager.TrackStat(player.playerNumber, StatsManager.StatType.Sniper);
                break;
            case Gun.BulletType.Rocket:
                statsManager.TrackStat(player.playerNumber, StatsManager.StatType.Rocket);
                break;
        }

        // The gun animation runs as its own coroutine alongside the rest of the shot.
        StartCoroutine(animator.AnimateGun());
        // One casing per trigger pull, whatever the bullet count. The pooled casing is moved to
        // the single muzzle, made dynamic, pushed upward in its own frame by 100 to 199 and spun
        // by -20 to 19; Random.Range with int arguments excludes the upper bound.
        GameObject shell = pool.GetShellCasing();
        shell.transform.position = muzzleSinglePoint.transform.position;
        shell.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        shell.GetComponent<Rigidbody2D>().AddRelativeForce(Vector2.up * Random.Range(100, 200));
        shell.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-20, 20));

        //shake the camera
        camShake.Shake(0.1f, 0.1f, 25, false);

        // Stopping the previous flash first means rapid fire restarts the flash from its first
        // sprite, instead of two coroutines writing the same renderer.
        if(muzzleFlashRoutine != null)
        {
            StopCoroutine(muzzleFlashRoutine);
        }

        muzzleFlashRoutine = FlashMuzzle();
        StartCoroutine(muzzleFlashRoutine);

        // Picks one clip at random: Random.Range(0, Length) with ints gives an index from 0 to
        // Length - 1.
        sounds.PlayGunShot(guns[currentGun].gunSounds[Random.Range(0, guns[currentGun].gunSounds.Length)]);

        // Flamethrower has no case because OnFireGun sends it to DoFlame. Each other case spawns
        // one pooled bullet per muzzle point in that type's array, then emits a smoke burst sized
        // to the spread.
        switch (guns[currentGun].shotType)
        {
            case Gun.ShotType.Single:
                switch (guns[currentGun].bulletType)
                {
                    case Gun.BulletType.Basic:
                        // Each pool getter is given the gun's speed and the owning player's
                        // number. UseBullet then places the bullet at the muzzle point with that
                        // point's rotation.
                        pool.GetBasicBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleSinglePoint.transform.position, muzzleSinglePoint.transform.rotation, gunCollisionLayers);
                        break;
                    case Gun.BulletType.Rocket:
                        pool.GetRocket(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleSinglePoint.transform.position, muzzleSinglePoint.transform.rotation, gunCollisionLayers);
                        break;
                    case Gun.BulletType.Sniper:
                        pool.GetSniperBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleSinglePoint.transform.position, muzzleSinglePoint.transform.rotation, gunCollisionLayers);
                        break;
                    case Gun.BulletType.Guass:
                        pool.GetGuassBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleSinglePoint.transform.position, muzzleSinglePoint.transform.rotation, gunCollisionLayers);
                        break;
                    case Gun.BulletType.Bounce:
                        pool.GetBounceBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleSinglePoint.transform.position, muzzleSinglePoint.transform.rotation, gunCollisionLayers);
                        break;
                }
                smokeParticles.Emit(15);
                break;

            case Gun.ShotType.Three:
                switch (guns[currentGun].bulletType)
                {
                    case Gun.BulletType.Basic:
                        // With three entries in muzzleThreePoint, a Rocket gun in the matching
                        // branch takes three rockets from the pool in one shot.
                        for (int i = 0; i < muzzleThreePoint.Length; i++)
                        {
                            pool.GetBasicBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleThreePoint[i].transform.position, muzzleThreePoint[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Rocket:
                        for (int i = 0; i < muzzleThreePoint.Length; i++)
                        {
                            pool.GetRocket(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleThreePoint[i].transform.position, muzzleThreePoint[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Sniper:
                        for (int i = 0; i < muzzleThreePoint.Length; i++)
                        {
                            pool.GetSniperBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleThreePoint[i].transform.position, muzzleThreePoint[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Guass:
                        for (int i = 0; i < muzzleThreePoint.Length; i++)
                        {
                            pool.GetGuassBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleThreePoint[i].transform.position, muzzleThreePoint[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Bounce:
                        for (int i = 0; i < muzzleThreePoint.Length; i++)
                        {
                            pool.GetBounceBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleThreePoint[i].transform.position, muzzleThreePoint[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                }
                smokeParticles.Emit(30);
                break;

            case Gun.ShotType.Five:
                switch (guns[currentGun].bulletType)
                {
                    case Gun.BulletType.Basic:
                        for (int i = 0; i < muzzleFivePoint.Length; i++)
                        {
                            pool.GetBasicBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleFivePoint[i].transform.position, muzzleFivePoint[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Rocket:
                        for (int i = 0; i < muzzleFivePoint.Length; i++)
                        {
                            pool.GetRocket(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleFivePoint[i].transform.position, muzzleFivePoint[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Sniper:
                        for (int i = 0; i < muzzleFivePoint.Length; i++)
                        {
                            pool.GetSniperBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleFivePoint[i].transform.position, muzzleFivePoint[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Guass:
                        for (int i = 0; i < muzzleFivePoint.Length; i++)
                        {
                            pool.GetGuassBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleFivePoint[i].transform.position, muzzleFivePoint[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Bounce:
                        for (int i = 0; i < muzzleFivePoint.Length; i++)
                        {
                            pool.GetBounceBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleFivePoint[i].transform.position, muzzleFivePoint[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                }
                smokeParticles.Emit(45);
                break;

            case Gun.ShotType.Seven:
                switch (guns[currentGun].bulletType)
                {
                    case Gun.BulletType.Basic:
                        for (int i = 0; i < muzzleSevenPoint.Length; i++)
                        {
                            pool.GetBasicBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleSevenPoint[i].transform.position, muzzleSevenPoint[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Rocket:
                        for (int i = 0; i < muzzleSevenPoint.Length; i++)
                        {
                            pool.GetRocket(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleSevenPoint[i].transform.position, muzzleSevenPoint[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Sniper:
                        for (int i = 0; i < muzzleSevenPoint.Length; i++)
                        {
                            pool.GetSniperBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleSevenPoint[i].transform.position, muzzleSevenPoint[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Guass:
                        for (int i = 0; i < muzzleSevenPoint.Length; i++)
                        {
                            pool.GetGuassBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleSevenPoint[i].transform.position, muzzleSevenPoint[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Bounce:
                        for (int i = 0; i < muzzleSevenPoint.Length; i++)
                        {
                            pool.GetBounceBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleSevenPoint[i].transform.position, muzzleSevenPoint[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                }
                smokeParticles.Emit(60);
                break;

            case Gun.ShotType.WideEight:
                switch (guns[currentGun].bulletType)
                {
                    case Gun.BulletType.Basic:
                        for (int i = 0; i < muzzleWideEight.Length; i++)
                        {
                            pool.GetBasicBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleWideEight[i].transform.position, muzzleWideEight[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Rocket:
                        for (int i = 0; i < muzzleWideEight.Length; i++)
                        {
                            pool.GetRocket(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleWideEight[i].transform.position, muzzleWideEight[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Sniper:
                        for (int i = 0; i < muzzleWideEight.Length; i++)
                        {
                            pool.GetSniperBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleWideEight[i].transform.position, muzzleWideEight[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Guass:
                        for (int i = 0; i < muzzleWideEight.Length; i++)
                        {
                            pool.GetGuassBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleWideEight[i].transform.position, muzzleWideEight[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Bounce:
                        for (int i = 0; i < muzzleWideEight.Length; i++)
                        {
                            pool.GetBounceBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleWideEight[i].transform.position, muzzleWideEight[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                }
                smokeParticles.Emit(80);
                break;

            case Gun.ShotType.WideFour:
                switch (guns[currentGun].bulletType)
                {
                    case Gun.BulletType.Basic:
                        for (int i = 0; i < muzzleWideFour.Length; i++)
                        {
                            pool.GetBasicBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleWideFour[i].transform.position, muzzleWideFour[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Rocket:
                        for (int i = 0; i < muzzleWideFour.Length; i++)
                        {
                            pool.GetRocket(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleWideFour[i].transform.position, muzzleWideFour[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Sniper:
                        for (int i = 0; i < muzzleWideFour.Length; i++)
                        {
                            pool.GetSniperBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleWideFour[i].transform.position, muzzleWideFour[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Guass:
                        for (int i = 0; i < muzzleWideFour.Length; i++)
                        {
                            pool.GetGuassBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleWideFour[i].transform.position, muzzleWideFour[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                    case Gun.BulletType.Bounce:
                        for (int i = 0; i < muzzleWideFour.Length; i++)
                        {
                            pool.GetBounceBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(muzzleWideFour[i].transform.position, muzzleWideFour[i].transform.rotation, gunCollisionLayers);
                        }
                        break;
                }
                smokeParticles.Emit(50);
                break;

            // Fires one bullet per shot from alternatingPoint[lastUsedPoint], then advances the
            // index and wraps it. With two points the shots go 0, 1, 0, 1.
            case Gun.ShotType.Alternating:
                switch (guns[currentGun].bulletType)
                {
                    case Gun.BulletType.Basic:
                        pool.GetBasicBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(alternatingPoint[lastUsedPoint].transform.position, alternatingPoint[lastUsedPoint].transform.rotation, gunCollisionLayers);
                        // Only the Basic branch counts toward the Minigun stat.
                        statsManager.TrackStat(player.playerNumber, StatsManager.StatType.Minigun);
                        lastUsedPoint += 1;
                        // Wraps once the index passes the last entry. lastUsedPoint keeps its
                        // value between shots and between guns.
                        if (lastUsedPoint > alternatingPoint.Length - 1)
                        {
                            lastUsedPoint = 0;
                        }
                        break;
                    case Gun.BulletType.Rocket:
                        pool.GetRocket(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(alternatingPoint[lastUsedPoint].transform.position, alternatingPoint[lastUsedPoint].transform.rotation, gunCollisionLayers);
                        lastUsedPoint += 1;
                        if (lastUsedPoint > alternatingPoint.Length - 1)
                        {
                            lastUsedPoint = 0;
                        }
                        break;
                    case Gun.BulletType.Sniper:
                        pool.GetSniperBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(alternatingPoint[lastUsedPoint].transform.position, alternatingPoint[lastUsedPoint].transform.rotation, gunCollisionLayers);
                        lastUsedPoint += 1;
                        if (lastUsedPoint > alternatingPoint.Length - 1)
                        {
                            lastUsedPoint = 0;
                        }
                        break;
                    case Gun.BulletType.Guass:
                        pool.GetGuassBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(alternatingPoint[lastUsedPoint].transform.position, alternatingPoint[lastUsedPoint].transform.rotation, gunCollisionLayers);
                        lastUsedPoint += 1;
                        if (lastUsedPoint > alternatingPoint.Length - 1)
                        {
                            lastUsedPoint = 0;
                        }
                        break;
                    case Gun.BulletType.Bounce:
                        pool.GetBounceBullet(guns[currentGun].bulletSpeed, player.playerNumber).GetComponent<Bullet>().UseBullet(alternatingPoint[lastUsedPoint].transform.position, alternatingPoint[lastUsedPoint].transform.rotation, gunCollisionLayers);
                        lastUsedPoint += 1;
                        if (lastUsedPoint > alternatingPoint.Length - 1)
                        {
                            lastUsedPoint = 0;
                        }
                        break;

                }
                // A small burst, since only one bullet leaves per shot.
                smokeParticles.Emit(10);
                break;

        }

        // Slot 0 never spends ammo here; in the turkey modes OnFireGun spends it instead.
        if (currentGun != 0)
        {
            currentAmmo -= 1;
        }

        // When a pickup gun fires its last round, the sprite returns to slot 0 here and Update
        // switches currentGun on the next frame. Example: currentGun 3 with currentAmmo 1 fires,
        // ammo drops to 0, and sprite 0 is shown.
        if (currentAmmo <= 0 && currentGun != 0)
        {
            GetComponent<PlayerGunSprite>().SwapGunSprite(0);
        }
    }

    /// <summary>
    /// One flame tick per OnFireGun call that passes the fire-rate gate: four particles and one
    /// round of ammo, so a gun's ammo is the number of ticks it can emit.
    /// </summary>
    void DoFlame()
    {
        flamethrower.Emit(4);
        currentAmmo -= 1;
        statsManager.TrackStat(player.playerNumber, StatsManager.StatType.Flamethrower);
        // Same fallback as FireGun: a pickup flamethrower that runs dry shows sprite 0, and Update
        // then resets currentGun.
        if (currentAmmo <= 0 && currentGun != 0)
        {
            GetComponent<PlayerGunSprite>().SwapGunSprite(0);
        }

    }

    /// <summary>
    /// Shows each flash sprite for 0.03 seconds and then clears the renderer; three sprites give a
    /// flash of about 0.09 seconds.
    /// </summary>
    IEnumerator FlashMuzzle()
    {
        for (int i = 0; i < muzzleFlashSprites.Length; i++)
        {
            muzzleFlash.sprite = muzzleFlashSprites[i];
            yield return new WaitForSeconds(0.03f);
        }

        muzzleFlash.sprite = null;
    }

    /// <summary>
    /// Runs every frame for the life of the component. It starts a looped clip once when a
    /// flamethrower is held, and stops the gun audio source when fire is released.
    /// </summary>
    IEnumerator flameSound()
    {
        while (true)
        {
            // The playingFlameSound check makes the loop start only once per hold, not every
            // frame.
            if (guns[currentGun].shotType == Gun.ShotType.Flamethrower && playerInput.holdingFire && !playingFlameSound)
            {
                playingFlameSound = true;
                sounds.PlayLoopedGunSound(guns[currentGun].gunSounds[Random.Range(0, guns[currentGun].gunSounds.Length)]);
            }

            // The flag is cleared on release whether or not the source is still playing, so the
            // next hold can start the loop again.
            if (playerInput.releasedFire && playingFlameSound)
            {
                playingFlameSound = false;
                if (sounds.guns.isPlaying)
                {
                    sounds.guns.Stop();
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Serializable so each gun's settings can be edited in the Unity inspector inside the guns
    /// array.
    /// </summary>
    [System.Serializable]
    public class Gun
    {
        public string name;
        public int gunSprite;
        /// <summary>
        /// Seconds between shots, since OnFireGun adds it to Time.time.
        /// </summary>
        public float rateOfFirePerSec;

        public BulletType bulletType;
        /// <summary>
        /// Passed to every pool bullet getter; it defaults to 15.
        /// </summary>
        public float bulletSpeed = 15;
        public ShotType shotType;

        public AudioClip[] gunSounds;

        //Physical effect
        public float gunRecoil;
        public float controlDisableTimer;

        public enum BulletType
        {
            Basic,
            Sniper,
            Rocket,
            Guass,
            Bounce
        }

        /// <summary>
        /// Picks the muzzle array FireGun uses; Flamethrower bypasses FireGun and goes to DoFlame.
        /// </summary>
        public enum ShotType
        {
            Single,
            Three,
            Five,
            Seven,
            WideFour,
            WideEight,
            Alternating,
            Flamethrower
        }
    }
}
