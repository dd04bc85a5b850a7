/*
 * Player character state: health, shield points, timed shield, boost with invincibility, and a
 * post-hit recovery window. Other objects call BoostForSeconds, TakeDamage, Heal, AddShield and
 * AddShieldTime; Update counts boostTime and shieldTime down and fades the visuals, while Invoke
 * timers run EndBoost, EndInvincibility and EndRecovery. The static Instance is set in Start, and
 * GameManager.Instance must exist for Update and the boost methods. Every state change is mirrored
 * into Animator parameters, particle systems and the camera's "Bloom" flag.
 */
using UnityEngine;

public class Protagonist : MonoBehaviour
{
    public ParticleSystem glowPFX;
    public ParticleSystem trailPFX;

    public ParticleSystem shieldPFX;
    public ParticleSystem hurtPFX;
    public ParticleSystem shieldHitPFX;
    public ParticleSystem boostPFX;

    public Color regularGlow;
    public Color boostGlow;

    public Renderer playerRenderer;

    public float boostSpeedFactor = 1.5f;
    public float recoveryTime = 0.5f;

    public int startHealth = 30;
    public int maxHealth = 30;
    public int maxShield = 10;

    /// <summary>
    /// Both are difficulty modifiers: the first halves damage reaching health, the second shrinks
    /// maximum health and shield in ApplyUpgrades and halves overshield bonuses.
    /// </summary>
    public bool takeHalfDamage = false;
    public bool halfMaxHealth = false;

    [SerializeField]
    private Animator animator;

    public Transform deathPFX;
    public PlayerSounds soundFX;
    public AudioSource soundPlayer;

    /// <summary>
    /// Assigned in Start, so code that reads it earlier in the frame order finds it unset.
    /// </summary>
    public static Protagonist Instance;

    public int health { get; private set; }
    public int shield { get; private set; }
    public bool isInvincible { get; private set; }
    public bool isBoosting { get; private set; }
    public bool recovering { get; private set; }
    public float boostTime { get; private set; }
    public float shieldTime { get; private set; }

    private int cylSpin = 0;
    public int cylinderSpin
    {
        get
        {
            return cylSpin;
        }
        set
        {
            // Writes the animator only on a real change, so setting the same value repeatedly
            // costs nothing.
            if(cylSpin == value)
            {
                return;
            }

            cylSpin = value;
            animator.SetInteger("Cylinder turn", value);
        }
    }

    private float startSize;
    private float timeInRecovery = 0f;
    /// <summary>
    /// Zero means "not yet computed"; BoostForSeconds fills it on its first call and keeps it from
    /// then on.
    /// </summary>
    private float boostFactor = 0f;

    void Awake()
    {
        boostTime = shieldTime = 0f;
        isInvincible = false;

        // Keeps player sound effects at their own level regardless of AudioListener.volume.
        soundPlayer.ignoreListenerVolume = true;
    }

	void Start()
    {
        Instance = this;
        glowPFX.startColor = trailPFX.startColor = regularGlow;
        startSize = glowPFX.startSize;

        // Never starts above the maximum, e.g. startHealth 40 with maxHealth 30 gives 30.
        health = Mathf.Min(startHealth, maxHealth);
        shield = 0;

        if(animator == null)
        {
            animator = GetComponent<Animator>();
        }
	}
	
	void Update () 
    {
        // Ties animation playback to run speed, e.g. a run speed of 10 plays at normal speed 1.
        animator.speed = GameManager.Instance.currentRunSpeed * 0.1f;

        if(recovering)
        {
            // Flipping every frame makes the player blink while recovering; EndRecovery turns the
            // renderer back on so it never stays hidden.
            playerRenderer.enabled = !playerRenderer.enabled;
        }

        if(boostTime > 0f)
        {
            boostTime -= Time.deltaTime;

            // In the last second of boost, size and color ease back toward normal as boostTime
            // falls, e.g. 0.5 gives 1.3 times startSize; below 0.25 the boost and bloom flags go
            // off.
            if(boostTime < 1f)
            {
                if(boostTime < 0.25f)
                {
                    animator.SetBool("Boost", false);
                    GameManager.Instance.camAnimator.SetBool("Bloom", false);
                }

                glowPFX.startSize = Mathf.Lerp(startSize, startSize * 1.6f, boostTime);
                glowPFX.startColor = trailPFX.startColor = Color.Lerp(regularGlow, boostGlow, boostTime);
            }
        }

        if(shieldTime > 0f)
        {
            shieldTime = Mathf.Max(shieldTime - Time.deltaTime, 0f);

            // Blinks the shield only during its final 1.5 seconds.
            animator.SetBool("Shield blink", shieldTime > 0f && shieldTime < 1.5f);

            // Stops the shield effect only when both timed shield and shield points are gone.
            if(shieldPFX && shieldTime <= 0f && shield <= 0)
            {
                shieldPFX.Stop();

                animator.SetBool("Shield blink", false);
            }
        }
	}

