/*
 * Kills a player entering the trigger through Die(false) and swaps in the bloodied sprite.
 */
using UnityEngine;

public class Spikes : MonoBehaviour
{
	public Sprite spikeBlood;

	void OnTriggerEnter2D (Collider2D collision)
	{
		if(collision.gameObject.tag == "Player")
		{
			collision.gameObject.GetComponent<Player>().Die(false);
			GetComponent<SpriteRenderer>().sprite = spikeBlood;
		}
	}
}
