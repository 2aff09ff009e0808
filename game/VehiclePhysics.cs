/*
 * Moves the car along the road each frame. Update adds to currentSpeed, then FixedUpdate turns
 * that speed, a smoothed steering angle and a zombie pull offset into the rigidbody's velocity and
 * rotation. FixedUpdate then clamps the car to the road half-width. Init supplies the tuning
 * values, and until it runs they are zero and the car never gains speed. Jump,
 * OnMissingRoadEntered and floor collisions toggle isGrounded, which switches motion and rotation
 * between a ground branch and an air branch. Sleep and the two crash methods clear isAwake to stop
 * steering control, and Wakeup and Revive set it again.
 */
using UnityEngine;

public class VehiclePhysics : MonoBehaviour
{
	public Transform[] 		frontWheels;
	public Transform[] 		rearWheels;
	public Transform		body;
	public Transform[]		jumpPositionsLeft;
	public Transform[]		jumpPositionsRight;
	public ParticleSystem	fx_groundHitSparks;
	public FX_AfterBurn[]	fx_afterburns;
	public GameObject[]		fx_beasts;
	public ParticleSystem	fx_craterFire;
	public Trail[]			skidmarkTrails;
	public VehicleSound		vSound;
	
	private float		maxSpeed;
	private float		acceleration;
	private float		turnSpeed;
	private float		maxTurnAngle;
	private float		slowDownFactor;
	private float		shockAbsorbing;
	/// <summary>
	/// Copied from the rigidbody at the start of each FixedUpdate and then replaced by ApplyMotion;
	/// SetInput and the wheel spin read the latest value.
	/// </summary>
	public 	Vector3		velocity;
	private float		steerInput;
	/// <summary>
	/// Forward speed along the steering direction. UpdateSpeed, Slowdown, Revive and a landing
	/// change it.
	/// </summary>
	public 	float		currentSpeed;
	private Vector3		lookDir;
	private float		currentSteering;
	private Vector3		currentRotation;
	private Vector3		currentRotation_body;
	private bool		isAwake;
	private bool		isNitroing;
	private bool		isOutOfFuel;
	public 	bool		isGrounded = true;
	private bool		isAttackingZombies;
	private float		zombiePullForce;
	private GameObject	fx_collisionSparks;
	/// <summary>
	/// Zero means no hide is pending; otherwise it is the time at which Update stops the spark
	/// emitter.
	/// </summary>
	private float		fx_collisionSparks_hideTime;
	/// <summary>
	/// Vertical speed while airborne. Jump sets it and ApplyMotion lowers it by 30 per second.
	/// </summary>
	private float		jumpForce;
	private float		jumpStartTime;
	
	private Transform	tr;
	private Rigidbody	rb;
	private bool		startedEngine;
	private float		skidmarkUpdateTime;
	private float		lastOnGroundStartedTime;
	
	private Vector3		tempPos;
	/// <summary>
	/// Positive values count seconds of near-full steering and negative values count seconds since
	/// it stopped; each change of sign restarts the count at zero.
	/// </summary>
	private float		maxSteerTime;
	private float		xRot;
	/// <summary>
	/// Extra wheel spin while airborne: it starts at the z speed of the first airborne frame and
	/// decays by 3 per second to zero.
	/// </summary>
	private float		wheelRotDamping;
	private Vector3		tempVel;
	
	private float		tZombiePull;
	/// <summary>
	/// Index 0 is the side that pulls toward negative x and index 1 the side that pulls toward
	/// positive x. tZombie holds the time each side went from zero zombies to some, or 0 while that
	/// side is empty.
	/// </summary>
	private int[]		nZombie = new int[2];
	private float[]		tZombie = new float[2];
	
	/// <summary>
	/// Half-width of the road: x is kept within plus or minus this value. Update refreshes it from
	/// the road generator.
	/// </summary>
	private float currentRoadWidth = 6.0f;
	
