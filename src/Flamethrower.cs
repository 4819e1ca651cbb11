/*
 * Each particle collision counts as one hit on any object with FlameDamage.
 */
using UnityEngine;

public class Flamethrower : MonoBehaviour
{
	private void OnParticleCollision(GameObject other)
	{
		if (other.GetComponent<FlameDamage>())
		{
			other.GetComponent<FlameDamage>().TakeHit();
		}
	}
}
