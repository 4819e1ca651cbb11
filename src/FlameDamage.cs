/*
 * Tracks burning for either a player or a destructible object, switched by isObject. Each TakeHit
 * counts one hit, and once the count exceeds damageThreshold SetOnFire starts the flames and the
 * timer. After 3 s, Update applies a tag-specific outcome to objects, or kills a living player and
 * records a FireDeath stat. A burning body also ignites any player entering its trigger.
 */
using UnityEngine;

public class FlameDamage : MonoBehaviour
{
	public bool onFire;
	public float fireTimer;
	public int numberOfCollisions;
	public ParticleSystem flames;
	public bool isObject;
	/// <summary>
	/// The count must exceed this, so with 4 the fifth hit ignites.
	/// </summary>
	public int damageThreshold = 4;

	private Player player;
	private StatsManager statsManager;

	private void Start()
	{
		statsManager = FindObjectOfType<StatsManager>();
		flames.Stop();
		if (!isObject)
		{
			player = base.GetComponent<Player>();
		}
	}

	private void Update()
	{
		if (onFire)
		{
			if (isObject)
			{
				// onFire is not cleared in this branch, so after 3 s the tagged action repeats on
				// every frame until Reset.
				if (Time.time >= fireTimer + 3f)
				{
					flames.Stop();
					if (base.transform.tag == "Crate")
					{
						base.GetComponent<Crate>().hitPoints = -1;
					}
					if (base.transform.tag == "Explosive")
					{
						base.GetComponent<Explosive>().Explode();
					}
					if (base.transform.tag == "ExplosiveObject")
					{
						base.GetComponent<ExplosiveObject>().Explode();
					}
					if (base.transform.tag == "Platform")
					{
						base.GetComponent<PlatformTile>().TakeDamage(10);
					}
				}
			}
			else if (!player.isDead && Time.time >= fireTimer + 3f)
			{
				flames.Stop();
				if (base.transform.tag == "Player")
				{
					statsManager.TrackStat(player.playerNumber, StatsManager.StatType.FireDeath);
					player.Die(false);
				}
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		// Spreads fire only to colliders tagged Player, which must carry their own FlameDamage.
		if (collision.tag == "Player" && onFire)
		{
			collision.gameObject.GetComponent<FlameDamage>().SetOnFire();
		}
	}

	public void TakeHit()
	{
		numberOfCollisions++;
		if (numberOfCollisions > damageThreshold && !onFire)
		{
			SetOnFire();
		}
	}

	public void SetOnFire()
	{
		// Guarded so repeated ignition does not restart the 3 s timer.
		if (!onFire)
		{
			onFire = true;
			flames.Play();
			fireTimer = Time.time;
		}
	}

	public void Reset()
	{
		numberOfCollisions = 0;
		onFire = false;
		flames.Stop();
	}
}
