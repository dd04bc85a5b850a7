/*
 * Thins a hand-placed set of obstacles on Awake, keeping a random number between a
 * difficulty-dependent minimum and maximum and destroying the rest at random.
 */
using UnityEngine;
using System.Collections.Generic;



public class ObstacleGenerator : MonoBehaviour 
{
	[System.Serializable]
	public struct NumObstacles
	{
		public int difficulty;
		public int min, max;
	};
	public NumObstacles[] difficultyBasedMinMax;
	
	public int min;
	public int max = 1;
	public Transform[] obstacles;

	// Use this for initialization
	void Awake () 
	{
		int diffSetting = -1;
		// Takes the first entry whose difficulty reaches the current one; if none does, the loop
		// ends at Length and the clamp below falls back to the last entry, while an empty array
		// keeps the inspector min and max.
		if(difficultyBasedMinMax.Length > 0)
		{
			diffSetting = 0;
			for(; diffSetting < difficultyBasedMinMax.Length; diffSetting++)
			{
				if(difficultyBasedMinMax[diffSetting].difficulty >= GameManager.Instance.currDifficulty)
				{
					break;
				}
			}
		}
		diffSetting = Mathf.Min(diffSetting, difficultyBasedMinMax.Length - 1);
		if(diffSetting >= 0)
		{
			max = difficultyBasedMinMax[diffSetting].max;
			min = difficultyBasedMinMax[diffSetting].min;
		}

		max = Mathf.Min(obstacles.Length, max);
		min = Mathf.Clamp(min, 0, max);

		// With 5 obstacles, min 1 and max 3, between 1 and 3 are kept, so 2 to 4 are destroyed;
		// integer Random.Range excludes its upper bound, hence max + 1.
		int numToDestroy = obstacles.Length - (max == min ? max : Random.Range(min, max + 1));

		List<Transform> copyOfObstacles = new List<Transform>(obstacles);
		for(; numToDestroy > 0; numToDestroy--)
		{
			int ind = Random.Range(0, copyOfObstacles.Count);
			// Null entries still count toward numToDestroy and leave the pool.
			if(copyOfObstacles[ind])
			{
				Destroy(copyOfObstacles[ind].gameObject);
			}
			copyOfObstacles.RemoveAt(ind);
		}
	}
}
