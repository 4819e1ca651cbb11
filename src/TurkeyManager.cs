/*
 * Spawns birds at random points inside configured spawn rectangles and moves them each frame. A
 * flying bird heads for its target and gets a fresh random point inside the play area whenever it
 * arrives, a dead bird sinks straight down, and a bird in the Hit state is held still. The
 * birdsInPlay list is shared: SpawnBird adds to it, Turkey removes itself on destroy, and the game
 * manager ends a round once it is empty. Gizmos outline the play area in red and the spawn areas
 * in green.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TurkeyManager : MonoBehaviour
{
	[Header("Spawn Area Setup")]
	public TurkeyManager.SpawnArea[] spawnAreas;

	[Header("Play Area Setup")]
	public Vector3 levelTop;

	public Vector3 levelBottom;

	public Vector3 levelLeft;

	public Vector3 levelRight;

	[Header("Turkey Setup")]
	public GameObject[] birdToSpawn;

	[Header("Runtime")]
	public List<GameObject> birdsInPlay;

	public float currentSpeed = 5f;

	public float multiplierPerRound = 10f;

	private void Start()
	{
		// Start replaces whatever list was serialized with an empty one.
		this.birdsInPlay = new List<GameObject>();
	}

	private void Update()
	{
		if (this.birdsInPlay.Count > 0)
		{
			for (int i = 0; i < this.birdsInPlay.Count; i++)
			{
				// Entries for destroyed objects compare equal to null and are skipped.
				if (this.birdsInPlay[i] != null)
				{
					if (this.birdsInPlay[i].GetComponent<Turkey>().currentState == Turkey.State.Flying)
					{
						this.birdsInPlay[i].transform.position = Vector3.MoveTowards(this.birdsInPlay[i].transform.position, this.birdsInPlay[i].GetComponent<Turkey>().target, this.birdsInPlay[i].GetComponent<Turkey>().moveSpeed * Time.deltaTime);
						// MoveTowards lands exactly on the target once it is within one step, so
						// this equality is reached on arrival.
						if (this.birdsInPlay[i].transform.position == this.birdsInPlay[i].GetComponent<Turkey>().target)
						{
							this.birdsInPlay[i].GetComponent<Turkey>().target = this.GetMovementPoint();
						}
					}
					else if (this.birdsInPlay[i].GetComponent<Turkey>().currentState != Turkey.State.Hit)
					{
						if (this.birdsInPlay[i].GetComponent<Turkey>().currentState == Turkey.State.Dead)
						{
							// The goal is always one unit below, so a dead bird falls at moveSpeed
							// units per second, capped at one unit per frame.
							this.birdsInPlay[i].transform.position = Vector3.MoveTowards(this.birdsInPlay[i].transform.position, new Vector3(this.birdsInPlay[i].transform.position.x, this.birdsInPlay[i].transform.position.y - 1f, this.birdsInPlay[i].transform.position.z), this.birdsInPlay[i].GetComponent<Turkey>().moveSpeed * Time.deltaTime);
						}
					}
				}
			}
		}
	}

	private Vector3 GetMovementPoint()
	{
		// The two-argument constructor sets z to zero; only the x of levelLeft and levelRight and
		// the y of levelTop and levelBottom matter.
		return new Vector3(UnityEngine.Random.Range(this.levelLeft.x, this.levelRight.x), UnityEngine.Random.Range(this.levelTop.y, this.levelBottom.y));
	}

	private Vector3 GetSpawnPoint()
	{
		// Each area is equally likely regardless of its size.
		int areaIndex = UnityEngine.Random.Range(0, this.spawnAreas.Length);
		return new Vector3(UnityEngine.Random.Range(this.spawnAreas[areaIndex].spawnLeft.x, this.spawnAreas[areaIndex].spawnRight.x), UnityEngine.Random.Range(this.spawnAreas[areaIndex].spawnTop.y, this.spawnAreas[areaIndex].spawnBottom.y));
	}

	public void SpawnBird(int numberToSpawn)
	{
		// Speed grows by multiplierPerRound percent per call before spawning: with the defaults, 5
		// becomes 5.5 and then 6.05.
		this.currentSpeed += this.currentSpeed / 100f * this.multiplierPerRound;
		for (int i = 0; i < numberToSpawn; i++)
		{
			// Each bird picks a random prefab from birdToSpawn.
			GameObject bird = UnityEngine.Object.Instantiate<GameObject>(this.birdToSpawn[UnityEngine.Random.Range(0, this.birdToSpawn.Length)], this.GetSpawnPoint(), Quaternion.identity);
			bird.GetComponent<Turkey>().target = this.GetMovementPoint();
			bird.GetComponent<Turkey>().moveSpeed = this.currentSpeed;
			this.birdsInPlay.Add(bird);
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawLine(new Vector3(this.levelLeft.x, this.levelTop.y), new Vector3(this.levelRight.x, this.levelTop.y));
		Gizmos.DrawLine(new Vector3(this.levelLeft.x, this.levelBottom.y), new Vector3(this.levelRight.x, this.levelBottom.y));
		Gizmos.DrawLine(new Vector3(this.levelLeft.x, this.levelBottom.y), new Vector3(this.levelLeft.x, this.levelTop.y));
		Gizmos.DrawLine(new Vector3(this.levelRight.x, this.levelBottom.y), new Vector3(this.levelRight.x, this.levelTop.y));
		Gizmos.color = Color.green;
		if (this.spawnAreas.Length > 0)
		{
			for (int i = 0; i < this.spawnAreas.Length; i++)
			{
				Gizmos.DrawLine(new Vector3(this.spawnAreas[i].spawnLeft.x, this.spawnAreas[i].spawnTop.y), new Vector3(this.spawnAreas[i].spawnRight.x, this.spawnAreas[i].spawnTop.y));
				Gizmos.DrawLine(new Vector3(this.spawnAreas[i].spawnLeft.x, this.spawnAreas[i].spawnBottom.y), new Vector3(this.spawnAreas[i].spawnRight.x, this.spawnAreas[i].spawnBottom.y));
				Gizmos.DrawLine(new Vector3(this.spawnAreas[i].spawnLeft.x, this.spawnAreas[i].spawnBottom.y), new Vector3(this.spawnAreas[i].spawnLeft.x, this.spawnAreas[i].spawnTop.y));
				Gizmos.DrawLine(new Vector3(this.spawnAreas[i].spawnRight.x, this.spawnAreas[i].spawnBottom.y), new Vector3(this.spawnAreas[i].spawnRight.x, this.spawnAreas[i].spawnTop.y));
			}
		}
	}

	[Serializable]
	public class SpawnArea
	{
		public Vector3 spawnTop;

		public Vector3 spawnBottom;

		public Vector3 spawnLeft;

		public Vector3 spawnRight;
	}
}