   void Awake()
   {
		tr = transform;
		rb = rigidbody;
		
		// The spark object exists only when ParticleManager does; roadblock hits in
		// OnCollisionEnter move it and restart it.
		if (ParticleManager.Instance != null)
		{
			fx_collisionSparks = Object.Instantiate(ParticleManager.Instance.particles[(int)ParticleManager.eParticleType.fxCollisionSparks].particleHigh) as GameObject;
			fx_collisionSparks.transform.parent = tr;
			fx_collisionSparks.transform.eulerAngles = new Vector3(0,0,0);
			fx_collisionSparks.SetActive(false);
		}
		
		vSound = GetComponent<VehicleSound>();
		if (vSound != null)
		{
			vSound.Init();
			// OnDestroy removes this handler again.
			vSound.OnShifting += Shifting;
		}		
   }
   
   private void Shifting()
   {
		foreach (FX_AfterBurn a in fx_afterburns)
		{
			// Every gear shift flashes each afterburner for 0.1 seconds.
			a.Enable(0.1f);
		}
   }
   
   public void Sleep()
   {
   		isAwake = false;
		// With isAwake false, FixedUpdate no longer sets the velocity, but CheckConstraint still
		// clamps x.
		rb.velocity = Vector3.zero;
		SPM_Fokozat(false);
		isAttackingZombies = false;
   }
   
   public void Wakeup()
   {
   		isAwake = true;
		
		// The low angular velocity cap keeps collisions from spinning the driving car. The capsule
		// collider is used while driving and the box collider after a crash, and the crash methods
		// swap them back.
		rb.maxAngularVelocity = 0.3f;
		
		rb.useGravity = true;
		tr.gameObject.GetComponent<CapsuleCollider>().enabled = true;
		tr.gameObject.GetComponent<BoxCollider>().enabled = false;
   }
   
   public void SPM_Fokozat(bool nitro)
   {
   		if (nitro)
   		{
   			SoundManager.Instance.Play2DSound(SoundManager.eSounds.Ingame_Beast_Mode_On, tr, 1f, 1f, false);
   		}
   		else
   		{
   			SoundManager.Instance.stopBeastLoop();
   		}
		
		// isNitroing makes acceleration five times larger, raises the speed cap to 1.4 times
		// maxSpeed and cancels the zombie pull.
		isNitroing = nitro;
   		foreach (GameObject g in fx_beasts)
   		{
   			g.SetActive(isNitroing);
   		}
   }
   
   public void OutOfFuel()
   {
		// isAwake stays true, so the car coasts straight: SetInput keeps steering at zero,
		// UpdateSpeed lowers speed by 70% per second, and ApplyRotation forces the facing almost
		// straight ahead.
		isOutOfFuel = true;
		steerInput = 0;
		
		if (vSound != null)
			vSound.StopEngine();
		
		if (GetComponent<VehicleWheelSmoke>() != null)
			GetComponent<VehicleWheelSmoke>().Stop();
   }
   
   public void OutOfFuelExplosion()
   {
   		isAwake = false;
   		
		SPM_Fokozat(false);
		
		tr.gameObject.GetComponent<CapsuleCollider>().enabled = false;
		tr.gameObject.GetComponent<BoxCollider>().enabled = true;
		
		rb.useGravity = true;
		
		rb.maxAngularVelocity = 15;
		rb.angularDrag = 0.2f;
		
		// The blast comes from 0.5 to 2 units to a random side, 1 unit below and 3 units behind,
		// so the car lifts and tips. Scaling by mass makes the push independent of how heavy the
		// car is.
		rb.AddExplosionForce(Random.Range(500, 800) * rb.mass, tr.position + new Vector3(Random.Range(0.5f, 2.0f) * Mathf.Sign(Random.value - 0.5f), -1, -3), 50);
		rb.AddTorque(Quaternion.Euler(Random.Range(0,30), Random.Range(-30,30), Random.Range(-30,30)) * Vector3.forward * rb.mass);
   }
   
