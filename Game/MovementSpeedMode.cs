using UnityEngine;
using System;

/// <summary>
/// Class containing all the logic about speed behaviour of ai-controlled ship and nitro
/// </summary>
[Serializable]
public class MovementSpeedMode
{
    #region Settings

    /// <summary>
    /// Enumeration of movement types
    /// </summary>
	public enum MovementType { JUMP_NITRO, NORMAL, SPEEDUP, NITRO }

    /// <summary>
    /// Delegate for the event handler when something changes nitro amount
    /// </summary>
    /// <param name="amount">The amount of nitros left</param>
    public delegate void NitroAmountHandler(int amount);

    /// <summary>
    /// Delegate for the event handler when movement type changes
    /// </summary>
    /// <param name="movement">New movement type</param>
    public delegate void MovementChangeHandler(MovementType movement);

    /// <summary>
    /// Handler for the event when movement type changes
    /// </summary>
    public MovementChangeHandler MovementChangeEvent;

    /// <summary>
    /// Handler for the event when something changes nitro amount
    /// </summary>
    public NitroAmountHandler NitroAmountEvent;

    /// <summary>
    /// When set, this maps the raw max speed to the one actually used, and its result is floored at
    /// 30.
    /// </summary>
    public Func<float, float> MaxSpeedModifier;

    public ParticleSystem[] nitroStartEffect;

    #endregion
    
    #region Public fields

    public float acceleration = 1.5f;
    public Movement parent;
    public float maxSpeed = 200;
    public float maxTriggerSpeed = 250;
    public float maxNitroSpeed = 300;
    public float speedDecreaseMultiplier = 1.2f;
    public float nitroTime = 5;
    public float deaccelerateMultiplayer = 0.1f;
    public ParticleRenderer[] engineEffect;
    public TrailRenderer[] speedEffect;

	public MovementType movementType = MovementType.NORMAL;

    [HideInInspector]
    public float ActualCurrentMaxSpeed;

	#region Audio

	public AudioClip normalEngine, nitroStart, nitroEnd, nitroEngine, speedupStart;

	#endregion

	#endregion

	#region Private fields

	/// <summary>
	/// Starts far from any real speed so the first read of CurrentMaxSpeed always computes the
	/// cached value.
	/// </summary>
	private float _actualCurrentMaxSpeedCache = -1000;
	private float _modifiedActualCurrentMaxCache;
	private int nitros;
	protected float currentAcceleration;
    protected float currentSpeed;
    private int engineEffectSize = 4, engineEffectScale = 4;
    private float accelerationValue = 1;
    private float currentAccelerationMod = 1;

	#endregion

	#region Movement type functions

    /// <summary>
    /// Property which goes as the current number of nitros
    /// </summary>
    public int Nitros
    {
        get
        {
            return nitros;
        }
        set
        {
            nitros = value;
            
            //Call the event
            if (NitroAmountEvent != null)
            {
                NitroAmountEvent(nitros);
            }
        }
    }

    /// <summary>
    /// Property which gets current movement type, sends event when setting new
    /// </summary>
    public MovementType MType
    {
        get
        {
            return movementType;
        }
        protected set
        {
            movementType = value;

            //Call the event
            if (MovementChangeEvent != null)
            {
                MovementChangeEvent(movementType);
            }
        }
    }

    /// <summary>
    /// Property which goes as the amount of time nitro can be used
    /// </summary>
    public float NitroTime
    {
        get
        {
            return nitroTime;
        }
    }

    /// <summary>
    /// Property which goes as the current acceleration
    /// </summary>
    public float CurrentAcceleration
    {
        get
        {
            return currentAcceleration;
        }
    }

	/// <summary>
	/// Property which goes as the current max speed
	/// </summary>
	public float CurrentMaxSpeed
	{
		get
		{
			// The modifier runs only when the raw max speed changes or is set, so it is not called
			// on every read.
			if (_actualCurrentMaxSpeedCache != ActualCurrentMaxSpeed)
			{
				_actualCurrentMaxSpeedCache = ActualCurrentMaxSpeed;

				if (MaxSpeedModifier != null)
				{
					_modifiedActualCurrentMaxCache = MaxSpeedModifier(ActualCurrentMaxSpeed);
					// Whatever the modifier returns, the max speed never drops below 30.
					_modifiedActualCurrentMaxCache = Mathf.Max(30, _modifiedActualCurrentMaxCache);
				}
				else
				{
					_modifiedActualCurrentMaxCache = ActualCurrentMaxSpeed;
				}
			}
			return _modifiedActualCurrentMaxCache;
		}
		// Only the raw value is stored; the modified value is worked out on the next read.
		set
		{
			ActualCurrentMaxSpeed = value;
			_actualCurrentMaxSpeedCache = -1000;
		}
	}

