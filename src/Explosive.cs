/*
 * Drives a thrown explosive from fuse to blast. A fuse timer in Update, a trigger overlap or
 * another blast calls Explode, which runs DoExplode's five faster beeps and then
 * DoImmediateExplode. A contact collision with explodesOnContact skips the beeps. The shared
 * triggered flag lets only the first call start the beeps. DoImmediateExplode spawns cluster
 * children and effects by grenade type, then damages, chains and pushes everything within
 * explosionRange before destroying the object or its parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Explosive
// Used for grenades and other thrown explosives
public class Explosive : MonoBehaviour
{
    public GrenadeController.GrenadeType type; // Which kind of grenade this is
    private PoolManager pool; // Pool manager for spawning child objects
    private SpriteRenderer spriteRenderer;
    public Sprite[] sprites;
    private AudioSource aSource;
    public bool randomTimer;
    public bool hasTimer;
    public bool explodesOnContact;
    public int numberOfClusters;
    public GameObject clusterItems;
    public AudioClip alertBeep;
    private bool triggered = false; // Have we exploded
    public GameObject explosionSmoke;
    public GameObject smokeGrenadeSmoke;
    public GameObject flashBangFlash;
    private StatsManager statsManager;
    public bool hasParentObject;
    public bool doesNoDamage;
    /// <summary>
    /// fps holds the delay in seconds between sprite frames, not a rate: 0.15 gives about 6.7
    /// frames a second.
    /// </summary>
    private float fps = .15f;
    /// <summary>
    /// Fuse length in seconds, counted down in Update only when hasTimer is set; Start overwrites
    /// it when randomTimer is set.
    /// </summary>
    public float timer = 3f;
    public float explosionRange = 2f;
    public float explosionForce = 50f;

    private void Awake()
    {
        statsManager = FindObjectOfType<StatsManager>();
        aSource = GetComponent<AudioSource>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        pool = FindObjectOfType<PoolManager>();
    }

    private void Start()
    {
        StartCoroutine(AnimateSprites());
        if (randomTimer)
        {
            // The integer overload of Random.Range excludes its maximum, so the fuse becomes 2 or
            // 3 seconds, never a fraction.
            timer = UnityEngine.Random.Range(2, 4);
        }
    }

    private void Update()
    {
        if (hasTimer)
        {
            timer -= Time.deltaTime;
            // Once below zero this calls Explode every frame until the object is destroyed, and
            // the triggered flag makes all but the first call do nothing. The total time from
            // throw is the fuse plus the 1.5 s of beeps.
            if (timer < 0f)
            {
                Explode();
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (explodesOnContact)
        {
            // Only these tags detonate on contact, and they do it at once, without the beep
            // sequence.
            if (collision.transform.tag == "Player" || collision.transform.tag == "Platform" || collision.transform.tag == "Object" || collision.transform.tag == "Crate" || collision.transform.tag == "Explosive")
            {
                DoImmediateExplode();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Unlike a contact collision, a trigger overlap starts the beep countdown, and a touching
        // player gets a full-strength rumble.
        if (col.tag == "Player" || col.tag == "Explosive" || col.tag == "Crate")
        {
            if (col.tag == "Player")
            {
                col.gameObject.GetComponent<PlayerInput>().VibrateController(1f, 1f, 1f);
            }
            Explode();
        }
    }

    IEnumerator AnimateSprites()
    {
        while (true)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                spriteRenderer.sprite = sprites[i];
                yield return new WaitForSeconds(fps);
            }
            // Yielding after each cycle keeps an empty sprites array from looping forever within
            // one frame.
            yield return null;
        }
    }

    // Start the countdown beeps, then explode
    public void Explode()
    {
        // DoExplode sets triggered on its first line, and StartCoroutine runs that line at once,
        // so a second call in the same frame already sees it.
        if (!triggered)
        {
            StartCoroutine(DoExplode());
        }
    }

    public void DoImmediateExplode()
    {
        // Setting triggered first means a later Explode on this object starts nothing, including
        // one from this blast's own circle cast if its collider is tagged Explosive.
        // StopAllCoroutines ends the sprite animation and any running beep sequence.
        triggered = true;
        StopAllCoroutines();

        // Cluster grenades throw out their child explosives
        if (type == GrenadeController.GrenadeType.Cluster || type == GrenadeController.GrenadeType.SuperCluster)
        {
            for (int i = 0; i < numberOfClusters; i++)
            {
                GameObject cluster = Instantiate(clusterItems, transform.position, Quaternion.identity);
                // With integer Random.Range the upward force is 250 to 499, the sideways force
                // -150 to 149 and the torque -20 to 19, so clusters scatter upward and to either
                // side.
                cluster.GetComponent<Rigidbody2D>().AddForce(Vector2.up * UnityEngine.Random.Range(250, 500));
                cluster.GetComponent<Rigidbody2D>().AddForce(Vector2.right * UnityEngine.Random.Range(-150, 150));
                cluster.GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(-20, 20));
            }
        }

        // The blast visual is taken from the pool, then positioned and played rather than
        // instantiated.
        GameObject explosion = pool.GetSmallExplosion();
        explosion.transform.position = transform.position;
        explosion.GetComponent<StaticAnimation>().DoAnimation();
        explosion.GetComponent<PlaySound>().PlaySoundEffect();

        if (type == GrenadeController.GrenadeType.Flashbang)
        {
            // Both calls shake with the same values; only the final flag differs for flashbangs.
            Camera.main.GetComponent<CameraZoomFollow>().Shake(3f, .5f, 12f, true);
        }
        else
        {
            Camera.main.GetComponent<CameraZoomFollow>().Shake(3f, .5f, 12f, false);
        }

        PlayerInput[] players = FindObjectsOfType<PlayerInput>();

        // Smoke grenades get only their smoke cloud, flashbangs get ordinary smoke plus a flash
        // removed after 1 s, and every other type gets ordinary smoke. Each smoke effect is
        // destroyed after 10 s.
        if (type != GrenadeController.GrenadeType.Smoke && type != GrenadeController.GrenadeType.Flashbang)
        {
            GameObject smokeEffect = Instantiate(explosionSmoke, transform.position, Quaternion.identity);
            Destroy(smokeEffect, 10f);
        }

        if (type == GrenadeController.GrenadeType.Smoke)
        {
            GameObject smokeCloud = Instantiate(smokeGrenadeSmoke, transform.position, Quaternion.identity);
            Destroy(smokeCloud, 10f);
        }

        if (type == GrenadeController.GrenadeType.Flashbang)
        {
            GameObject smokeEffect = Instantiate(explosionSmoke, transform.position, Quaternion.identity);
            GameObject flash = Instantiate(flashBangFlash, transform.position, Quaternion.identity);
            Destroy(flash, 1f);
            Destroy(smokeEffect, 10f);
        }

        // Every player rumbles at half strength, however far from the blast.
        for (int i = 0; i < players.Length; i++)
        {
            players[i].VibrateController(.5f, 1f, 1f);
        }

        // Find everything within range of the explosion, then apply damage and force to it
        if (!doesNoDamage)
        {
            // A cast distance of zero makes CircleCastAll act as a circle overlap of radius
            // explosionRange around the blast point.
            RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, explosionRange, Vector2.right, 0f);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.tag == "Platform")
                {
                    hits[i].collider.gameObject.GetComponent<PlatformTile>().TakeDamage(10);
                }

                if (hits[i].collider.tag == "Player")
                {
                    // The stat is recorded against the player who was hit, before Die is called.
                    statsManager.TrackStat(hits[i].collider.gameObject.GetComponent<Player>().playerNumber, StatsManager.StatType.ExplosiveDeath);
                    hits[i].collider.gameObject.GetComponent<Player>().Die(false);
                }

                if (hits[i].collider.tag == "Crate")
                {
                    hits[i].collider.gameObject.GetComponent<Crate>().TakeDamage(10);
                }

                if (hits[i].collider.tag == "Explosive")
                {
                    // A hit Explosive starts its own beep countdown, so chains through grenades
                    // spread with a delay, while an ExplosiveObject detonates at once.
                    hits[i].collider.gameObject.GetComponent<Explosive>().Explode();
                }

                if (hits[i].collider.tag == "ExplosiveObject")
                {
                    hits[i].collider.gameObject.GetComponent<ExplosiveObject>().Explode();
                }

                if (hits[i].collider.tag == "Target")
                {
                    hits[i].collider.gameObject.GetComponent<TutorialTarget>().BreakTarget();
                }

                if (hits[i].collider.tag == "CrumblingBlock")
                {
                    hits[i].collider.gameObject.GetComponent<CrumblingBlock>().ImmediateDestroy();
                }

                // The push applies to any body in range, including ones that just took damage
                // above.
                if (hits[i].collider.gameObject.GetComponent<Rigidbody2D>())
                {
                    // The direction points from the blast toward the body, so bodies are blown
                    // away. With a force of 50 the impulse is 50 whatever the distance.
                    Vector3 dir = hits[i].collider.transform.position - transform.position;
                    // If a body sits exactly on the blast point, dir is zero and normalized
                    // returns a zero vector, so no push is applied.
                    hits[i].collider.gameObject.GetComponent<Rigidbody2D>().AddForce(dir.normalized * explosionForce, ForceMode2D.Impulse);
                }
            }
        }

        if (hasParentObject)
        {
            // Destroying the parent also destroys this object as its child.
            Destroy(transform.parent.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    // Beep faster and faster before exploding
    public IEnumerator DoExplode()
    {
        // Setting triggered before the first yield blocks repeat calls to Explode during the
        // beeps.
        triggered = true;
        aSource.PlayOneShot(alertBeep);
        yield return new WaitForSeconds(.5f);
        aSource.PlayOneShot(alertBeep);
        yield return new WaitForSeconds(.4f);
        aSource.PlayOneShot(alertBeep);
        yield return new WaitForSeconds(.3f);
        aSource.PlayOneShot(alertBeep);
        yield return new WaitForSeconds(.2f);
        aSource.PlayOneShot(alertBeep);
        // Intervals of 0.5, 0.4, 0.3, 0.2 and 0.1 s make 1.5 s from the first beep to detonation.
        yield return new WaitForSeconds(.1f);
        DoImmediateExplode();
    }
}
