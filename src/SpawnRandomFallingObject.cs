using UnityEngine;

public class SpawnRandomFallingObject : MonoBehaviour {

	[Range(0,100)]
	public int spawnChance = 50;
	public GameObject fallingObject;
	GameObject spawnedObject;

	void Start ()
	{
		// Random.Range with ints excludes 100, so chance is 0..99 and "<" gives spawnChance
		// percent; 100 always spawns and 0 never does.
		int chance = Random.Range(0, 100);

		if(chance < spawnChance)
		{
			spawnedObject = Instantiate(fallingObject, transform.position, Quaternion.identity);
		}
	}

	public void DropObject ()
	{
		// Nothing was spawned when the roll failed, or the object has since been destroyed; either
		// way there is nothing to drop.
		if(spawnedObject != null)
		{
			spawnedObject.GetComponent<FallingObject>().TriggerFall();
		}
	}
}