   public void OutOfArmor()
   {
   		isAwake = false;
   		
		SPM_Fokozat(false);
		
		tr.gameObject.GetComponent<CapsuleCollider>().enabled = false;
		tr.gameObject.GetComponent<BoxCollider>().enabled = true;
		
		rb.useGravity = true;
		
		// Two blasts follow: one from below, behind and to one side, and a weaker one from above
		// at a random side offset. The higher angular cap lets the car tumble.
		rb.maxAngularVelocity = 20;
		
		rb.angularDrag = 1;
		
		rb.AddExplosionForce(500 * rb.mass, tr.position + new Vector3(Random.Range(1.0f, 3.0f) * Mathf.Sign(Random.value - 0.5f), -1, -3), 50);
		rb.AddExplosionForce(200 * rb.mass, tr.position + new Vector3(Random.Range(-3.0f, 2.0f) * Mathf.Sign(Random.value - 0.5f), 1, 0), 50);
        rb.AddTorque(Quaternion.Euler(Random.Range(0,30), Random.Range(-30,30), Random.Range(-30,30)) * Vector3.forward * rb.mass);
		
		if (vSound != null)
			vSound.StopEngine();
		
		if (GetComponent<VehicleWheelSmoke>() != null)
			GetComponent<VehicleWheelSmoke>().Stop();
   }
   
   public void Revive()
   {
		if (vSound != null)
			vSound.StartEngine();
		
		if (GetComponent<VehicleWheelSmoke>() != null)
			GetComponent<VehicleWheelSmoke>().Start();
		
		isOutOfFuel = false;
   		Wakeup();
   		
   		// The car restarts at half its top speed along world forward, set upright, and dropped
   		// onto whatever a downward ray from 15 units above hits within 100 units on layer 9. If
   		// the ray hits nothing, the car is placed at a height of 0.2.
   		currentSpeed = maxSpeed * 0.5f;
   		rb.velocity = Vector3.forward * currentSpeed;
   		rb.angularVelocity = Vector3.zero;
   		
   		tr.rotation = Quaternion.identity;
   		body.localRotation = Quaternion.identity;
   		
   		Ray r = new Ray(tr.position + Vector3.up * 15, Vector3.down);
   		RaycastHit hit;
   		if (Physics.Raycast(r, out hit, 100, 1 << 9))
   		{
   			tr.position = new Vector3(tr.position.x, hit.point.y, tr.position.z);
   		}
   		else
   		{
			tr.position = new Vector3(tr.position.x, 0.2f, tr.position.z);
		}
   }
   
   public void AttackedByZombies()
   {
   		isAttackingZombies = true;
   }
   
   public void Init(Vehicle.VehicleParams p, int lvlEngine)
   {
		tr = transform;
		rb = rigidbody;
		
		maxSpeed		= p.maxSpeed;
		acceleration	= p.acceleration;
		turnSpeed		= p.turnSpeed;
		maxTurnAngle	= p.maxTurnAngle;
		slowDownFactor	= p.slowDownFactor;
		shockAbsorbing	= p.shockAbsorbing;
		
		// Requires a child transform named CenterOfMass.
		rb.centerOfMass = tr.FindChild("CenterOfMass").localPosition;
		
		rb.maxAngularVelocity = 0.3f;
		
		isAttackingZombies = false;
   }
   
	public void InitInGarage()
  	{	
  		tr = transform;
		rb = rigidbody;
		
		isAttackingZombies = false;
		
		foreach (Transform w in frontWheels)
		{
			w.localRotation = Quaternion.identity;
			// Each front wheel gets a fixed 20 degree yaw.
			w.Rotate(new Vector3(0, 20, 0));
		}
  	}
  	
	void Update()
	{
		// The sparks stop emitting 0.4 seconds after the last roadblock hit.
		if (fx_collisionSparks_hideTime > 0 && fx_collisionSparks_hideTime < Time.time)
		{
			fx_collisionSparks_hideTime = 0;
			fx_collisionSparks.particleEmitter.emit = false;
		}
		
		if (CGame.menuLayer != null && CGame.menuLayer.hud != null)
		{
			CGame.menuLayer.hud.SetSpeed(currentSpeed);
	   	}
		
		// Speed and zombie pull keep updating even while asleep or paused, because they run before
		// the early returns below.
		UpdateSpeed();
		UpdateZombiePullForce();
		
		if (isAwake == false)
			return;
		
		if ((Gamelogic.GameMode() != null) && (Gamelogic.GameMode().State != GameMode.eState.inprogress))
			return;
		
		currentRoadWidth = Gamelogic.Instance.gameMode.roadGenerator.GetCurrentRoadWidth();
		
		// The engine sound starts once, on the first awake frame while the game is in progress.
		if (startedEngine == false && vSound != null)
		{
			startedEngine = true;
			vSound.StartEngine();
		}
	   	
	   	UpdadeWheelRotation();
	   	
	   	UpdateSkidmark();
	}
	
