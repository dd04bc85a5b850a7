/*
 * A serializable spawn group that picks random spawn points and instantiates powerups there,
 * setting each one's lifetime, fall speed and owning generator; groups sort by difficulty.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PUSpawnpoints : System.IComparable<PUSpawnpoints>
{
	public int difficulty;

	public PowerupSpawnpoint[] spawnPoints;
	public Transform[] powerupsToSpawn;
	public int spawnAtOnce = 1;
	public float spawnTime = 10;
	public float lifetime = 10;

	/// <summary>
	/// Orders groups by ascending difficulty, with a null group sorting first, so Array.Sort can
	/// arrange them.
	/// </summary>
	public int CompareTo(PUSpawnpoints other)
	{
		if(other == null)
		{
			return 1;
		}
		
		return difficulty.CompareTo(other.difficulty);
	}

	public List<Powerup> SpawnSpecific(Transform specificPowerup, Transform generator = null)
	{
		return SpawnPowerup(generator, 1, specificPowerup);
	}

	/**
	 * spawns a powerup from this group of spawnpoints
	 * @returns the spawned powerups
	 */
	public List<Powerup> SpawnPowerup(Transform generator = null, int numToSpawn = 1, Transform specificPowerup = null)
	{
		// Spawn points are removed at random until numToSpawn remain, so each point gets at most
		// one powerup.
		numToSpawn = Mathf.Min(numToSpawn, spawnPoints.Length);
		
		List<PowerupSpawnpoint> availablePositions = new List<PowerupSpawnpoint>(spawnPoints);
		while(availablePositions.Count > numToSpawn)
		{
			availablePositions.RemoveAt(Random.Range(0, availablePositions.Count));
		}

		List<Powerup> result = new List<Powerup>();

		foreach(PowerupSpawnpoint p in availablePositions)
		{
			// A given specificPowerup replaces the random pick from powerupsToSpawn at every
			// chosen point.
			Transform npu = (Transform)MonoBehaviour.Instantiate((specificPowerup ? specificPowerup : powerupsToSpawn[Random.Range(0, powerupsToSpawn.Length)]), p.transform.position, p.transform.rotation);	
			Powerup pu = npu.GetComponent<Powerup>();
			
			if(!pu.fixedLifetime)
			{
				pu.lifetime = this.lifetime;
			}
			// Shorter group lifetimes fall faster, with no change above 7: a point fallSpeed of
			// 1.4 gives 2 at lifetime 10 and 2.8 at lifetime 5, even for powerups that keep a
			// fixed lifetime.
			pu.fallSpeed = p.fallSpeed * 10 / Mathf.Min(7, lifetime);
			
			pu.myGenerator = generator;

			result.Add(pu);
		}
		return result;
	}

	public List<Powerup> SpawnPowerup(int numToSpawn = 1)
	{
		return SpawnPowerup(null, numToSpawn);
	}
}