    public void ApplyUpgrades(int healthAmount, int shieldAmount, bool continuing = false)
    {
        // continuing skips the halving, so values passed for a continued game are used as given.
        maxHealth = healthAmount;

        if(!continuing )
        {
            if(halfMaxHealth)
            {
                // Halves and rounds up to a multiple of 10, e.g. 50 gives ceil(2.5) * 10 = 30 and
                // 30 gives 20.
                maxHealth = Mathf.CeilToInt(maxHealth / 20f) * 10;
            }
        }

        // Health is always refilled to the new maximum.
        health = maxHealth;

        maxShield = shieldAmount;

        if(!continuing)
        {
            if(halfMaxHealth)
            {
                maxShield = Mathf.CeilToInt(maxShield / 20f) * 10;
            }
        }
    }

    public void BoostForSeconds(float seconds, bool absolute = false, bool invincible = true)
    {
        if(seconds <= 0f)
        {
            return;
        }

        if(boostFactor == 0f)
        {
            // Later block progress shortens boosts: a factor of 1 or less keeps 1, 2 or more gives
            // 1 / 1.67, so 5 seconds becomes about 3.
            boostFactor = 1f / (1f + Mathf.Clamp01(GameManager.Instance.blockProgressFactor - 1f) * 0.67f);
        }

        seconds *= boostFactor;
        
        // absolute replaces any remaining boost; otherwise the scaled time is added to it.
        boostTime = absolute ? seconds : boostTime + seconds;
        glowPFX.startColor = trailPFX.startColor = boostGlow;
        glowPFX.startSize = startSize * 1.6f;
        isBoosting = true;

        animator.SetBool("Boost", true);
        if(invincible)
        {
            GameManager.Instance.camAnimator.SetBool("Bloom", true);
        }

        if(seconds > 1f)
        {
            CollectableGenerator.destroyAllCollectables = true;
        }
        CollectableGenerator.pauseGeneration = true;

        isInvincible = invincible;

        if(boostPFX && GameManager.Instance.blockProgress < 3f)
        {
            boostPFX.enableEmission = true;
        }

        // Cancelling the pending EndInvincibility from an earlier boost stops it from clearing
        // invincibility in the middle of this one.
        CancelInvoke("EndBoost");
        CancelInvoke("EndInvincibility");

        // Scheduled for the full remaining boostTime, not just the seconds added here.
        Invoke("EndBoost", boostTime);
    }

    public void EndBoost()
    {
        CancelInvoke("EndBoost");

        isBoosting = false;
        CollectableGenerator.pauseGeneration = false;

        // Capping at 1 lets Update's fade-out run for at most one more second after the boost
        // ends.
        boostTime = Mathf.Min(boostTime, 1f);

        // Invincibility outlasts the boost by half a second.
        Invoke("EndInvincibility", 0.5f);

        animator.SetBool("Boost", false);
        GameManager.Instance.camAnimator.SetBool("Bloom", false);

        if(boostPFX)
        {
            boostPFX.enableEmission = false;
        }
    }

    public void Heal(int amount)
    {
        if(amount <= 0)
        {
            return;
        }

        // Caps at maxHealth; non-positive amounts are ignored above.
        health = Mathf.Min(health + amount, maxHealth);
    }

    public void AddShield(int amount, bool overshield = false)
    {
        if(amount <= 0)
        {
            return;
        }

        if(overshield)
        {
            // Sets shield to maxShield plus the bonus and never lowers it, e.g. maxShield 10 and
            // amount 6 gives 16, or 13 with halfMaxHealth.
            shield = Mathf.Max(maxShield + (halfMaxHealth ? amount / 2 : amount), shield);
        }
        else
        {
            // Adds up to maxShield, but an overshield already above the maximum is kept as it is,
            // e.g. shield 15, maximum 10, amount 5 stays 15.
            shield = Mathf.Min(shield + amount, Mathf.Max(shield, maxShield));
        }

        if(shieldPFX)
        {
            shieldPFX.Play();
        }
    }