	private void UpdateSkidmark()
	{
		// The trails update only every 0.2 seconds.
		skidmarkUpdateTime -= Time.deltaTime;
		if (skidmarkUpdateTime > 0)
			return;
		
		skidmarkUpdateTime = 0.2f;
		
		if (!isGrounded)
		{
			for (int i = 0 ; i < skidmarkTrails.Length ; i++)
					skidmarkTrails[i].ClearTrail();
		}
		
		for (int i = 0 ; i < skidmarkTrails.Length ; i++)
		{
			// Only trails that SetInput has started, which have time above zero, advance.
			if (skidmarkTrails[i].time > 0)
			{
				skidmarkTrails[i].Itterate(Time.time - Time.deltaTime);
				skidmarkTrails[i].UpdateTrail(Time.time, Time.deltaTime);
			}
		}
	}
	
	void FixedUpdate() 
    {
		if ((Gamelogic.GameMode() != null) && (Gamelogic.GameMode().State != GameMode.eState.inprogress))
			return;
		
        // ApplyRotation aims along this velocity from the previous step before ApplyMotion
        // replaces it.
        velocity = rb.velocity;

        {
            if (isAwake == true)
            {
                ApplyRotation();
                ApplyMotion();
            }
        }

        // Runs even while asleep, so the x clamp always holds.
        CheckConstraint();
    }
	
	public void clearSkidMarks()
	{
		for (int i = 0; i < skidmarkTrails.Length; i++)
		{
			if (skidmarkTrails[i] != null)
			{
				skidmarkTrails[i].ClearTrail();
			}//if
		}
	}
	
	void CheckConstraint()
	{
		// The x value is read before the height is flattened. An awake car on the ground is pinned
		// to y = 0. For example, with a width of 6, x = -6.4 becomes -6.
		float relativePos = tr.position.x;
		if (isGrounded && isAwake)
		{
			tempPos = tr.position;
			tempPos.y = 0;
					tr.position = tempPos;
		}
		
		if (Mathf.Abs(relativePos) > currentRoadWidth)
		{
   			tr.position = new Vector3(Mathf.Sign(relativePos) * currentRoadWidth, tr.position.y, tr.position.z);
		}
	}
	
	public void OnMissingRoadEntered()
	{
		CameraLogic.Instance.ShakeImpulse(0.000002f);
		fx_groundHitSparks.Play(true);
		// An upward and forward push scaled by mass. Landing is then detected in OnCollisionEnter.
		rb.AddForce(new Vector3(0, 400, 100) * rb.mass);
		
		isGrounded = false;
	}
	
	public void SetInput(float steer)
	{
		if (isOutOfFuel == false)
		{
			steerInput = steer;
		}
		else
		{
			steerInput = 0;
		}
		
		// The distance left to the edge on the side the car is on.
		float	right = currentRoadWidth - Mathf.Abs(tr.position.x);
		if (steerInput != 0)
		{
			// When steering toward the near edge within 5 units of it, the input shrinks with
			// sideways speed. For example, with right = 2 and velocity.x = 4, 4 × 0.25 / 2 = 0.5,
			// so the input is halved; with velocity.x = 8 it becomes zero.
			if (Mathf.Sign(steerInput) == Mathf.Sign(tr.position.x))
			if (right < 5)
			{
				steerInput *= 1 - Mathf.Clamp01(Mathf.Abs(velocity.x * 0.25f) / right);
			}
		}
		
		// Within 0.5 units of either edge, steering outward is dropped entirely.
		if (steerInput < 0)
		{
			if(tr.position.x < -currentRoadWidth + 0.5f)
			{
				steerInput = 0;
			}
		}
		
		if (steerInput > 0)
		{
			if(tr.position.x > currentRoadWidth  - 0.5f)
			{
				steerInput = 0;
			}
		}
		
		
		if (Mathf.Abs(steerInput) >= 0.8f)
		{
			if (maxSteerTime < 0)
			{
				maxSteerTime = 0;
			}

			maxSteerTime += Time.deltaTime;
		}//if
		else
		{
			if (maxSteerTime > 0)
			{
				maxSteerTime = 0;
			}//if
			
			maxSteerTime -= Time.deltaTime;
			
			// Skid sound and marks end 0.2 seconds after full steering stops, or at once when
			// airborne.
			if (maxSteerTime < -0.2f || !isGrounded)
			{
				SoundManager.Instance.StopCarSkidding();
				clearSkidMarks();
			}//if
		}//else
		
		// After 0.2 seconds of steering at 0.8 or more while grounded, the skid sound starts and
		// each idle trail starts.
		if (maxSteerTime > 0.2f && isGrounded)
		{
			SoundManager.Instance.PlayCarSkidding();
			
			for (int i = 0 ; i < skidmarkTrails.Length ; i++)
			{
				if (skidmarkTrails[i].time <= 0)
				{
					skidmarkTrails[i].StartTrail(0, 0);
					skidmarkTrails[i].SetTime(1, 0, 1);
				}
			}
			
		}//if
	}
	
