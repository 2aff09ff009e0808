using UnityEngine;

/// <summary>
/// A pooled object on the road: a zombie, a roadblock or a powerup. RoadObjectGenerator Activates
/// it, places it, calls LateActivate, and Deactivates it back into the pool. Zombies get a Zombie,
/// the meteor and the exploding car get their RoadObject_Meteor and RoadObject_ExplCar.
/// </summary>
public class RoadObject : MonoBehaviour {
	/// <summary>
	/// Each group lies strictly between its begin and end markers. Roadblocks are 102 to 199, the
	/// range VehiclePhysics gives collision sparks for.
	/// </summary>
	public enum eType {
		beginZombie = 0,
		zombie_normal,
		zombie_jumper,
		zombie_striker,
		endZombie,
		
		beginRoadblock = 101,
		roadblock_brick,
		roadblock_explodingcar,
		roadblock_meteor,
		explosive_barrel_01,
		explosive_barrel_02,
		explosive_barrel_03,
		explosive_barrel_04,
		endRoadblock = 200,
		
		beginPowerUp = 201,
		powerup_coin,
		powerup_coin_pattern_line,
		powerup_coin_pattern_left,
		powerup_coin_pattern_right,
		powerup_coin_pattern_double,
		powerup_ammo,
		powerup_nitro,
		powerup_fuel,
		powerup_repairkit,
		endPowerUp
	}
	
	public eType type;
	public bool isFixPosition;
	public bool canLiveBehind;
	
	[HideInInspector]
	public bool isActive;
	[HideInInspector]
	public bool isSpotted;
	[HideInInspector]
	public Collider _collider;
	public Zombie zombie;
	
	private RoadObject_Meteor meteor;
	private RoadObject_ExplCar explCar;
	
	private void Awake() {
		_collider = collider;
		if(type > eType.beginZombie && type < eType.endZombie) {
			zombie = new Zombie(this);
		}
		if(type == eType.roadblock_meteor) {
			meteor = new RoadObject_Meteor(this);
		}
		if(type == eType.roadblock_explodingcar) {
			explCar = new RoadObject_ExplCar(this);
		}
		// Pooled objects wait hidden until the generator activates them.
		Deactivate();
	}
	
	/// <summary>
	/// The collider stays off until the generator turns it on within 100 ahead of the player.
	/// </summary>
	public void Activate() {
		isActive = true;
		isSpotted = false;
		gameObject.SetActive(true);
		if(_collider != null) {
			_collider.enabled = false;
		}
		if(zombie != null) {
			zombie.Activate();
		}
		if(explCar != null) {
			explCar.Activate();
		}
	}
	
	/// <summary>
	/// Called once the object stands at its place on the road.
	/// </summary>
	public void LateActivate() {
		if(meteor != null) {
			meteor.LateActivate();
		}
	}
	
	/// <summary>
	/// Back into the pool; a body thrown by an explosion is stopped and loses its gravity again.
	/// </summary>
	public void Deactivate() {
		isActive = false;
		if(meteor != null) {
			meteor.Deactivate();
		}
		if(explCar != null) {
			explCar.Deactivate();
		}
		if(rigidbody != null) {
			rigidbody.useGravity = false;
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}
		gameObject.SetActive(false);
	}
	
	public void ActivateCollider() {
		_collider.enabled = true;
	}
	
	/// <summary>
	/// The object came within the camera's far plane; a striker lets its cry out.
	/// </summary>
	public void OnSpotted() {
		isSpotted = true;
		if(type == eType.zombie_striker) {
			SoundManager.Instance.Play2DSound(SoundManager.eSounds.Ingame_ZombieStiker, transform, 0.5f);
		}
	}
	
	/// <summary>
	/// Caught in an explosion: a zombie dies. The generator pushes rigid bodies itself.
	/// </summary>
	public void OnExploded(float power, Vector3 pos) {
		if(zombie != null) {
			zombie.OnHit(pos);
		}
	}
	
	private void Update() {
		if(meteor != null) {
			meteor.Update();
		}
		if(explCar != null) {
			explCar.Update();
		}
	}
	
	// Zombies and powerups are triggers, roadblocks are solid: the engine calls one of these when
	// the car touches the object. The car's own side (damage, pickups) is Vehicle's.
	private void OnTriggerEnter(Collider c) {
		OnTouched(c.gameObject);
	}
	
	private void OnCollisionEnter(Collision c) {
		OnTouched(c.gameObject);
	}
	
	/// <summary>
	/// A zombie run over dies; a barrel or the exploding car blows up, hurting the car.
	/// </summary>
	private void OnTouched(GameObject other) {
		if(!isActive || other.GetComponent<Vehicle>() == null) {
			return;
		}
		if(zombie != null) {
			zombie.OnHit(other.transform.position);
			SoundManager.Instance.Play2DSound(SoundManager.eSounds.Ingame_CarHitZombie, other.transform, 0.5f);
		}
		else
		if(type == eType.roadblock_explodingcar || (type >= eType.explosive_barrel_01 && type <= eType.explosive_barrel_04)) {
			Vector3 pos = transform.position;
			Deactivate();
			Gamelogic.GameMode().OnExplosion(pos, 50, 10, true);
			ParticleManager.Instance.MakeParticle(ParticleManager.eParticleType.fxGroundExplosion, pos, 2f);
			SoundManager.Instance.Play2DSound(SoundManager.eSounds.Ingame_Car_Explosion, other.transform, 0.5f);
		}
	}
}
