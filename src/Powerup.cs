using UnityEngine;
using System.Collections.Generic;

// in game powerup behaviour
public class Powerup : MonoBehaviour 
{
	public enum PickupType
	{
		None,
		Powerup,
		Orb
	}
	public PickupType type;

	public enum PickupColor
	{
		None,
		Green,
		Yellow,
		Red,
		Blue
	}
	public PickupColor pickupColor;
	/// <summary>
	/// Fraction of the colour bar this pickup adds, or takes away when the colour differs. At 0.35
	/// the bar fills after three same-colour pickups: 0.35, 0.7, then 1.05 clamped to 1.
	/// </summary>
	public float colorAmount = 0.35f;
	public static float currColorAmount { get; private set; }
	
	public static PickupColor currentColorAlignment
	{
		get
		{
			// Reports a colour only while the bar is full.
			return currColorAlignment == PickupColor.None || currColorAmount < 1f ? PickupColor.None : currColorAlignment;
		}
	}

	public static Dictionary<PickupColor, Color> progressColors;
	private static PickupColor currColorAlignment;
	private static Color baseColor = Color.white * .5f;
	public static Color currentColor
	{
		get
		{
			// Fades from a half-grey white toward the aligned colour as the bar fills.
			return Color.Lerp(baseColor, GetColorOf(currColorAlignment), currColorAmount);
		}
	}


	public static void ResetColor()
	{
		currColorAlignment = PickupColor.None;
		currColorAmount = 0;
	}

	public static Color GetColorOf(PickupColor puc)
	{
		// Throws if progressColors hasn't been assigned; the switch only covers colours missing
		// from it.
		if(progressColors.ContainsKey(puc))
		{
			return progressColors[puc];
		}
		else
		{
			switch (puc)
			{
				case PickupColor.Blue:
					return Color.blue;
				case PickupColor.Green:
					return Color.green;
				case PickupColor.Yellow:
					return Color.yellow;
				case PickupColor.Red:
					return Color.red;
				default:
					return Color.black;
			}
		}
	}

	// transform of generator object this was spawned from; can be null (e.g. if dropped from player)
	public Transform myGenerator {get; set;}
	// set this to keep the lifetime set on the powerup instead of the spawn group's lifetime
	public bool fixedLifetime = false;
	public float lifetime = Mathf.Infinity;
	
	// the amount of progress this powerup awards (if any)
	public float progressAmount = 0;

	public int coinsAmount = 0;

	private static float extraBoost = 1f;
	private static int currBoostLevel = 0;

	public static int boostLevel
	{
		get
		{
			return currBoostLevel;
		}
		set
		{
			currBoostLevel = value;
			
			float[] scaleup = new float[]
			{
				1,
				1.125f,
				1.25f,
				1.5f,
				1.75f,
				2.0f
			};
			
			// Levels beyond the table reuse the last factor, 2.
			extraBoost = scaleup[Mathf.Min(value, scaleup.Length - 1)];
		}
	}
	
	// if this value is greater than 0, the powerup will apply a boost (i.e. a timer) to the player
	public float boostTime = 5.0f;

	// defines whether the shield amount is to be added to an existing shield, or whether the shield is just set to a value
	public bool shieldAmountSet = false;
	public int shieldAmount = 20;
	public float healAmount = 0.333f;
	public float boostExtraSpeed = 1.5f;
	public float shieldTime = 5.0f;

	public Transform pickupPFX;
	public Transform notPickedUpPFX;
	public bool pickedUp {get; private set;}

	// speed at which the powerup falls from its spawn spot
	private Vector3 fallVel = Vector3.zero;
	public float fallSpeed 
	{ 
		get
		{
			return -fallVel.y;
		}
		set
		{
			fallVel = value * Vector3.down;
		}
	}

