/*
 * Runs hover-ship physics. Each FixedUpdate casts a ray down the smoothed ground normal against
 * objects tagged Ground on layer 9. It eases the ground normal and a predicted up vector toward
 * the surface, then applies thrust, steering torque, upright torque and a correction force toward
 * Direction. Speed values come from the MovementSpeedMode `mode`, which also receives the
 * accelerate, brake, speed-up and nitro calls. jump swaps the hover height, floating weight and
 * stability between a ground set and a jump set. Collisions with anything not tagged Ground raise
 * ColisionEnter, play sparks and sounds, end a speed-up and apply drag. Reset runs in Awake;
 * InitAudio needs parent to be set.
 */
using System;
using System.Collections;
using UnityEngine;

public class Movement : MonoBehaviour {
    public delegate void JumpHandler(bool isJumping);
    /// <summary>
    /// Raised by the IsJumping setter with the new value whenever it is assigned, even if the value
    /// does not change.
    /// </summary>
    public JumpHandler OnJumpEvent;

    public ModelFloatingAnimation modelAnimation;
    /// <summary>
    /// Supplies CurrentSpeed and CurrentMaxSpeed for thrust in FixedUpdate. InitAudio links it back
    /// to this component and initialises it.
    /// </summary>
    public MovementSpeedMode mode;

    public ParticleSystem ColideWithBorderParticleEffect;

    public event EventHandler<ColisionEventArgs> ColisionEnter;
	public AudioClip ColideWithShipSound;
	public AudioClip ColideWithBorderSound;

	public AudioClip WindSound;

    /// <summary>
    /// Duration used by NitroStart.
    /// </summary>
    public float StartNitroTime { get; set; }
    
	#region members

	// static
	private static float FORWARD_FORCE_WEIGHT = 125;
	
	
	
	// editor
	public float turning = 5f;
	/// <summary>
	/// Target distance from the ground while not jumping; FixedUpdate measures the ray hit distance
	/// against this or against jumpFloatingHeight.
	/// </summary>
	public float floatingHeight = 1.5f;
    public float jumpFloatingHeight = 3f;
	/// <summary>
	/// Seconds of look-ahead used to predict the up vector from the angular velocity.
	/// </summary>
	public float stability = 0.05f;

	// protected	
	protected float normalInertia = 0.7f;
	/// <summary>
	/// Blend factor applied to the height error in FixedUpdate.
	/// </summary>
	protected float hightInertia = 0.8f;
	/// <summary>
	/// Coefficient of speed^2.5 used for the speed-dependent smoothing factor in FixedUpdate.
	/// </summary>
	protected float predictedInertia = 0.00001f;

	protected float correctionMultiplier = 30f;	// Мультипликатор вектора который тянет корабль к точке(когда на земле)
	protected float jumpCorrectionMultiplier = 10f;
	protected string groundTag = "Ground";
	protected float floatingForceMultiplier = 100f;// Сила поддержки корабля над землей(1-низкий полет 10-средний 100-высокий)
	protected float jumpFloatingForceMultipier = 20f; // Сила поддержки корабля над землей в момент когда при прыжке
	protected float stabilityForceMultiplier = 25f;// Сила тормежения вращения корабля
	protected float jumpStabilityForceMultiplier = 10f;
	protected float engineForceMultiplier = 3f;// Мултипликатор сил двигателей
	
	protected bool isJumping;
    protected float currentFloatingHeight;
    /// <summary>
    /// Weight of the floating force when it is mixed into the thrust direction. jump sets it to
    /// floatingForceMultiplier on the ground and jumpFloatingForceMultipier in the air.
    /// </summary>
    protected float floatingForceWeight;
    protected float currentStabilityForceMultiplier;

	protected Vector3 forwardDirection;
	protected Vector3 forwardForce;
	protected Vector3 turningForce;
	protected Vector3 floatingForce;
	protected Vector3 torqueVector;
	protected Vector3 predictedUp;
	/// <summary>
	/// Smoothed, not freshly sampled, and also used as the ray direction, so the probe follows the
	/// surface as it curves.
	/// </summary>
	public Vector3 groundNormal;
	protected Vector3 correctionVector;
	protected Vector3 direction;
	
	protected float maxSpeed;

    private bool forcePositionMode = false;

	public RaycastHit hit;
	public bool debug = false;
	
