/*
 * Trigger volume: any collider tagged Player that enters is killed with Die(true) and counted as a
 * WaterDeath stat, and any collider tagged flag is respawned.
 */
using UnityEngine;

public class KillPlayerZone : MonoBehaviour
{
    StatsManager statsManager;
    // Start is called before the first frame update
    void Start()
    {
        statsManager = FindObjectOfType<StatsManager>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
            {
            collision.GetComponent<Player>().Die(true);
            statsManager.TrackStat(collision.gameObject.GetComponent<Player>().playerNumber, StatsManager.StatType.WaterDeath);
        }

        if (collision.tag == "flag")
            {
            collision.GetComponent<Flag>().Respawn();
        }
    }
}
