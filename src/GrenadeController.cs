/*
 * Throws the grenade prefab chosen by type from throwPoint with the arm's rotation. It pushes the
 * grenade along its own local right by power, adds random spin and records the throw in
 * StatsManager. Ammo is refilled to 3 every frame in grenades-only mode or with infiniteAmmo. The
 * last thrown grenade is kept so DetonateGrenade can set it off.
 */
using System;
using UnityEngine;

public class GrenadeController : MonoBehaviour
{
	public Transform ArmRotationPoint;
	public Transform throwPoint;
	public GameObject normalGrenade;
	public GameObject superGrenade;
	public GameObject clusterGrenade;
	public GameObject superClusterGrenade;
	public GameObject smokeGrenade;
	public GameObject flashBang;
	public int currentAmmo;
	public GrenadeController.GrenadeType type;
	/// <summary>
	/// Each throw overwrites this, so only the most recent grenade can be detonated.
	/// </summary>
	public GameObject thrownGrenade;
	public bool infiniteAmmo;

	private PersistentGameManager gameManager;
	private StatsManager statsManager;
	private Player player;

	private void Start()
	{
		gameManager = FindObjectOfType<PersistentGameManager>();
		statsManager = FindObjectOfType<StatsManager>();
		player = base.GetComponent<Player>();
	}

	private void Update()
	{
		// Refilled every frame, so in these modes the decrement in ThrowGrenade never takes effect
		// for longer than one frame.
		if (gameManager.weaponsAllowed == PersistentGameManager.WeaponsAllowed.GrenadesOnly || infiniteAmmo)
		{
			currentAmmo = 3;
		}
	}

	public void ThrowGrenade(int power)
	{
		// The global throw counter and ammo change before the switch, whatever the type.
		statsManager.saveData.numberOfGrenadesThrown++;
		currentAmmo--;
		switch (type)
		{
		case GrenadeController.GrenadeType.Normal:
		{
			thrownGrenade = Instantiate<GameObject>(normalGrenade, throwPoint.position, ArmRotationPoint.rotation);
			statsManager.TrackStat(player.playerNumber, StatsManager.StatType.Grenade);
			break;
		}
		case GrenadeController.GrenadeType.Cluster:
		{
			thrownGrenade = Instantiate<GameObject>(clusterGrenade, throwPoint.position, ArmRotationPoint.rotation);
			statsManager.TrackStat(player.playerNumber, StatsManager.StatType.Grenade);
			break;
		}
		case GrenadeController.GrenadeType.SuperGrenade:
		{
			thrownGrenade = Instantiate<GameObject>(superGrenade, throwPoint.position, ArmRotationPoint.rotation);
			statsManager.TrackStat(player.playerNumber, StatsManager.StatType.Grenade);
			break;
		}
		case GrenadeController.GrenadeType.SuperCluster:
		{
			thrownGrenade = Instantiate<GameObject>(superClusterGrenade, throwPoint.position, ArmRotationPoint.rotation);
			statsManager.TrackStat(player.playerNumber, StatsManager.StatType.Grenade);
			break;
		}
		case GrenadeController.GrenadeType.Smoke:
		{
			thrownGrenade = Instantiate<GameObject>(smokeGrenade, throwPoint.position, ArmRotationPoint.rotation);
			statsManager.TrackStat(player.playerNumber, StatsManager.StatType.Smoke);
			break;
		}
		case GrenadeController.GrenadeType.Flashbang:
		{
			thrownGrenade = Instantiate<GameObject>(flashBang, throwPoint.position, ArmRotationPoint.rotation);
			statsManager.TrackStat(player.playerNumber, StatsManager.StatType.Flash);
			break;
		}
		}
		// A relative force acts along the grenade's local x, which comes from the arm rotation.
		// power sets its size.
		thrownGrenade.GetComponent<Rigidbody2D>().AddRelativeForce(Vector2.right * power);
		// The integer overload of Random.Range excludes the upper bound, so torque is a whole
		// number from -10 to 9.
		thrownGrenade.GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(-10, 10));
	}

	public void DetonateGrenade()
	{
		// Requires an Explosive component on the last thrown grenade.
		thrownGrenade.GetComponent<Explosive>().DoImmediateExplode();
	}

	public enum GrenadeType
	{
		Normal,
		Cluster,
		SuperGrenade,
		SuperCluster,
		Smoke,
		Flashbang
	}
}