	/// <summary>
	/// Cleared by speedUp(false) and restored by speedUpEnd; braking checks it first.
	/// </summary>
	private bool brakesAreAllowed = true; // Not allow brakes on Speedup

    public float DirectionDisplacement = 0f; // temporary for androids, for shorter spline distance
	#endregion



    #region properties

    /// <summary>
    /// When true, FixedUpdate adds no forces and no correction, and it clears turningForce.
    /// </summary>
    public bool ForcePositionMode {
        get { return forcePositionMode; }
        set { forcePositionMode = value; }
    }

	public bool IsJumping {
		get { return isJumping; }
		set {
			this.isJumping = value;

			if (OnJumpEvent != null)
				OnJumpEvent(value);
		}
	}
	
	public bool CanBrake() {
		return brakesAreAllowed;
	}

	public Vector3 Direction {
        get { return direction; }
        // The stored target is shifted along the ship's right axis at the moment of assignment.
        // Example: DirectionDisplacement 2 moves it 2 units to the right.
        set { direction = value + this.transform.right * DirectionDisplacement; }
    }

	/// <summary>
	/// Start point of the segment toward Direction; turn measures alignment along Origin to
	/// Direction.
	/// </summary>
	public Vector3 Origin { get; set;}
	
	public float CorrectionMultiplier { get { return correctionMultiplier; } set{ correctionMultiplier = value; } }
    public Vector3 ForwardDirection { get { return forwardDirection; } }
	/// <summary>
	/// Stores half of the assigned value. Example: 100 becomes 50. Reset assigns mode.maxSpeed
	/// here.
	/// </summary>
	public float MaxSpeed { get { return maxSpeed; } set { maxSpeed = value/2; } }

    public Ship parent;

	#endregion
	private void Awake()
	{		
        Reset();
	}
	void Start ()
	{						
        Energy energy = this.GetComponent<Energy>();

        if (energy != null)
        {
            // The border sparks stop when health reaches 0 while ForceHPMode is off.
            energy.OnHealthEvent += delegate(int currentHP) 
            {
                if (currentHP == 0 && !energy.ForceHPMode)
                {
                    this.ColideWithBorderParticleEffect.Stop();
                }
            };
        }
	}
	
	/// <summary>
	/// For each clip, a player gets the 2D variant and others get the positional one. A clip is
	/// replaced only when the pool returns one. This ends by initialising mode, so it must run
	/// after parent is assigned.
	/// </summary>
	public void InitAudio(){
		AudioClip sound = null;
		
		//ColideWithBorderSound
		if(!parent.isPlayer){
			sound = PoolManager.Instance.getSound("wall_hit", true);
		} else {
			sound = PoolManager.Instance.getSound("wall_hit_2d", true);
		}
		
		if(sound!=null){
			this.ColideWithBorderSound = sound;
		}
		
		//ColideWithShipSound
		if(!parent.isPlayer){
			sound = PoolManager.Instance.getSound("ship_hit", true);
		} else {
			sound = PoolManager.Instance.getSound("ship_hit_2d", true);
		}
		
		if(sound!=null){
			this.ColideWithShipSound = sound;
		}
		
		if(parent.isPlayer){
			sound = PoolManager.Instance.getSound("wind", true);
		}
		if(sound!=null){
			this.WindSound = sound;
		}
		
		mode.parent = this;
		mode.init(parent.isPlayer);
	}
	
	void OnDestroy(){
	}

    protected virtual void OnColisionEnter(ColisionEventArgs e)
    {
        if (ColisionEnter != null)
            ColisionEnter(this, e);
    }

