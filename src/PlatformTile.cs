/*
 * A destructible grid tile. Awake loads shared resources and builds a FlameDamage with its own
 * flame particles so the tile can burn. Start runs a coroutine that waits until hitPoints reach
 * zero or below, then spawns debris, hides and disables the tile, drops any attached falling
 * object, removes the tile from the Map and can leave a solid tile in its place. The four
 * neighbour slots form a 4-bit index that picks the tile's sprite, and editor gizmos colour-code
 * each tile's role.
 */
using System.Collections;
using System.Text;
using UnityEngine;

public class PlatformTile : MonoBehaviour
{
	private GameObject debrisParticles;
	private Material spriteNormal;
	private Material spriteWhite;

	public int x;
	public int y;
	public int autoTileID;
	/// <summary>
	/// Indexed by Sides cast to int. Slot 0 becomes the most significant bit of autoTileID.
	/// </summary>
	public PlatformTile[] neighbours = new PlatformTile[4];
	public int hitPoints = 5;
	public bool isPlayerSpawnPoint;
	public bool isFlagSpawnPoint;
	public bool isTeamTile;
	public bool isNoSpawnTile;
	public int teamNumber;
	public Sprite[] autoTileSprites;
	public bool placeSolidTileOnDestruct;
	/// <summary>
	/// Public, but Awake overwrites it with the loaded prefab.
	/// </summary>
	public GameObject solidTile;

	private SpriteRenderer spriteRenderer;
	private BoxCollider2D boxCollider;

	private FlameDamage flame;
	private IEnumerator hitSprite;

	private void Awake()
	{
		this.spriteRenderer = base.GetComponent<SpriteRenderer>();
		this.boxCollider = base.GetComponent<BoxCollider2D>();
		this.debrisParticles = (Resources.Load("Prefabs/DirtExplosion") as GameObject);
		this.spriteNormal = (Resources.Load("Prefabs/Sprite_Normal") as Material);
		this.spriteWhite = (Resources.Load("Prefabs/Sprite_White") as Material);
		this.solidTile = (Resources.Load("Prefabs/solidTile") as GameObject);
		// Set up in Awake so flames is assigned before FlameDamage's Start calls flames.Stop().
		base.gameObject.AddComponent<FlameDamage>();
		this.flame = base.GetComponent<FlameDamage>();
		this.flame.damageThreshold = 4;
		GameObject flameParticles = Object.Instantiate<GameObject>(Resources.Load("Prefabs/FlameParticles") as GameObject, base.transform.position, Quaternion.identity);
		flameParticles.transform.parent = base.transform;
		this.flame.flames = flameParticles.GetComponent<ParticleSystem>();
		// Burning then takes the object branch, which calls TakeDamage(10) when this object is
		// tagged Platform.
		this.flame.isObject = true;
	}

	private void Start()
	{
		base.StartCoroutine(this.CheckForDamage());
		if (this.isPlayerSpawnPoint)
		{
			this.placeSolidTileOnDestruct = true;
		}
	}

	/// <summary>
	/// Not clamped. Values below zero still end the damage coroutine, which only checks hitPoints
	/// &gt; 0.
	/// </summary>
	public void TakeDamage(int hits)
	{
		this.hitPoints -= hits;
	}

	public void AddNeighbour(Sides side, PlatformTile tile)
	{
		this.neighbours[(int)side] = tile;
		this.CalculateAutoTileID();
	}

	public void RemoveNeighbour(Sides side)
	{
		this.neighbours[(int)side] = null;
		this.CalculateAutoTileID();
	}

	public void SetSprite()
	{
		// With four neighbour slots the id runs from 0 to 15, so autoTileSprites needs 16 entries.
		this.spriteRenderer.sprite = this.autoTileSprites[this.autoTileID];
	}

	private IEnumerator CheckForDamage()
	{
		// Polls once per frame until the tile runs out of hit points.
		while (this.hitPoints > 0)
		{
			yield return null;
		}
		// Debris is removed after 10 s.
		GameObject debris = UnityEngine.Object.Instantiate<GameObject>(this.debrisParticles, transform.position, Quaternion.identity);
		UnityEngine.Object.Destroy(debris, 10f);
		this.spriteRenderer.sprite = null;
		this.boxCollider.enabled = false;
		if (base.transform.childCount > 0)
		{
			SpriteRenderer[] componentsInChildren = base.GetComponentsInChildren<SpriteRenderer>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				componentsInChildren[i].enabled = false;
			}
			if (base.GetComponentInChildren<SpawnRandomFallingObject>())
			{
				base.GetComponentInChildren<SpawnRandomFallingObject>().DropObject();
			}
		}
		Object.FindObjectOfType<Map>().RemoveTileFromMap(gameObject.GetComponent<PlatformTile>());
		if (this.placeSolidTileOnDestruct)
		{
			Instantiate<GameObject>(this.solidTile, transform.position, Quaternion.identity);
		}
	}

	private IEnumerator FlashWhite()
	{
		// Swaps to the white material for 0.05 s, then restores the normal one.
		this.spriteRenderer.material = this.spriteWhite;
		yield return new WaitForSeconds(0.05f);
		this.spriteRenderer.material = this.spriteNormal;
		yield break;
	}

	private void CalculateAutoTileID()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Builds a binary string in slot order, with 1 for a present neighbour. Example:
		// neighbours in slots 0 and 2 give "1010", which is 10.
		foreach (PlatformTile platformTile in this.neighbours)
		{
			stringBuilder.Append((platformTile == null) ? "0" : "1");
		}
		this.autoTileID = System.Convert.ToInt32(stringBuilder.ToString(), 2);
	}

	private void OnDrawGizmos()
	{
		// Red marks a solid replacement and blue marks none. Green marks a spawn point, black a
		// no-spawn tile and cyan a flag spawn, with later cubes drawn over earlier ones.
		if (this.placeSolidTileOnDestruct && !this.isPlayerSpawnPoint)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawCube(base.transform.position, Vector3.one);
		}
		else if (!this.placeSolidTileOnDestruct && !this.isPlayerSpawnPoint)
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawCube(base.transform.position, Vector3.one);
		}
		if (this.isPlayerSpawnPoint)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawCube(base.transform.position, Vector3.one);
		}
		if (this.isNoSpawnTile)
		{
			Gizmos.color = Color.black;
			Gizmos.DrawCube(base.transform.position, Vector3.one);
		}
		if (this.isFlagSpawnPoint)
		{
			Gizmos.color = Color.cyan;
			Gizmos.DrawCube(base.transform.position, Vector3.one);
		}
	}
}
