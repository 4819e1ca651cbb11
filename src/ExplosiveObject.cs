/*
 * Makes a physics object blow up once when Explode is called, with no fuse or beeps. The blast
 * plays a pooled explosion, smoke, a camera shake and a rumble, then damages, chains and pushes
 * everything within a radius of 3 before the object destroys itself. Separately, Update records
 * each frame's vertical movement so that a collision can decide whether to kill a player.
 */
using System;
using UnityEngine;

// Explosive Object
// Used for platform explosives and barrels
public class ExplosiveObject : MonoBehaviour
{
    private PoolManager pool; // Pool manager for spawning child objects
    private bool triggered = false; // Have we exploded
    public GameObject explosionSmoke;
    private Rigidbody2D rb;
    /// <summary>
    /// prevPos starts at the origin, so the first frame's yDistance equals the object's starting
    /// height.
    /// </summary>
    private Vector3 prevPos;
    private StatsManager statsManager;
    private float yDistance;
    private float explosionRange = 3f;
    private float explosionForce = 50f;

    private void Start()
    {
        statsManager = FindObjectOfType<StatsManager>();
        rb = GetComponent<Rigidbody2D>();
        pool = FindObjectOfType<PoolManager>();
    }

    private void Update()
    {
        // A negative yDistance means the object moved down since the previous frame; for example,
        // going from y 4.0 to 3.8 gives -0.2.
        yDistance = transform.position.y - prevPos.y;
        prevPos = transform.position;
    }
  
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag == "Player")
        {
            // A player dies only when the body's current vertical velocity exceeds 1 while its
            // last recorded frame moved it down; other contacts with a player do nothing.
            if (rb.velocity.y > 1 && yDistance < 0)
            {
                collision.gameObject.GetComponent<Player>().Die(false);
            }
        }
    }

    public void Explode()
    {
        if (!triggered)
        {
            // This is set before the cast so that a chained blast reaching back here returns
            // without a second explosion.
            triggered = true;
            // Simulate an explosion, by spawning an animation item, which acts like an explosion.
            GameObject explosion = pool.GetSmallExplosion();
            explosion.transform.position = transform.position;
            explosion.GetComponent<StaticAnimation>().DoAnimation();
            explosion.GetComponent<PlaySound>().PlaySoundEffect();
            Camera.main.GetComponent<CameraZoomFollow>().Shake(3f, .5f, 12, false);
            PlayerInput[] players = FindObjectsOfType<PlayerInput>();
            GameObject smokeEffect = Instantiate(explosionSmoke, transform.position, Quaternion.identity);
            Destroy(smokeEffect, 10f);

            for (int i = 0; i < players.Length; i++)
            {
                players[i].VibrateController(.5f, 1f, 1f);
            }
            // Calculate with a circle cast, what things will be within the range of the explosion.
            // So we can then apply damage and force to it.

            RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, explosionRange, Vector2.right, 0f);
            // With zero cast distance, every collider overlapping the circle of radius 3 is
            // returned.
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.tag == "Platform")
                {
                    hits[i].collider.gameObject.GetComponent<PlatformTile>().TakeDamage(10);
                }

                if (hits[i].collider.tag == "Player")
                {
                    statsManager.TrackStat(hits[i].collider.gameObject.GetComponent<Player>().playerNumber, StatsManager.StatType.ExplosiveDeath);
                    hits[i].collider.gameObject.GetComponent<Player>().Die(false);
                }

                if (hits[i].collider.tag == "Crate")
                {
                    hits[i].collider.gameObject.GetComponent<Crate>().TakeDamage(10);
                }

                if (hits[i].collider.tag == "Explosive")
                {
                    // Explosives hit here start their beep countdown rather than detonating at
                    // once.
                    hits[i].collider.gameObject.GetComponent<Explosive>().Explode();
                }

                if (hits[i].collider.tag == "ExplosiveObject")
                {
                    hits[i].collider.gameObject.GetComponent<ExplosiveObject>().Explode();
                }

                if (hits[i].collider.tag == "CrumblingBlock")
                {
                    hits[i].collider.gameObject.GetComponent<CrumblingBlock>().ImmediateDestroy();
                }

                if (hits[i].collider.gameObject.GetComponent<Rigidbody2D>())
                {
                    Vector3 dir = hits[i].collider.transform.position - transform.position;
                    // The impulse is 50 along the normalized direction, so its strength does not
                    // fall off with distance.
                    hits[i].collider.gameObject.GetComponent<Rigidbody2D>().AddForce(dir.normalized * explosionForce, ForceMode2D.Impulse);
                }
            }

            // The object is destroyed right after the loop, in the same call as the blast.
            Destroy(this.gameObject);
        }
    }
}