	// Дискретная часть физики корабля(вычисление сил)
	void FixedUpdate ()
	{
		float p_height = 0;
		// Bit 9 only, so the ground probe sees only objects on layer 9.
		int layerMask = 1 << 9;
			
		if (Physics.Raycast(transform.position, -groundNormal, out hit, 20, layerMask))
		{
			if(hit.transform.tag == this.groundTag)
			{
				// Example: at speed 10, 10^2.5 ≈ 316, times 0.00001 gives 0.003, clamped up to
				// 0.09. At speed 40 it gives ≈ 0.10, and at speed 100 it gives 1.0, clamped to
				// 0.8. Faster ships follow surface changes more quickly.
				float influence = Mathf.Clamp( this.predictedInertia*Mathf.Pow(this.rigidbody.velocity.magnitude,2.5f),0.09f,0.8f);

				Vector3 lastGroundNormal = groundNormal;
				// Moves the stored normal a fraction `influence` of the way toward the hit normal;
				// the result is not renormalised.
				groundNormal = lastGroundNormal-(lastGroundNormal-hit.normal)*influence; 
				

				
				
				
				float lastP_height = p_height;
				p_height = (currentFloatingHeight - hit.distance)/currentFloatingHeight;				
				// p_height was reset to 0 above, so this reduces to 0.8 times the raw error.
				// Example: height 1.5 and hit distance 1.0 give 0.333, then 0.267. The value is
				// positive below the target height and negative above it.
				p_height = lastP_height-(lastP_height-p_height)*hightInertia;
								
				// Forward along the surface: perpendicular to both the ship's right axis and the
				// ground normal. With no ground hit this keeps its last value.
				forwardDirection = Vector3.Cross(transform.right, groundNormal);
                
				
				Vector3 lastPredicted = predictedUp;
				// Rotates the current up vector by the angle it would turn in `stability` seconds
				// at the current angular velocity, then blends that with the previous prediction.
				predictedUp = Quaternion.AngleAxis(this.rigidbody.angularVelocity.magnitude * Mathf.Rad2Deg * stability, this.rigidbody.angularVelocity) * this.transform.up;
				predictedUp = lastPredicted -( lastPredicted- predictedUp )*influence;
				
				// Torque that turns the predicted up vector toward the ground normal, so the ship
				// levels with the surface before it overshoots.
				torqueVector = Vector3.Cross(predictedUp, groundNormal);
				

			}			
			else
			{
                forwardForce = this.transform.forward;
			}
		}
		else
		{
            forwardForce = this.transform.forward;
		}
		
		// With no ground hit, p_height stays 0 and there is no floating component.
		floatingForce = groundNormal*p_height;

        // Hover is folded into the thrust direction, and magnitude depends only on speed. Example:
        // with weight 100 and p_height 0.267, the floating part is 26.7 against 125 forward, which
        // tilts thrust about 12° toward the normal.
        forwardForce = (forwardDirection * FORWARD_FORCE_WEIGHT + floatingForce * floatingForceWeight).normalized * this.mode.CurrentSpeed * mode.CurrentMaxSpeed * this.engineForceMultiplier;

		if(!ForcePositionMode)
		{
			this.rigidbody.AddForce(forwardForce, ForceMode.Force);
			this.rigidbody.AddTorque(turningForce, ForceMode.Force);
			this.rigidbody.AddTorque(torqueVector * this.currentStabilityForceMultiplier * this.engineForceMultiplier, ForceMode.Force);
		}
		else
		{
			turningForce = Vector3.zero;
		}
		
		#region correction
		if(!debug && !ForcePositionMode)
		{			
			// Pull toward Direction is weaker in the air (jumpCorrectionMultiplier) than on the
			// ground.
			float correctMult = this.CorrectionMultiplier;
			if(this.isJumping)
			{
				correctMult = this.jumpCorrectionMultiplier;
			}
			
	        // Keeps only the sideways (right-axis) part of the difference between the heading to
	        // Direction and the current forward.
	        this.correctionVector = this.transform.forward + Vector3.Project((this.direction - this.transform.position).normalized - this.transform.forward, this.transform.right);
     	    // Applied one unit ahead along the thrust, so it yaws the nose toward Direction as
     	    // well as pushing the ship sideways.
     	    this.rigidbody.AddForceAtPosition(this.correctionVector * correctMult,this.transform.position + forwardForce.normalized, ForceMode.Force);	// тянем в сторону от центра инерции
		}
		#endregion

	}
	