    /// <summary>
    /// Property which goes as the current speed
    /// </summary>
    public float CurrentSpeed
    {
        get
        {
            return currentSpeed;
        }
        set
        {
            currentSpeed = value;

            foreach (ParticleRenderer effect in engineEffect)
            {
                // Engine particle length and velocity follow speed, scaled by the current mode's
                // effect factors.
                effect.lengthScale = currentSpeed * engineEffectSize;
                effect.velocityScale = currentSpeed * engineEffectScale;
            }
        }
    }
	#endregion

	#region Public functions

    /// <summary>
    /// Players get the "_2d" sound variants and others the positional ones; a clip is replaced only
    /// when the pool returns one.
    /// </summary>
    public void init(bool isPlayer)
    {
        AudioClip temp = null;
        if (!isPlayer)
            temp = PoolManager.Instance.getSound("engines");
        else
            temp = PoolManager.Instance.getSound("engines_2d");
        if (temp != null)
            normalEngine = temp;

        if (!isPlayer)
            temp = PoolManager.Instance.getSound("nitro_start");
        else
            temp = PoolManager.Instance.getSound("nitro_start_2d");
        if (temp != null)
            nitroStart = temp;

        if (!isPlayer)
            temp = PoolManager.Instance.getSound("nitro_loop");
        else
            temp = PoolManager.Instance.getSound("nitro_loop_2d");
        if (temp != null)
            nitroEngine = temp;

        if (!isPlayer)
            temp = PoolManager.Instance.getSound("nitro_end");
        else
            temp = PoolManager.Instance.getSound("nitro_end_2d");
        if (temp != null)
            nitroEnd = temp;

        // Speed-up has a single variant for players and others alike.
        temp = PoolManager.Instance.getSound("speed_up");
        if (temp != null)
            speedupStart = temp;
    }

	
    /// <summary>
    /// Tells if nitro is available
    /// </summary>
    /// <returns></returns>
    public bool nitro()
    {
        // Nitro is refused while a nitro of either kind is running, so one charge cannot stack
        // onto another.
        if (Nitros > 0 && movementType != MovementType.NITRO && movementType != MovementType.JUMP_NITRO)
        {
            // The property setter raises NitroAmountEvent with the new count.
            Nitros--;
            DoNitro();
			return true;
        }

		return false;
    }

    /// <summary>
    /// Does nitro
    /// </summary>
    public void DoNitro()
    {
        // The max speed is set before the mode changes, so listeners of the change event see the
        // nitro limit.
        CurrentMaxSpeed = maxNitroSpeed;
        MType = MovementType.NITRO;
        
        engineEffectSize = 8;
        engineEffectScale = 8;
        
        foreach (ParticleSystem effect in nitroStartEffect)
            effect.Play();

        foreach (TrailRenderer effect in speedEffect)
            effect.time = 0.4f;

        PlayNitro();
    }

    /// <summary>
    /// Plays the nitro sound
    /// </summary>
    protected void PlayNitro()
    {
        //Play nitro engines
        parent.parent.playSingleSound(nitroStart, PoolManager.Instance.effectsVol);
        parent.parent.playEngineSound(nitroEngine, PoolManager.Instance.engineLoopVol);
    }

    /// <summary>
    /// Ends the nitro and sets movement type to normal
    /// </summary>
    public void nitroEnding()
    {
        // A jump nitro is ended by JumpNitroEnd instead, so an ordinary nitro ending leaves it
        // running.
        if (movementType != MovementType.JUMP_NITRO)
        {
            normalSpeed();
            parent.parent.playSingleSound(nitroEnd, PoolManager.Instance.effectsVol);
        }
    }

