/*
 * Spawns powerups on a randomized timer from the spawn group matching the current difficulty,
 * sometimes swapping in a health powerup when the player is low. Spawned powerups report back
 * through PowerupEnded, which restarts a timer halted while a non-concurrent powerup lives; the
 * static noSpawning flag also lets StopPowerups and ResumePowerups pause the cycle.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerupGenerator : MonoBehaviour 
{
	public MessageFreeze tutorial;

	public PUSpawnpoints[] spawnGroups;
	public bool concurrentPowerups = true;
	public bool spawnAtProgress1 = false;

	public Transform healthPowerup;
	public float minHealthSpawnTrigger = 10;
	public float maxHealthSpawnTrigger = 20;

	private float timeToNextSpawn = 0;

	public float spawnTimeRegular = 10;

	public static PowerupGenerator Instance { get; private set; }
	public static bool noSpawning { get; private set; }
	private List<Powerup> currentPowerups = new List<Powerup>();

	void Start()
	{
		Instance = this;

		// Sorting lets Update take the last group whose difficulty does not exceed the current
		// one.
		System.Array.Sort(spawnGroups);

		noSpawning = false;
		NextSpawnTime();
		if(spawnAtProgress1)
		{
			enabled = false;
		}
	}

	private void NextSpawnTime(float spawnTime = -1)
	{
		if(spawnTime < 0)
		{
			spawnTime = spawnTimeRegular;
		}
		// A spawnTime of 10 gives a wait of 7.5 to 12.5 seconds.
		timeToNextSpawn = Random.Range(spawnTime * 0.75f, spawnTime * 1.25f);
	}

	void Update () 
	{
		if(GameManager.Instance.gameEnded)
		{
			return;
		}

		if(noSpawning)
		{
			return;
		}

		timeToNextSpawn -= Time.deltaTime;
		
		// While turning the timer stays expired, so the spawn happens on the first frame after the
		// turn.
		if(timeToNextSpawn <= 0 && !GameManager.Instance.isTurning)
		{
			int i = 0;
			
			// see which spawn group is applicable based on difficulty
			for(; i < spawnGroups.Length; i++)
			{
				if(spawnGroups[i].difficulty > GameManager.Instance.currDifficulty)
				{
					break;
				}
			}
			// i stays 0 when every group is above the current difficulty, and nothing spawns.
			if(i > 0)
			{
				i--;
				
				// With min 10 and max 20, health 15 gives a 50% chance, health 10 or less always
				// spawns one and health 20 or more almost never does.
				bool healthSpawnChance = Random.value >= (Protagonist.Instance.health - minHealthSpawnTrigger) / (maxHealthSpawnTrigger - minHealthSpawnTrigger);
				List<Powerup> newPowerup = healthSpawnChance ? spawnGroups[i].SpawnSpecific(healthPowerup, transform) : spawnGroups[i].SpawnPowerup(transform, spawnGroups[i].spawnAtOnce);
				if(newPowerup.Count > 0)
				{
					// Only the first powerup of a batch is tracked, so only its end passes the
					// check in PowerupEnded.
					currentPowerups.Add(newPowerup[0]);
				}

				spawnTimeRegular = spawnGroups[i].spawnTime;
				// set next spawn time
				// With nothing spawned there is nothing to wait for.
				if(concurrentPowerups || newPowerup.Count == 0)
				{
					NextSpawnTime(spawnTimeRegular);
				}
				else
				{
					noSpawning = true;
				}
				
				// tutorial msg
				if(tutorial)
				{
					tutorial.Deploy();
				}
			}
		}
	}

	// call when a powerup has ended (being no longer relevant, maybe because it has been picked up)
	public void PowerupEnded(Powerup powerup)
	{
		if(!currentPowerups.Contains(powerup))
		{
			return;
		}
		
		if(!concurrentPowerups)
		{
			NextSpawnTime(spawnTimeRegular);
		}

		currentPowerups.Remove(powerup);
		
		noSpawning = false;
	}

	public void StopPowerups()
	{
		// Iterates a copy because DestroyPowerup reports to PowerupEnded, which removes from
		// currentPowerups and clears noSpawning, so the flag is set after the loop.
		Powerup[] currPUs = currentPowerups.ToArray();
		foreach(Powerup p in currPUs)
		{
			p.DestroyPowerup(false);
		}
		currentPowerups.Clear();
		noSpawning = true;
	}

	public void ResumePowerups()
	{
		noSpawning = false;
		NextSpawnTime(spawnTimeRegular);
	}
}