	void OnDestroy()
	{
		if (vSound != null)
			vSound.OnShifting -= Shifting;
		
		// Sounds that this car started are stopped when it is destroyed.
		SoundManager.Instance.StopCarSkidding();
        SoundManager.Instance.stopBeastLoop();
	}
	
	void UpdadeWheelRotation()
	{
		if (isGrounded)
		{
			wheelRotDamping = 0;
		}
		else
		{
			if (wheelRotDamping == 0)
			{
				wheelRotDamping = velocity.z;
			}
			
			wheelRotDamping = Mathf.Max(wheelRotDamping - (Time.deltaTime * 3), 0);
		}
		
		// Wheel spin accumulates 30 degrees per unit of forward speed per second. The front wheels
		// are reset and given the total spin, plus a yaw of 1.5 times the gap between the target
		// and current steering, so the wheels lead a turn and straighten as steering catches up.
		// The rear wheels instead turn by the same amount each frame.
		xRot += (velocity.z + wheelRotDamping) * Time.deltaTime * 30;
		foreach (Transform t in frontWheels)
		{
			float y = ((steerInput * maxTurnAngle) - currentSteering) * 1.5f;
			t.localRotation = Quaternion.identity;
			t.Rotate(new Vector3(xRot, y, 0));
		}
		
		foreach (Transform t in rearWheels)
		{
			t.Rotate(new Vector3((velocity.z + wheelRotDamping) * Time.deltaTime * 30, 0, 0));
		}
	}
	
	public void Slowdown(float percent)
	{
		if (vSound != null)
			vSound.CarHit(percent);
		
		// For example, percent 0.5 with slowDownFactor 0.4 multiplies speed by 0.8.
		currentSpeed *= 1 - (percent * slowDownFactor);
		CameraLogic.Instance.ShakeImpulse(percent * slowDownFactor * 0.05f);
	}
	
	public void SetZombiesOnCar(int[] z)
	{
		// Records when a side first gets zombies so its pull can ramp in. The array z needs at
		// least two entries.
		if (nZombie[0] == 0 && z[0] > 0)
			tZombie[0] = Time.time;
		if (nZombie[1] == 0 && z[1] > 0)
			tZombie[1] = Time.time;
		if (z[0] <= 0)
			tZombie[0] = 0;
		if (z[1] <= 0)
			tZombie[1] = 0;
		
		nZombie[0] = z[0];
		nZombie[1] = z[1];
	}
	
	public int GetZombiesOnCar(int n)
	{
		return nZombie[n];
	}
	
	public Vector3 GetZombieJumpPosition_Left(int n)
	{
		return jumpPositionsLeft[n].localPosition;
	}
	
	public Vector3 GetZombieJumpPosition_Right(int n)
	{
		return jumpPositionsRight[n].localPosition;
	}
	
	void UpdateSpeed()
	{
		if (!isOutOfFuel)
		{
			currentSpeed += acceleration * Time.deltaTime * (isNitroing ? 5 : 1);
		}
		else
		{
			currentSpeed -= currentSpeed * Time.deltaTime * 0.7f;
		}
		
		if (currentSpeed > maxSpeed * (isNitroing ? 1.4f : 1))
		{
			// Above the cap, speed is pulled toward maxSpeed itself by 15 times the excess per
			// fixed step, by at least one fixedDeltaTime and at most the whole excess. For
			// example, with maxSpeed 40, speed 44, no nitro and a step of 0.02, the drop is 1.2,
			// leaving 42.8. With nitro, speeds from 40 up to 56 are left alone.
			currentSpeed -= Mathf.Clamp((currentSpeed - maxSpeed) * Time.fixedDeltaTime * 15, Time.fixedDeltaTime, currentSpeed - maxSpeed); 
		}
	}
	