    public void AddShieldTime(float time, bool setDirect = false)
    {
        if(time <= 0f)
        {
            return;
        }

        shieldTime = setDirect ? time : shieldTime + time;

        if(shieldPFX)
        {
            shieldPFX.Play();
        }
    }

    public DamageTaken TakeDamage(int amount)
    {
        // Each accepted hit starts a recovery window, during which every further hit is ignored
        // and returns None.
        if(isInvincible || recovering || amount <= 0)
        {
            return DamageTaken.None;
        }

        recovering = true;

        DamageTaken damageTaken = DamageTaken.Health;

        // Timed shield absorbs the whole hit; otherwise shield points soak it first.
        if(shieldTime > 0f)
        {
            damageTaken = DamageTaken.Shield;
            amount = 0;
        }
        else if(shield > 0)
        {
            damageTaken = DamageTaken.Shield;

            int originalAmount = amount;

            // E.g. 10 damage against 4 shield leaves 6 damage and 0 shield; 3 damage against 4
            // shield leaves 0 damage and 1 shield.
            amount = Mathf.Max(0, amount - shield);
            shield = Mathf.Max(0, shield - originalAmount);
        }

        if(takeHalfDamage)
        {
            // Truncates toward zero, e.g. 7 becomes 3.
            amount = (int)(amount * 0.5f);
        }

        health = Mathf.Max(0, health - amount);

        CancelInvoke("EndRecovery");
        // Restarts the recovery timer on each accepted hit, including a fatal one.
        Invoke("EndRecovery", recoveryTime);

        if(health <= 0)
        {
            Die();
        }
        else
        {
            PlaySound(soundFX.damage);

            if(damageTaken == DamageTaken.Shield)
            {
                // Shield effect stops only once both shield points and shield time are exhausted.
                if(shieldPFX && shield == 0 && shieldTime <= 0f)
                {
                    shieldPFX.Stop();
                }

                if(shieldHitPFX)
                {
                    shieldHitPFX.Play();
                }
            }

            // Plays only when some damage got through the shield.
            if(hurtPFX && amount > 0)
            {
                hurtPFX.Play();
            }
        }

        return damageTaken;
    }

    public void Turn(TurnTrigger.TurnType turnType)
    {
        // Only the three listed turn types set a trigger; any other value does nothing.
        switch(turnType)
        {
            case TurnTrigger.TurnType.Half_turn:
                animator.SetTrigger("Turn 180");
                break;
            case TurnTrigger.TurnType.Left:
                animator.SetTrigger("Turn left");
                break;
            case TurnTrigger.TurnType.Right:
                animator.SetTrigger("Turn right");
                break;
        }
    }

    private void EndRecovery()
    {
        recovering = false;
        playerRenderer.enabled = true;
    }

    private void EndInvincibility()
    {
        isInvincible = false;
    }

    private void Die()
    {
        GameManager.Instance.PlayerDied();

        if(glowPFX)
        {
            // Reparented so glow and trail remain active after this object is deactivated below,
            // with emission off so existing particles finish.
            glowPFX.transform.parent = transform.parent;
            glowPFX.enableEmission = false;
        }
        if(trailPFX)
        {
            trailPFX.transform.parent = transform.parent;
            trailPFX.enableEmission = false;
        }

        if(boostPFX)
        {
            boostPFX.enableEmission = false;
        }

        if(deathPFX)
        {
            Instantiate(deathPFX, transform.position, transform.rotation);
        }

        PlaySound(soundFX.death);

        gameObject.SetActive(false);
    }

    public void PlaySound(AudioClip soundEffect)
    {
        // Plays only when the "SFX" preference is exactly 1; a missing preference counts as 1.
        if(soundPlayer != null && soundEffect != null && PlayerPrefs.GetInt("SFX", 1) == 1)
        {
            soundPlayer.PlayOneShot(soundEffect);
        }
    }

    /// <summary>
    /// Result of TakeDamage: None when the hit was ignored, Shield when timed shield or shield
    /// points took part of it, Health otherwise.
    /// </summary>
    public enum DamageTaken
    {
        None,
        Shield,
        Health
    }
}