    /// <summary>
    /// Does the nitro jump
    /// </summary>
    public void JumpNitro()
    {
        CurrentMaxSpeed = maxNitroSpeed;
        MType = MovementType.JUMP_NITRO;
        
        engineEffectSize = 8;
        engineEffectScale = 8;
        
        foreach (ParticleSystem effect in nitroStartEffect)
            effect.Play();

        foreach (TrailRenderer effect in speedEffect)
            effect.time = 0.4f;

        PlayNitro();
        // PlayNitro has already played the start clip, so here it plays a second time.
        parent.parent.playSingleSound(nitroStart, PoolManager.Instance.effectsVol);
    }

    /// <summary>
    /// Ends the jump nitro
    /// </summary>
    public void JumpNitroEnd()
    {
        normalSpeed();
        parent.parent.playSingleSound(nitroEnd, PoolManager.Instance.effectsVol);
        parent.parent.playEngineSound(normalEngine, PoolManager.Instance.engineLoopVol);
    }
	#endregion

	#region Speed-up movement functions

    /// <summary>
    /// Switches to speedup mode, increasing maximum available speed
    /// </summary>
    public void speedUp(bool allowBraking)
    {
        // Speed-up applies only from normal mode and never overrides either nitro.
        if (movementType == MovementType.NORMAL)
        {
            CurrentMaxSpeed = maxTriggerSpeed;

            engineEffectSize = 6;
            engineEffectScale = 7;
            foreach (TrailRenderer effect in speedEffect)
                effect.time = 0.1f;

            MType = MovementType.SPEEDUP;

            if (parent.parent.isPlayer)
                parent.parent.playSingleSound(speedupStart, PoolManager.Instance.effectsVol);
        }
    }

    /// <summary>
    /// Ends the speedup mode
    /// </summary>
    public void speedUpEnd()
    {
        if (movementType == MovementType.SPEEDUP)
        {
            normalSpeed();
        }
    }

    /// <summary>
    /// Goes back to normal speed
    /// </summary>
    public void normalSpeed()
    {
        // Raw max speed and acceleration go back to their configured base values.
        CurrentMaxSpeed = maxSpeed;
        currentAcceleration = acceleration;
        
        engineEffectSize = 4;
        engineEffectScale = 4;

        foreach (TrailRenderer effect in speedEffect)
            effect.time = 0;

        MType = MovementType.NORMAL;

        // Sound is skipped when there is no parent.
        if (parent != null)
            parent.parent.playEngineSound(normalEngine, PoolManager.Instance.engineLoopVol);
    }
    
    /// <summary>
    /// Decreases the speed
    /// </summary>
    public void drag()
    {
        // Speed is a 0 to 1 fraction; dragging divides it but keeps it at least 0.5, e.g. 0.9 /
        // 1.2 = 0.75.
        CurrentSpeed = Mathf.Clamp(CurrentSpeed / speedDecreaseMultiplier, 0.5f, 1);
    }

    /// <summary>
    /// Increases the speed
    /// </summary>
    public void accelerate(float vertical)
    {
        // Without manual acceleration the speed always eases toward full (1).
        accelerationValue = 1;
        currentAccelerationMod = currentAcceleration;

        if (GameManager.Instance.settings.ManualAcceleration)
        {
            if (movementType == MovementType.NORMAL)
            {
                accelerationValue = vertical;
                // Releasing the throttle in normal mode slows easing by deaccelerateMultiplayer,
                // e.g. 1.5 * 0.1 = 0.15.
                if (vertical < 0.1f)
                    currentAccelerationMod *= deaccelerateMultiplayer;
            }
            else
                currentAccelerationMod *= 2;
        }

        // Lerp moves speed toward the target by deltaTime times the acceleration factor each
        // frame.
        CurrentSpeed = Mathf.Lerp(CurrentSpeed, accelerationValue, Time.deltaTime * currentAccelerationMod);
    }

	#endregion

	#region Brake movement functions

    /// <summary>
    /// Brakes down the speed
    /// </summary>
    public void brake()
    {
        if (movementType != MovementType.SPEEDUP)
            CurrentSpeed = Mathf.Clamp(CurrentSpeed / speedDecreaseMultiplier, 0.01f, 1);
    }
	#endregion
}