	// basic behaviour of the powerup: Falling towards the player and updating the lifetime until destroy
	void Update () 
	{
		// falling speed slows down when nearing player height
		if(fallSpeed > 0 && transform.position.y <= Protagonist.Instance.transform.position.y + 1)
		{
			// Slows by 2 units per second once within one unit above the player, never going below
			// zero and never rising.
			fallSpeed = Mathf.Max(0, fallSpeed - Time.deltaTime * 2);
		}

		transform.Translate(fallVel * Time.deltaTime, Space.World);
	
		lifetime -= Time.deltaTime;
		if(lifetime < 0)
		{
			DestroyPowerup(false);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(pickedUp || !enabled)
		{
			return;
		}
		
		Protagonist p = other.transform.root.GetComponentInChildren<Protagonist>();
		if(p == null)
		{
			return;
		}
		
		// apply effects of powerup pickup
		p.Heal(relativeHealth ? 10 * Mathf.RoundToInt(p.maxHealth * 0.1f * healAmount) : (int)healAmount);
		if(boostTime > 0) 
		{
			p.boostSpeedFactor = boostExtraSpeed * (invincibleBoost ? extraBoost : 1);
			// A boost that isn't added resets the existing timer instead.
			p.BoostForSeconds(boostTime,!addBoost, invincibleBoost);
		}

		p.AddShield(shieldAmount, shieldAmountSet);
		p.AddShieldTime(shieldTime, shieldAmountSet);

		GameManager.Instance.AdjustProgress(progressAmount, false);

		switch(type)
		{
			case PickupType.Powerup:
				AchievementsManager.UpdateAchievement("Collect powerups",1,false);
				break;
			case PickupType.Orb:
				AchievementsManager.UpdateAchievement("Collect orbs",1,false);
				break;
			default:
				break;
		}

		float oldColorAmount = currColorAmount;

		if(pickupColor != PickupColor.None)
		{
			// Taken before the change, so only a pickup on an empty bar sets the colour.
			bool alignmentPresent = currColorAmount > 0;

			// A different colour drains the bar; reaching 0 clears the alignment.
			currColorAmount = Mathf.Clamp01(currColorAmount + ((currColorAlignment == PickupColor.None || currColorAlignment == pickupColor) ? colorAmount : -colorAmount));

			if(currColorAmount == 0)
			{
				currColorAlignment = PickupColor.None;
			}
			else if(!alignmentPresent)
			{
				currColorAlignment = pickupColor;
			}
		}

		if(coinsAmount > 0)
		{
			// Coins scale by difficulty + 1 and double only when the bar was already full before
			// this pickup. Example: difficulty 2 with a full bar turns 5 coins into 30.
			coinsAmount *= multiplyCoins ? (GameManager.Instance.currDifficulty + 1) * (currColorAmount == 1 && oldColorAmount == 1 ? 2 : 1) : 1;
			GameManager.Instance.AddCoins(coinsAmount);
		}

		// Colourless pickups play their own sound; coloured ones pick a sound by how the bar
		// moved, and an unchanged bar below full plays nothing.
		if(pickupColor == PickupColor.None || colorAmount == 0)
		{
			p.PlaySound(pickupSound);
		}
		else if(currColorAmount == 1)
		{
			p.PlaySound(CollectableGenerator.colorPickupSound3);
		}
		else if(oldColorAmount > currColorAmount)
		{
			p.PlaySound(CollectableGenerator.colorPickupResetSound);
		}
		else if(oldColorAmount < currColorAmount)
		{
			p.PlaySound(oldColorAmount == 0 ? CollectableGenerator.colorPickupSound1 : CollectableGenerator.colorPickupSound2);
		}
		
		// no longer need the powerup
		DestroyPowerup(true);
	}

	public bool relativeHealth = true;

	public bool multiplyCoins = true;

	// invincible boost - for speed alteration (which is not boost), use invincibleBoost = false
	public bool invincibleBoost = true;

	public bool addBoost = true;
	public AudioClip pickupSound;

	/**
	 * this function may be called from outside (and will tell the generator that the powerup has ended)
	 */
	public void DestroyPowerup(bool wasPickedUp, bool tellGenerator = true)
	{
		// Set before the generator is told, and it also stops a second trigger from applying the
		// effects again.
		pickedUp = wasPickedUp;
		
		if(tellGenerator && myGenerator)
		{
			myGenerator.SendMessage("PowerupEnded", this);
		}
		
		Transform effects = wasPickedUp ? pickupPFX : notPickedUpPFX;
		
		// The 0.2 s delay lets the effects spawn from this position. Disabling stops Update from
		// counting the lifetime down again.
		Destroy(this.gameObject, 0.2f);
		if(effects)
		{
			Transform newEffects = (Transform)Instantiate(effects, transform.position, transform.rotation);
			// The effect prefab needs a ParticleSystem in its children.
			newEffects.GetComponentInChildren<ParticleSystem>().startColor = pfxStartColor;
		}
		
		this.enabled = false;
	}

	public Color pfxStartColor;
}
