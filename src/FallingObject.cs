using System;
using UnityEngine;

// Falling object.
// This object is kinematic until triggered, then becomes a normal object.
// Falling objects do death damage. But else they smash when colliding with any object other than a player
public class FallingObject : MonoBehaviour
{
    private Rigidbody2D rb;
    public GameObject breakParticle;
    private StatsManager statsManager;

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        statsManager = FindObjectOfType<StatsManager>();
        // Stays in place until TriggerFall makes it dynamic.
        rb.isKinematic = true;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag == "Player")
        {
            // Kills only when moving upward faster than 0.1, such as just after the launch from
            // TriggerFall. The kill counts as an environment kill in save data.
            if (rb.velocity.y > .1f)
            {
                statsManager.saveData.numberOfEnvironmentKills++;
                collision.gameObject.GetComponent<Player>().Die(false);
            }
        }

        // Any contact with something other than a player breaks the object, and a collision with a
        // player never does.
        if(collision.transform.tag != "Player")
        {
            Smash();
        }
    }

    public void TriggerFall()
    {
        rb.isKinematic = false;
        // A small upward pop with a random sideways impulse from -3 to 2 and a random torque from
        // -7 to 6, all from the integer Random.Range.
        rb.AddForce(Vector2.up * 3, ForceMode2D.Impulse);
        rb.AddForce(Vector2.right * UnityEngine.Random.Range(-3, 3), ForceMode2D.Impulse);
        rb.AddTorque(UnityEngine.Random.Range(-7, 7));
    }

    private void Smash()
    {
        Instantiate(breakParticle, transform.position, Quaternion.identity);
        Destroy(this.gameObject);
    }
}