    void OnCollisionEnter(Collision other)
    {
        if (other.transform.tag != this.groundTag)
        {
        	
			// The event is raised for every contact with something not tagged Ground, before the
			// jump check.
			OnColisionEnter(new ColisionEventArgs(other));
			
      	 		if (!this.IsJumping)
	      	  	{
		        	// Anything that is not a ship, mine, rocket or track mine counts as a wall.
		        	if (other.gameObject.GetComponent<Movement>() == null && other.gameObject.GetComponent<Mine>() == null && other.gameObject.GetComponent<Rocket>() == null && other.gameObject.GetComponent<TrackMine>() == null)
		        	{
			        	this.ColideWithBorderParticleEffect.Play();
			        	this.ColideWithBorderParticleEffect.transform.parent.position = other.contacts[0].point;
			        	PlayColideWithBorderSound(true);
			        		
						Vector3 colidingVelocity = this.rigidbody.velocity;
						colidingVelocity.y = 0;
						
					
						// Only horizontal velocity into the contact normal counts, scaled down as
						// the normal tilts toward the ship's up axis. Example: 20 m/s straight
						// into a vertical wall gives 20; a floor-like normal gives 0.
						float collisionPower = Mathf.Abs(Vector3.Dot(colidingVelocity, other.contacts[0].normal)) * (1 - Mathf.Abs(Vector3.Dot(this.transform.up, other.contacts[0].normal)));
						if ( parent.isPlayer && collisionPower > GameManager.Instance.CurrentModel.RaceRules.Player.Cam.vMinColisionSpeed )
					        GameManager.Instance.CurrentModel.RaceRules.Player.Cam.SetHitEffect();
			        	
		        	}
		        	
	                if (other.gameObject.GetComponent<Movement>() != null)
	                {
                        PlayColideWithShipSound();
                        if (parent.isPlayer)
                            GameManager.Instance.CurrentModel.RaceRules.Player.Cam.SetHitEffect();
	                    // When the other ship lies behind along ForwardDirection, the method
	                    // returns here, skipping the speed-up end and drag below.
	                    if (Vector3.Dot(this.ForwardDirection, other.transform.position - this.transform.position) < 0)
	                    {
	                    	return;
	                    }
	                }

					if (other.gameObject.GetComponent<Rocket>() != null && parent.isPlayer)
	                {
                        GameManager.Instance.CurrentModel.RaceRules.Player.Cam.SetHitEffect();
	                }

	            }
	            
        	// While jumping, the steps above are skipped, but any non-ground contact still ends a
        	// speed-up and applies drag.
        	if (this.mode.MType == MovementSpeedMode.MovementType.SPEEDUP)
            {
                this.speedUpEnd();
            }
            this.mode.drag();
        }
	}
    
    /// <summary>
    /// Ends both the spark emitter and the looping wall sound that OnCollisionEnter started.
    /// </summary>
    void OnCollisionExit(Collision other)
    {
        if (other.transform.tag != this.groundTag)
        {
        	this.ColideWithBorderParticleEffect.Stop();
        	PlayColideWithBorderSound(false);
        }
    }
    
    #region sfx
    
	private void PlayColideWithShipSound()
	{	
		parent.playSingleSound(ColideWithShipSound ,PoolManager.Instance.collisionVol);
	}
	
	private void PlayColideWithBorderSound(bool play)
	{	
		if(play){
			parent.playLoopSound(ColideWithBorderSound, PoolManager.Instance.collisionWallVol);
		} else {
			parent.stopLoopSound(ColideWithBorderSound);
		}
	}
	#endregion
       
    void OnCollisionStay(Collision other)
    {
        if (other.transform.tag != this.groundTag)
        {
        	// Runs every physics step during contact: the emitter is stopped, drag is applied
        	// again and the emitter follows the first contact point.
        	this.ColideWithBorderParticleEffect.Stop();
        	
            this.mode.drag();
        	this.ColideWithBorderParticleEffect.transform.parent.position = other.contacts[0].point;
        }
    }
    	
    public void moveForward(float vertical)
	{
		this.mode.accelerate(vertical);
	}
	
    /// <summary>
    /// Has no effect during a brake-free speed-up. The ship still leaves speed-up in the air, but
    /// actual braking happens only on the ground.
    /// </summary>
    public void braking()
	{
		if(brakesAreAllowed){
			this.speedUpEnd();
			if(!isJumping)
			{
				this.mode.brake();
			}			
		}
	}

    public void turn(float horizontal)
	{
		// Steering weakens as the ship turns away from the path. Example: 60° off gives cos 0.5,
		// squared to 0.25; facing more than 90° away gives 0. In debug the factor is fixed at 1.
		float steeringFactor =  debug?1:Mathf.Pow(Mathf.Clamp01(Vector3.Dot((Direction-Origin).normalized,ForwardDirection.normalized)),2);

        // Torque about the ground normal. It is stored here and applied in FixedUpdate unless
        // ForcePositionMode is set.
        this.turningForce = groundNormal* ( this.engineForceMultiplier*turning*horizontal*steeringFactor );
		modelAnimation.Tilt = horizontal;
	}
	