	void ApplyMotion() 
	{
		if (isGrounded)
		{
			// On the ground the velocity is horizontal: forward turned by the steering angle plus
			// 0.15 of the pull, with y zero.
			velocity = Quaternion.Euler(0, currentSteering + zombiePullForce * 0.15f, 0) * Vector3.forward * currentSpeed;
		}
		else
		{
			jumpForce -= Time.fixedDeltaTime * 30;
			// In the air, steering counts half and y follows jumpForce. For example, Jump(15)
			// rises for 0.5 seconds and then falls.
			velocity = Quaternion.Euler(0, currentSteering * 0.5f + zombiePullForce * 0.15f, 0) * Vector3.forward * currentSpeed;
			velocity.y = jumpForce;
		}
		
		rb.velocity = velocity;
	}
	
	void ApplyRotation() 
	{
		// Steering eases toward steerInput × maxTurnAngle, and twice as fast when input is near
		// zero, so releasing re-centers sooner.
		if (Mathf.Abs(steerInput) > 0.1f)
		{
		currentSteering = Mathf.Lerp(currentSteering, steerInput * maxTurnAngle, Time.fixedDeltaTime * turnSpeed);
		}
		else
		{
			currentSteering = Mathf.Lerp(currentSteering, steerInput * maxTurnAngle, Time.fixedDeltaTime * turnSpeed * 2);
		}
		
		if (isGrounded)
		{
			lookDir = velocity;
			if (isOutOfFuel)
			{
				lookDir.z = 100;
			}
			// The car faces along its velocity, pitches by the sideways speed and yaws back by a
			// quarter of the steering angle. The body then rolls toward velocity.x ×
			// shockAbsorbing minus half the pull.
			tr.rotation = Quaternion.Euler(Mathf.Abs(velocity.x) * 0.15f * shockAbsorbing, -currentSteering * 0.25f, 0) * Quaternion.LookRotation(lookDir);
			
			float toAngle = velocity.x * shockAbsorbing - (zombiePullForce * 0.5f);
			currentRotation_body = new Vector3(0, 0, Mathf.LerpAngle(currentRotation_body.z, toAngle, Time.fixedDeltaTime * 10));
			body.localEulerAngles = currentRotation_body;
		}
		else
		{
			Vector3 toAngle = Vector3.zero;
			// In the air the nose points up while rising and down while falling, yaw follows half
			// the steering angle, and roll is zeroed.
			toAngle.x = -jumpForce;
			toAngle.y = currentSteering * 0.5f;
			toAngle.z = 0;
			
			currentRotation = new Vector3(Mathf.LerpAngle(currentRotation.x, toAngle.x, Time.fixedDeltaTime * 20),
										  Mathf.LerpAngle(currentRotation.y, toAngle.y, Time.fixedDeltaTime * 40),
										  toAngle.z);
										 
			tr.eulerAngles = currentRotation;
		}
	}
	
