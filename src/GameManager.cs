using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {

	#region SINGLETON
	public static GameManager Instance { get; private set; }
	#endregion

	#region PRIVATE/SERIALIZED FIELDS
	[SerializeField]
	private int difficulty; //use to alter turn/obstacle probabilities, etc
	[SerializeField]
	private BlockHolder startingBlock; //this block is already in play at the start of run
	[SerializeField]
	private Protagonist player; //the player controlled cylinder
	#endregion

	#region PUBLIC/SERIALIZED FIELDS
	public Animator camAnimator;
	public ParticleSystem cylinderSpeedFX;
	public SpeedIncrement lateGameSpeed;
	public BlockDropSet[] blockSets;
	#endregion

	#region RUN PROPERTIES & VARIABLES

	public Vector3 runVelocity { get; private set; } //how far and in what direction the cylinder moves in 1 second
	public float runSpeed { get; private set; }
	public float currentRunSpeed { get; private set; }
	public BlockHolder newEnteredBlock { get; private set; }
	public BlockHolder newDroppedBlock { get; private set; }
	public int currCombo { get; private set; }
	/// <summary>
	/// The score is kept as a float so small per-frame gains add up; it is cut to an int only here.
	/// </summary>
	public int currScore { get { return (int)score; } }

	public int currDifficulty { get { return difficulty; } }
	public bool isTurning { get { return rotLerp >= 0f && rotLerp < 1f; } }
	public bool isCylinderMode { get; private set; }
	public bool gameEnded { get; private set; }

	private float distance;
	private float score;

	private BlockPrefabSet currBlockPrefabSet;
	private BlockHolder currBlock;
	private BlockDropSet currBlockSet;
	private BlockDropSet nextBlockSet;
	private int currBSindex;				//index for the current blockset
	private Quaternion currentRot;			//the cylinder's rotation at the start of the turn
	private Quaternion targetRot;			//the rotation for the cylinder to target after the turn
	private float lastScoreRewarded;
	private bool isTurning180;				//is the player turning around
	private GPGSinitiate gpgs;

	//Bounds for the gui buttons
	private Rect leftButton;			
	private Rect rightButton;

	#region BLOCK SERIES VARIABLES

	private bool spawnCurrentListOnly;	//if true continue spawning from the current block's preferred blocks only
	private int blockSeries;			//how many blocks are going to drop after the current block before we switch to a new block series
	private int nextSpeedupAt;
	#endregion

	#region PROGRESS VARIABLES
	public float blockProgressFactor = 1f;
	public float powerupProgressFactor = 1f;
	public float blockProgress { get; private set; } //the current progress level, 3 = max
	private float speedLerpFactor = 1f; //how much to lerp speed between current and next block combo speeds when progressing
	#endregion

	private float fixedSpeed = -1f; //fixed speed for cylinder mode, else negative
	private float rotLerp = -1f;	//-1 = not turning; >= 0 = currently turning; >= 1 = last frame of the turn
	private float lateGameSpeedFactor = 1f; //when there are no more predefined blocksets play speeds up


	private float oldScore;
	public int[] comboMultipliers = new int[] { 1, 2, 3, 5 };

	private float cylSpeedFXstartSpeed;

	private List<Transform> spawnCandidates = new List<Transform>();

	private int flawlessCount;
	#endregion

	private int guiFontSize = -1;

	public static float[] spawnRots = new float[] { 0f, 90f, 180f, 270f }; //possible spawn rotations if a block does not specify

	#region MONOBEHAVIOUR METHODS

	void Awake() {
		blockProgress = 0f;
		currentRot = targetRot = transform.rotation;
		gameEnded = false;
		gpgs = FindObjectOfType<GPGSinitiate> ();
	}

	void Start() {
		Instance = this;
		if (!player) player = GameObject.FindObjectOfType<Protagonist>();

		if (blockSets.Length == 0) {
			enabled = false;
			return;
		}

		// A saved continue only applies when no difficulty was set in the inspector; its key is
		// removed after loading so the next run starts fresh unless a new continue is saved.
		if (difficulty == 0 && PlayerData.GetSetting ("Continue_difficulty", 0) > 0) {
			difficulty = PlayerData.GetSetting ("Continue_difficulty", 0);
			score = lastScoreRewarded = PlayerData.GetSetting ("Continue_score", 0);
			player.ApplyUpgrades(PlayerData.GetSetting("Continue_maxHealth",0),PlayerData.GetSetting("Continue_maxShield",0),true);
			player.AddShield (PlayerData.GetSetting ("Continue_shield", 0), true);
			Powerup.boostLevel = PlayerData.GetSetting ("Continue_boostLevel", 0);
			PlayerData.RemoveSetting ("Continue_difficulty");
		} else {
			player.ApplyUpgrades(player.maxHealth + PlayerData.GetUpgrade("Health",0)*10,player.maxShield + PlayerData.GetUpgrade("Shield",0)*10);

			Powerup.boostLevel = PlayerData.GetUpgrade ("Boost", 0);
			if (PlayerData.GetSetting ("StartAt", 0) > 0) {
				// A chosen start point is capped at difficulty 9, and a continue is saved at once
				// so the run can be resumed from there.
				difficulty = Mathf.Min (PlayerData.GetSetting ("StartAt", 0), 9);
				PlayerData.RemoveSetting ("StartAt");
				CreateContinue ();
			}
				
			
		}

		//Set the current block set to the last block set with a difficulty lower or equal than the current difficulty
		currBSindex = 0;
		// Walks to the first block set whose difficulty exceeds the current one, then steps back
		// one. Example: set difficulties 0, 3, 6 with difficulty 4 stops at index 2 and settles on
		// index 1; difficulty 7 runs off the end at 3 and settles on index 2. The first set is
		// used even when its difficulty is above the current one.
		while (blockSets [currBSindex].difficulty <= difficulty) {
			if (++currBSindex >= blockSets.Length) break;
		}
		currBSindex = Mathf.Max (0, currBSindex - 1);
		currBlockSet = blockSets [currBSindex];

		//set the current blockPrefabSet to a random blockprefabset of the first blockPrefabSetHolder
		BlockPrefabSetHolder bph = currBlockSet.blockPrefabSets [0];
		currBlockPrefabSet = bph.blockPrefabSets [Random.Range (0, bph.blockPrefabSets.Length)];
		speedLerpFactor = currBlockPrefabSet.speedLerpFactor;

		runSpeed = currBlockSet.comboSpeeds [0];

		if (blockSets.Length > currBSindex + 1) nextBlockSet = blockSets [currBSindex + 1];
		if (nextBlockSet == null) {
			//if there is no next block set calculate when to start ramping up speed
			int multiplier = Mathf.FloorToInt ((difficulty - currBlockSet.difficulty) / (float)lateGameSpeed.everyDifficulty);
			lateGameSpeedFactor += lateGameSpeed.increaseBy * multiplier;
			nextSpeedupAt = currBlockSet.difficulty + (multiplier + 1) * lateGameSpeed.everyDifficulty;
		}

		// if startingBlock defined use it, else find the first blockholder in the scene and use it
		currBlock = startingBlock != null ? startingBlock : FindObjectOfType<BlockHolder>();
		currBlock.SetSelected (true);
		Powerup.ResetColor ();

		if (cylinderSpeedFX) cylSpeedFXstartSpeed = cylinderSpeedFX.startSpeed;

		//Setup the left and right buttons which are used for easier control for mobile
		leftButton = new Rect(0f, 0f, Screen.width * 0.15f, Screen.width * 0.15f);
		leftButton.center = new Vector2(Screen.width * 0.15f, Screen.height - Screen.width * 0.15f);
		rightButton = new Rect(leftButton);
		rightButton.center = new Vector2(Screen.width * 0.85f, Screen.height - Screen.width * 0.15f);

		isCylinderMode = false;
	}


	void Update() {
		//if the player is dead, start slowing down quickly and create the velocity needed for that
		if (gameEnded) {
			if (runSpeed > 0.1f) {
				runSpeed = Mathf.Lerp (runSpeed, 0f, Time.deltaTime);
				runVelocity = Vector3.down * runSpeed * Time.deltaTime;
			} else if (runSpeed != 0f) {
				runSpeed = 0f;
				runVelocity = Vector3.zero;
			}
			return;
		}
		if (currBlock != null) {
			int cylinderInput = 0;

			// support touch screens better on cylinder
			if (currBlock.isCylinder ? Input.GetMouseButton (0) : Input.GetMouseButtonDown (0)) {
				float mousePos = Input.mousePosition.x / Screen.width; //scale the mouse postiion to percent
				if (Mathf.Abs (mousePos - 0.5f) > 0.2f) {
					currBlock.Spin (mousePos > 0.5f);
					cylinderInput = mousePos > 0.5f ? 1 : -1;
				} else cylinderInput = 0;
			}

			// only pass the cylinder input once because it is a transition based value
			if (currBlock.isCylinder) {
				player.cylinderSpin = cylinderInput;
			}

			if (cylinderInput == 0) {
				// keyboard or controller input
				float axis = 0f;
				if(currBlock.isCylinder ? Input.GetButton ("Horizontal") : Input.GetButtonDown ("Horizontal")) {
					axis = Input.GetAxisRaw ("Horizontal");
				}
				if (axis != 0f) {
					currBlock.Spin (axis > 0f);
				}
				if (currBlock.isCylinder) {
					player.cylinderSpin = (int)axis;
				}
			}
		}

		// blockProgress is clamped to 0..3, so the cast always indexes one of the four
		// comboMultipliers entries. Example: difficulty 2, progress 1.4, full color gives 3 * 2 *
		// 2 = 12.
		currCombo = (difficulty + 1) * comboMultipliers [(int)blockProgress] * (Powerup.currColorAmount >= 1f ? 2 : 1);
		// In cylinder mode the speed is frozen at the value it had when the cylinder block was
		// entered, so progress changes do not alter it.
		currentRunSpeed = fixedSpeed >= 0f ? fixedSpeed : runSpeed;

		if (player.isBoosting) currentRunSpeed *= 1f + player.boostSpeedFactor * Mathf.Clamp01(player.boostTime);
		if (Powerup.currColorAmount >= 1f && !isCylinderMode) currentRunSpeed *= 1.1f;
		if (nextBlockSet == null) currentRunSpeed *= lateGameSpeedFactor;

		distance += Time.deltaTime * currentRunSpeed;
		// Score grows with distance times combo. Example: speed 10, combo 12, one second adds 120
		// points.
		score += Time.deltaTime * currentRunSpeed * currCombo;

		// During a half turn the track does not move, so the cylinder turns in place.
		runVelocity = isTurning180 ? Vector3.zero : Vector3.down * currentRunSpeed * Time.deltaTime;

		if (isTurning) {
			// A half turn advances more slowly than a quarter turn, and both advance faster at
			// higher speed.
			rotLerp += Time.deltaTime * currentRunSpeed * (isTurning180 ? 0.2f : 0.33f);
			// The sine eases the turn out, and the last frame snaps to the exact target so no
			// rounding error builds up across turns.
			transform.rotation = rotLerp >= 1f ? targetRot : Quaternion.Lerp (currentRot, targetRot, Mathf.Sin (rotLerp * 1.57079632679f));
			// Clears the half-turn flag once rotLerp reaches 1.
			isTurning180 &= isTurning;
		}
	}

	void LateUpdate() {
		//these values are used for determining which collectables should move along for example
		//they exist only for one frame
		newEnteredBlock = newDroppedBlock = null;
	}
	#endregion

	#region METHODS
	//has to be called by the current block when reaching the dropping block point
	public void DropNextBlock() {
		
		//may as well batch the achievements here

		if (score >= 200000 && oldScore < 200000) AchievementsManager.UpdateAchievement ("Score high 4", 100, true);
		if (score >= 100000 && oldScore < 100000) AchievementsManager.UpdateAchievement ("Score high 3", 100, true);
		if (score >= 25000 && oldScore < 25000) AchievementsManager.UpdateAchievement ("Score high 2", 100, true);
		if (score >= 10000 && oldScore < 10000) AchievementsManager.UpdateAchievement ("Score high 1", 100, true);

		oldScore = score;

		if (currBlockSet == null) {
			print ("No block set to choose from!");
			return;
		}

		//if current block series has ended, ask for the next series gap
		if (blockSeries == 0) spawnCurrentListOnly = false; //this way we don't end up repeating blocks after a series
		// A count of 0 starts a new series using the length from the current block; otherwise the
		// count drops by one per dropped block.
		blockSeries = blockSeries > 0 ? blockSeries - 1 : currBlock.nextBlockSeriesLength;

		//if we are in the middle of new blockseries or spawncurrentlistonly, pick a new block from the previous or first in blockseries collection
		if (!spawnCurrentListOnly || blockSeries <= 1) {

			Transform[] choices = currBlockPrefabSet.blockPrefabs;
			// The last block of a series prefers the final-block list when it has entries, and an
			// empty list falls back to the prefab set.
			if (blockSeries > 0) choices = blockSeries == 1 && currBlock.preferredFinalBlocks.Length > 0 ? currBlock.preferredFinalBlocks : currBlock.preferredNextBlocks;
			if (choices.Length == 0) choices = currBlockPrefabSet.blockPrefabs;

			spawnCandidates = new List<Transform> ();
			// At max progress only blocks matching the current color are kept; if none match, all
			// choices are used again.
			if (blockProgress >= 3 /*MAX PROGRESS*/) {
				
				// if at max progress, spawn only blocks that match the current aligned color
				foreach (Transform t in choices) {
					BlockHolder bh = t.GetComponent<BlockHolder> ();
					if (bh == null || bh.progressColor != Powerup.currentColorAlignment) continue;
					spawnCandidates.Add (t);
				}

			}
			

			if (spawnCandidates.Count == 0) {
				spawnCandidates = new List<Transform> (choices);
			}

			if (blockSeries > 0) spawnCurrentListOnly = currBlock.spawnMyPreferredOnly;
		}

		Transform chosenOne = spawnCandidates[Random.Range(0, spawnCandidates.Count)]; //the chosen one
		BlockHolder nextBH = chosenOne.GetComponent<BlockHolder>();

		Transform newBlockT = (Transform)Instantiate(
			chosenOne,
			currBlock.nextBlockSpawnPoint.position,
			Quaternion.Euler(0f, nextBH.spawnRotations.Length > 0 ? nextBH.spawnRotations[Random.Range(0, nextBH.spawnRotations.Length)] : spawnRots[Random.Range(0, spawnRots.Length)], 0f)
		);

		BlockHolder oldBH = currBlock;
		currBlock.SetSelected (false);
		newEnteredBlock = currBlock;

		currBlock = newBlockT.GetComponent<BlockHolder>();
		currBlock.SetSelected (true);
		newDroppedBlock = currBlock;

		// Entering a block that stops powerups cuts any boost to at most 0.65 seconds; leaving
		// such a block resumes them.
		if (currBlock.stopPowerups) {
			if (player.isBoosting) player.BoostForSeconds (Mathf.Min (0.65f, player.boostTime), true, true);
			PowerupGenerator.Instance.StopPowerups ();
			CollectableGenerator.destroyAllCollectables = true;
		} else if (oldBH.stopPowerups) {
			PowerupGenerator.Instance.ResumePowerups ();
		}

		if (currBlock.isCylinder != isCylinderMode) {
			// The current run speed is locked in when entering a cylinder block and released with
			// -1 when leaving it.
			fixedSpeed = currBlock.isCylinder ? runSpeed : -1f;
			isCylinderMode = currBlock.isCylinder;
			cylinderSpeedFX.enableEmission = isCylinderMode;
			player.cylinderSpin = 0;
		}

		if (currBlock.increaseDifficulty) {
			MusicPulse.difficultyUp = CollectableGenerator.difficultyUp = true;
			difficulty++;

			if (difficulty == 9) AchievementsManager.UpdateAchievement ("Reach 10x", 100, true);
			flawlessCount++;
			if (flawlessCount == 6) AchievementsManager.UpdateAchievement("Flawless 5 cylinders", 100, true);


			if (gpgs) gpgs.UpdateTopCylinder (difficulty);

			// unlock the starting points after having reached them
			if (difficulty >= 9 && PlayerData.GetSetting ("StartAt10", 0) == 0) 
				PlayerData.SetSetting ("StartAt10", 1);
			else if (difficulty >= 4 && PlayerData.GetSetting ("StartAt5", 0) == 0)
				PlayerData.SetSetting ("StartAt5", 1);

			// if previous color alignment was complete, probably a good idea to reset it and get rid of the lured obstacles
			if (Powerup.currColorAmount >= 1f) Powerup.ResetColor ();

			// Moving to the next block set takes priority; the late-game speedup only counts once
			// no further set exists.
			if (nextBlockSet != null && difficulty >= nextBlockSet.difficulty) {
				currBlockSet = nextBlockSet;
				++currBSindex;

				nextBlockSet = currBSindex <= blockSets.Length - 2 ? blockSets [currBSindex + 1] : null;
				if (nextBlockSet == null) {
					nextSpeedupAt = difficulty + lateGameSpeed.everyDifficulty;
				}

			} else if (nextBlockSet == null && difficulty == nextSpeedupAt) {
				lateGameSpeedFactor += lateGameSpeed.increaseBy;
				nextSpeedupAt = difficulty + lateGameSpeed.everyDifficulty;
			}
				
			// Pays one coin per 100 points scored since the last payout. Example: 12,345 new
			// points give 123 coins, and the rest is dropped since lastScoreRewarded moves to the
			// full score.
			AddCoins ((int)((score - lastScoreRewarded) * (1f/100f)));
			lastScoreRewarded = score;

			SetProgress (0.01f); // I prefer to leave a tiny bit of progress left over (cosmetical)

			CreateContinue ();
		} else {
			// increase progress by the block's progress amount
			int currProgressBlock = (int)blockProgress;
			// Progress from blocks stops once the progress level passes the table's end, and while
			// the player recovers.
			if (currProgressBlock < currBlockSet.progressPerBlock.Length && !player.recovering) {
				AdjustProgress (currBlockSet.progressPerBlock [currProgressBlock] * currBlock.progressAmount);
			}
		}
	}

	//Saves the game so the player can continue from this point
	void CreateContinue() {
		PlayerData.BatchSettings(
			new StrInt[] {
				new StrInt ("Continue_difficulty", difficulty),
				new StrInt ("Continue_score", currScore),
				new StrInt ("Continue_shield", player.shield),
				new StrInt ("Continue_maxHealth", player.maxHealth),
				new StrInt ("Continue_maxShield", player.maxShield),
				new StrInt ("Continue_boostLevel", Powerup.boostLevel)
			}
		);
	}

	/// <summary>
	/// Sets the player progression to the specified level, 
	/// changing the spawnable pool of blocks, powerups and enemies
	///  and increasing the BGM intensity
	/// </summary>
	void SetProgress(float newProgress) {
		int startProgress = (int)blockProgress;
		// Progress is clamped to 0..3. The integer part is the level, and the fraction is used to
		// blend speeds.
		blockProgress = Mathf.Clamp (newProgress, 0f, 3f);
		if (startProgress != (int)blockProgress) {
			//intensify the atmosphere
			if (camAnimator) camAnimator.SetInteger ("Progress", (int)blockProgress);
			if ((int)blockProgress > startProgress) {
				// generate powerups after first block
				if ((int)blockProgress == 1 && !PowerupGenerator.Instance.enabled) PowerupGenerator.Instance.enabled = true;

				//add a small speed boost when reaching max progress
				if ((int)blockProgress == 3) {
					player.BoostForSeconds (0.65f, true, true);
				}
			}

			//change the environment to which blocks/powerups/obstacles can be spawned
			int currentBlS = Mathf.Min ((int)blockProgress, currBlockSet.blockPrefabSets.Length - 1);
			BlockPrefabSetHolder bph = currBlockSet.blockPrefabSets [currentBlS];

			currBlockPrefabSet = bph.blockPrefabSets [Random.Range (0, bph.blockPrefabSets.Length)];
			speedLerpFactor = currBlockPrefabSet.speedLerpFactor;

			MusicPulse.SetBGM ((int)blockProgress);
		}

		runSpeed = currBlockSet.comboSpeeds [(int)blockProgress] * currBlockPrefabSet.speedFactor;
		// Example: level speeds 10 and 14, progress 1.5, lerp factor 1 give 10 + 4 * 0.5 = 12. No
		// blend happens at the top level.
		if (speedLerpFactor > 0 && (int)blockProgress < currBlockSet.comboSpeeds.Length - 1) {
			//lerp between current speed and next level speed if required
			runSpeed = Mathf.Lerp (runSpeed, currBlockSet.comboSpeeds [(int)blockProgress + 1], (blockProgress % 1) * speedLerpFactor);
		}
	}

	public void AdjustProgress(float deltaProgress, bool isProgressByBlock = true) {
		if (deltaProgress == 0) return;

		// Gains from blocks are scaled by blockProgressFactor while losses are not; powerup
		// changes are scaled by the progress-per-block value of the current level.
		deltaProgress *= isProgressByBlock ? (deltaProgress > 0 ? blockProgressFactor : 1f) : powerupProgressFactor * currBlockSet.progressPerBlock[Mathf.Min((int)blockProgress, currBlockSet.progressPerBlock.Length - 1)];

		// A full color alignment makes gains 1.5 times larger.
		if (deltaProgress > 0f && Powerup.currColorAmount >= 1f) deltaProgress *= 1.5f;
		SetProgress (blockProgress + deltaProgress);
	}

	/// <summary>
	/// Turns the camera and the player (specifically the cylinder)
	/// </summary>
	public void Turn(TurnTrigger.TurnType turnType) {
		if (isTurning) {
			// Starting a new turn during a turn completes the old one at once so the new target is
			// built from a settled rotation.
			transform.rotation = currentRot = targetRot; //normally this should not happen anyway
		} else {
			currentRot = transform.rotation;
		}

		Vector3 newRot = Vector3.forward;
		// Any other turn type turns toward the world forward direction.
		switch (turnType) {
		case TurnTrigger.TurnType.Half_turn: newRot = -transform.forward; break;
		case TurnTrigger.TurnType.Left: newRot = transform.right; break;
		case TurnTrigger.TurnType.Right: newRot = -transform.right; break;
		}

		targetRot = Quaternion.LookRotation (newRot);
		rotLerp = 0f;
		isTurning180 = turnType == TurnTrigger.TurnType.Half_turn;
	}


	public void HitObstacle(Obstacle obstacle) {

		Protagonist.DamageTaken damageTaken = player.TakeDamage (obstacle.damage);

		if (damageTaken == Protagonist.DamageTaken.None) {
			return; //we didn't take any damage, probably due to a protective bubble
		}

		// Any damage taken, shield included, resets the flawless cylinder count.
		flawlessCount = 0;

		// Only health damage lowers progress, and never at max progress.
		if (damageTaken == Protagonist.DamageTaken.Health && blockProgress < 3) {
			AdjustProgress (-obstacle.affectProgress);
		}

		if (camAnimator) camAnimator.SetTrigger("Shake");
	}

	public void AddCoins(int numCoins) {
		if (numCoins <= 0) return;
		int newAmount = PlayerData.GetUpgrade ("Coins", 0) + numCoins;
		PlayerData.SetUpgrade ("Coins", newAmount);
		GameGUI.Instance.SetNumCoins (newAmount, numCoins); 
	}

	public void PlayerDied() {
		gameEnded = true;
		PowerupGenerator.Instance.StopPowerups ();
		CollectableGenerator.destroyAllCollectables = true;
		CollectableGenerator.pauseGeneration = true;
		cylinderSpeedFX.enableEmission = false;
		// The continue save is removed on death, so only a run in progress can be resumed.
		PlayerData.RemoveSetting ("Continue_difficulty"); // remove the continue save
		AddCoins ((int)((score - lastScoreRewarded) * (1f/100f)));

		// store the score value so it can be used when sharing
		FacebookFunctions.Instance.SendScore(currScore);
		// retrieve the current scores for comparison
		FacebookFunctions.Instance.GetScore();
	}
	#endregion

	void OnGUI () {
		// gui font size relative to the screen size of the device
		if (guiFontSize < 0)
			guiFontSize = Mathf.CeilToInt(Screen.width * 0.04f);

		if(!Application.isEditor) return;
		GUILayout.Label("<size="+guiFontSize+">Current block set: " + currBlockPrefabSet.name + "</size>");

	}
}