	public void jump(bool isJumping)
	{
        // Goes through the property so OnJumpEvent fires.
        this.IsJumping = isJumping;
        modelAnimation.jumping(isJumping);
        if (isJumping)
		{
            // Swaps in the jump parameter set: weaker floating weight, weaker stabilisation and a
            // higher target height.
            this.floatingForceWeight = this.jumpFloatingForceMultipier;
			this.currentStabilityForceMultiplier = this.jumpStabilityForceMultiplier;	
            this.currentFloatingHeight = this.jumpFloatingHeight;
			//play sound			
			if(this.parent.isPlayer)
				this.parent.playLoopSound(this.WindSound, PoolManager.Instance.effectsVol);
		}
		else
		{
			this.floatingForceWeight = this.floatingForceMultiplier;
			this.currentStabilityForceMultiplier = this.stabilityForceMultiplier;
            this.currentFloatingHeight = this.floatingHeight;
			if(this.parent != null && this.parent.isPlayer)
				this.parent.stopLoopSound(this.WindSound);
		}
	}
	
	public void nitro(){		
       // The end timer starts only when mode.nitro() returns true.
       if (this.mode.nitro())
            StartCoroutine(nitroing());
	}

    /// <summary>
    /// Starts the same end timer as nitro without asking mode first; the time argument is not read.
    /// </summary>
    private void StartWithNitro(float time)
    {
        StartCoroutine(nitroing());
    }

	/// <summary>
	/// Passing false makes braking ignore brake input until speedUpEnd.
	/// </summary>
	public void speedUp(bool brakesAllowed)
	{
		brakesAreAllowed = brakesAllowed;
        this.mode.speedUp(brakesAllowed);
    }
    
    public void speedUpEnd()
    {
    	brakesAreAllowed = true;
        this.mode.speedUpEnd();
    }

	public void normalSpeed()
	{
	    this.mode.normalSpeed();
	}
	
	public void engineSoundRestart(){
		parent.playEngineSound(this.mode.normalEngine, PoolManager.Instance.engineLoopVol);
	}
	
	/// <summary>
	/// Runs from Awake, so rigidbody and mode must already be present. normalSpeed and jump(false)
	/// load the ground parameter set.
	/// </summary>
	public void Reset()
	{
        this.groundNormal = this.transform.up;
        this.predictedUp = Quaternion.AngleAxis(this.rigidbody.angularVelocity.magnitude * Mathf.Rad2Deg * stability, this.rigidbody.angularVelocity) * this.transform.up;
        this.forwardForce = this.transform.forward;
		this.correctionVector = Vector3.zero;
       
		this.normalSpeed();
        this.jump(false);
		// This is assigned after jump(false), so it affects only later jumps.
		this.jumpFloatingForceMultipier = floatingForceMultiplier / 5;
		
		// DirectionTriggerMaker being present and enabled turns on debug, which skips correction
		// and fixes the steering factor at 1.
		if(this.GetComponent<DirectionTriggerMaker>() != null &&  this.GetComponent<DirectionTriggerMaker>().enabled)
		{
			debug = true;
		}
		
		MaxSpeed = this.mode.maxSpeed;
        // Velocity is zeroed only for non-kinematic bodies.
        if (this.rigidbody.isKinematic == false)
        {
            this.rigidbody.velocity = Vector3.zero;
        }

	}

    /// <summary>
    /// Ends nitro after mode.NitroTime seconds.
    /// </summary>
    private IEnumerator nitroing()
    {
        yield return new WaitForSeconds(this.mode.NitroTime);
        this.mode.nitroEnding();
    }

    public void NitroStart() {
        StartCoroutine(NitroingOnStart(this.StartNitroTime));
    }

    /// <summary>
    /// Starts nitro without checking mode.nitro(), then ends it after nitroingTime seconds.
    /// </summary>
    private IEnumerator NitroingOnStart(float nitroingTime) {
        this.mode.DoNitro();
        yield return new WaitForSeconds(nitroingTime);
        this.mode.nitroEnding();
    }

}