	private void UpdateZombiePullForce()
	{
		if (isNitroing)
		{
			zombiePullForce = 0;
		}
		else if (isAttackingZombies)
		{
			tZombiePull -= Time.deltaTime;
			if (tZombiePull <= 0)
			{
				// During an attack the pull jumps to a random value in plus or minus 15, scaled by
				// 1000/mass, every 0.05 to 0.1 seconds.
				zombiePullForce = Random.Range(-15f, 15f) * (1000 / rb.mass);
				tZombiePull = Random.Range(0.05f, 0.1f);
			}
		}
		else if (nZombie[0] == 0 && nZombie[1] == 0)
		{
			zombiePullForce = 0;
		}
		else
		{
			tZombiePull -= Time.deltaTime;
			if (tZombiePull <= 0)
			{
				// The left pull is negative and the right pull positive; each scales with its
				// zombie count and ramps in over 2 seconds. For example, 2 left zombies that
				// arrived 1 second ago give -(10 to 15) × 2 × 0.5, which is -10 to -15. When both
				// sides have zombies, the pull is a random value between the two.
				float f1 = -1 * Random.Range(10f, 15f) * nZombie[0] * Mathf.Clamp01((Time.time - tZombie[0]) / 2);
				float f2 =  1 * Random.Range(10f, 15f) * nZombie[1] * Mathf.Clamp01((Time.time - tZombie[1]) / 2);
				if (f1 == 0)
					zombiePullForce = f2;
				else if (f2 == 0)
					zombiePullForce = f1;
				else
					zombiePullForce = Random.Range(f1, f2);
				
				zombiePullForce *= 1000 / rb.mass;
				
				// There is a 70% chance the pull is softened to 0.7, a 10% chance it is boosted by
				// 1 to 1.5, and a 20% chance it is dropped to zero. A new pull comes every 0.25 to
				// 0.5 seconds.
				float r = Random.value;
				if (r < 0.7f)
					zombiePullForce *= 0.7f;
				else if (r < 0.8f)
					zombiePullForce *= Random.Range(1f, 1.5f);
				else
					zombiePullForce = 0;
				tZombiePull = Random.Range(0.25f, 0.5f);
			}
		}
	}
	
	void OnCollisionEnter(Collision collision)
    {
        if (isAwake == false)
			return;
		
		if (collision.gameObject.tag == "Floor")
		{
			if (isGrounded == false)
			{
				// Floor contact within 0.2 seconds of a jump is ignored so the takeoff does not
				// count as a landing.
				if (Time.time - jumpStartTime > 0.2f)
				{
					isGrounded = true;
					CameraLogic.Instance.SetInAir(false);
			
					// Speed restarts from the full impact speed, including its vertical part, and
					// the air rotation state is synced to the landed pose.
					currentSpeed = collision.relativeVelocity.magnitude;
					currentRotation = tr.eulerAngles;
					
					CameraLogic.Instance.ShakeImpulse(collision.relativeVelocity.y * 0.001f);
					
					float roll = tr.rotation.eulerAngles.z;
					
					if (collision.relativeVelocity.y > 5)
					{
						// Sparks play only on a hard landing (relative y above 5) with roll within
						// 10 degrees of level.
						if (roll < 10 || roll > 350)
						{
							fx_groundHitSparks.Play(true);
						}
					}
				}
			}
		}
		else if (collision.gameObject.GetComponent<RoadObject>() != null)
		{
			RoadObject.eType t = collision.gameObject.GetComponent<RoadObject>().type;
			// Only roadblocks give collision sparks.
			if (t > RoadObject.eType.beginRoadblock && t < RoadObject.eType.endRoadblock)
			{
				Vector3 pos = Vector3.zero;
				Vector3 norm = Vector3.zero;
				Vector3 carPos = tr.position;
				int count = 0;
				for (int i = 0 ; i < collision.contacts.Length ; i++)
				{
	            	// Averages only the contacts more than 1 unit from the car's origin.
	            	if (Vector3.Distance(collision.contacts[i].point, carPos) > 1)
					{
						pos += collision.contacts[i].point;
						norm += collision.contacts[i].normal;
						count++;
	            	}
				}
				
				if (count > 0)
				{
					pos /= count;
					norm /= count;
				}
				
				fx_collisionSparks.transform.position = pos;
				
				fx_collisionSparks.transform.eulerAngles = Vector3.zero;
            	
				// Switching the object off and on restarts the effect.
				fx_collisionSparks.SetActive(false);
				fx_collisionSparks.SetActive(true);
				
				fx_collisionSparks.particleEmitter.Emit();
				fx_collisionSparks_hideTime = Time.time + 0.4f;
			}
		}
    }
	
	public void Jump(float force)
	{
		// A jump while already airborne is ignored.
		if (isGrounded == false)
			return;
		
		isGrounded = false;
		CameraLogic.Instance.SetInAir(true);
		
		jumpForce = force;
		jumpStartTime = Time.time;
	}
	
	public void PlayCraterFireFX()
	{
		if (fx_craterFire != null)
			fx_craterFire.Play(true);
	}
}
