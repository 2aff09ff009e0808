/*
 * Mounts on the vehicle and, each frame while the game mode is in progress, finds targets ahead,
 * fires bullets at them on a cooldown and counts down ammunition. A static table holds the
 * parameters for each weapon type. Init must run before the first Update, because it loads that
 * table entry and the starting ammunition for the upgrade level. GetTargets collects active
 * explosives in a wide cone and live zombies in a narrow one, trimmed to the nearest few;
 * UpdateShoot sets the shooting flag when one is within firing distance; Shoot aims, spawns
 * bullets, uses one unit of ammunition and clears the flag. When ammunition runs out, the weapon
 * sheds its parts as physics debris and destroys itself; the flamethrower does this in UpdateShoot
 * once its cooldown ends, the others do it in Shoot.
 */
using UnityEngine;
using System.Collections.Generic;

public class Weapon : MonoBehaviour{
	
	/// <summary>
	/// MAX follows the last type, so its value is 5.
	/// </summary>
	public enum eWeaponID{
		None = 0,
        MachineGun,
        ShotGun,
        RocketLauncher,
        FlameThrower,
		
		MAX
	}
    public static float MAX_WEAPON_UPGRADE = 3;
    public Weapon_Anim anim;
    public static float FLAMETHROWER_BURN_DAMAGE_PER_SEC = 100;
    // ----------------------------------------------------
    
    public enum eSoundIDs{
        None = -1,
        Shoot,
        Explosion,
        Shoot_II,
        Explosion_II,
    };
    // ----------------------------------------------------

    static public Dictionary<eWeaponID,WeaponParams> weaponParams = new Dictionary<eWeaponID,WeaponParams>(){
        {eWeaponID.None,              new WeaponParams(eWeaponID.None,               0,      0,    "No weapon",            "Select a weapon to kill zombies!",            new int[]{0},               new int[]{0},                    0f,     0f,     0,     0,      0, 0,    0,  0f,    false,  0,    0  )},
        {eWeaponID.MachineGun,        new WeaponParams(eWeaponID.MachineGun,          1,      1000,   "WEAPON_minigun_name",  "WEAPON_minigun_desc",      new int[]{30,45,60,80},     new int[]{1500,3000,5000},     0.15f,   30f,    3,     1,      90,  100,      1,  200f,  false,  0,    0  )},
        {eWeaponID.ShotGun,           new WeaponParams(eWeaponID.ShotGun,             7,      5000,   "WEAPON_shotgun_name",  "WEAPON_shotgun_desc",     new int[]{6,9,12,15},       new int[]{1500,3000,5000},       1f,   60f,    5,    8,      50,   80,      8,  400f,  false,  0,    0  )},
        {eWeaponID.FlameThrower,      new WeaponParams(eWeaponID.FlameThrower,        14,     10000,	  "WEAPON_flamethrower_name",  "WEAPON_flamethrower_desc", new int[]{15,20,25,35},     new int[]{1500,3000,5000},       0.2f,   60f,    5,    8,      60,   60,      2,  150f,  false,  0,    0  )},
        {eWeaponID.RocketLauncher,    new WeaponParams(eWeaponID.RocketLauncher,      22,     20000,  "WEAPON_rocketlauncher_name",  "WEAPON_rocketlauncher_desc", new int[]{3,5,8,12},        new int[]{2500,5000,10000},       2f,   60f,   20,    1,     100,  200,      1,  150f,   true, 35f,   50   )}
    };

    // -----------------------------------------------
    public class WeaponParams{
        public eWeaponID ID;
        public int unlockLevel;
        public int price;
        public string name;
        public string description;
        // for each upgrade level
        public int[] magazines;
        /// <summary>
        /// Three entries per weapon, one fewer than magazines, which has four, one for each upgrade
        /// level 0 to 3.
        /// </summary>
        public int[] magazinePrices;
        /// <summary>
        /// Seconds between shots, added to Time.time after each shot: 0.15 s for the machine gun, 2
        /// s for the rocket launcher.
        /// </summary>
        public float fireRate;
        public float fireDegree;
        public int damage;
        /// <summary>
        /// Largest number of targets GetTargets returns, and so the most bullets per shot; the
        /// shotgun has 8.
        /// </summary>
        public int targetCount;
        /// <summary>
        /// For most weapons this is the distance at which firing starts (machine gun 90, inside its
        /// range of 100); for the rocket launcher it is a minimum distance (100, with a range of
        /// 200).
        /// </summary>
        public float aimRange;
        public float range;
        public int nBullet;
        public float bulletSpeed;
        public bool isExplosive;
        public float explosionRadius;
        public float explosionForce;

        /// <summary>
        /// Arguments map by position onto the fields in declaration order, and every entry of the
        /// table depends on that order.
        /// </summary>
        public WeaponParams(eWeaponID id, int ul, int pr, string n, string desc, int[] m, int[] mp, float fr, float fd, int dmg,int tc, float ar, float r, int nb, float bs, bool ise, float er, float ef){
            ID = id; unlockLevel = ul; price = pr; name = n; description = desc;
            magazines = m; magazinePrices = mp;
            fireRate = fr; fireDegree = fd; 
            damage = dmg; targetCount = tc;
            aimRange = ar; range = r; nBullet = nb; bulletSpeed = bs;
            isExplosive = ise; explosionRadius = er; explosionForce = ef;
        }

        /// <summary>
        /// name and description hold localization keys, except in the None entry, which passes its
        /// literal text to Localize.
        /// </summary>
        public string Name {
            get {
                return Localization.Localize(name );
            }
        }
        public string Description {
            get {
                return Localization.Localize(description);
            }
        }
    }

    // -----------------------------------------------

	public eWeaponID ID;
	/// <summary>
	/// Cloned once per target on every shot.
	/// </summary>
	public Bullet bulletPrefab;
	public Transform bulletPosition;
	
	/// <summary>
	/// Yaw joint of the turret; obj_rotX below carries the pitch, and Shoot sets both.
	/// </summary>
	public Transform obj_rotY;
	public Transform obj_rotX;
    /// <summary>
    /// Released as physics debris once ammunition runs out.
    /// </summary>
    public List<Rigidbody> rigidParts = new List<Rigidbody>();
    public ParticleEmitter destroyParticle;
    public ParticleSystem FX_flash;
    /// <summary>
    /// Only element 0 is used, both to play the fire sound and to pause it.
    /// </summary>
    public SoundManager.eSounds[] SFX_fire;
    /// <summary>
    /// Indexes the magazines array, so it must be between 0 and 3.
    /// </summary>
    int upgradeLevel;

	// runtime variables
	int magazines;
	/// <summary>
	/// Set by StartShoot and cleared at the end of Shoot, so a shot lasts a single frame.
	/// </summary>
	bool isShooting;
	float nextFireTime;
	
	WeaponParams wParams;
	
	/// <summary>
	/// Loads full ammunition for the level, e.g. machine gun at level 2 gets 60; an ID missing from
	/// the table or a level above 3 throws.
	/// </summary>
	public void Init(int _upgradeLevel){
        upgradeLevel = _upgradeLevel;
		wParams = weaponParams[ID];
		magazines = wParams.magazines[upgradeLevel];
	}
	
	// Use this for initialization
	void Start () {
		// Needs a parent transform; scales multiply component by component, e.g. a parent scale of
		// (2,2,2) and a local scale of (1,1,1) give (2,2,2).
		nextFireTime = 0;
		// make weapon bigger, because it is child of the vehicle, whose local scale is low
		Vector3 vehicleScale = transform.parent.localScale; 
		Vector3 scale = transform.localScale;
		scale.x *= vehicleScale.x;
		scale.y *= vehicleScale.y;
		scale.z *= vehicleScale.z;
		transform.localScale = scale;
	}
	
	public GameObject crosshair;
	// Update is called once per frame
	void Update () {
        // Outside the in-progress state nothing runs, including the flamethrower's teardown.
        if (Gamelogic.GameMode() != null && Gamelogic.GameMode().State == GameMode.eState.inprogress)
        {
            UpdateShoot();
        }
	}

    void UpdateShoot()
    {
        List<RoadObject> targets = GetTargets();
        if ((targets != null) && (targets.Count > 0) && (magazines > 0) && (Time.time >= nextFireTime))
        {
            Vehicle vehicle = Gamelogic.Instance.gameMode.vehicle;
            Vector3 vehiclePos = vehicle.transform.position;
            Vector3 vehicleAngle = vehicle.transform.rotation.eulerAngles;
            // Negating only the yaw rotates offsets back by the vehicle's heading, so distances
            // are measured in the vehicle's frame.
            Quaternion vehicleRotInverse = Quaternion.Euler(vehicleAngle.x, -vehicleAngle.y, vehicleAngle.z);
            foreach (RoadObject target in targets)
            {
                Vector3 relTargetPos = vehicleRotInverse * (target.transform.position - vehiclePos);
                float targetDist = relTargetPos.magnitude;
                // rocket launcher can't shoot too close
                if (ID == eWeaponID.RocketLauncher) {
                    // The rocket launcher fires only inside the band from aimRange to range, e.g.
                    // at 150 but not at 80.
                    if (targetDist < wParams.range && targetDist > wParams.aimRange)
                    {
                        StartShoot();
                        // One target within firing distance is enough; Shoot then fires at every
                        // returned target.
                        break;
                    }
                } else {
                    if (targetDist < wParams.aimRange)
                    {
                        StartShoot();
                        break;
                    }
                }                
            }
        }
        // The cooldown is set before firing, e.g. a shotgun shot at t=10 allows the next one at
        // t=11; with no shot this frame the fire sound is paused.
        if (isShooting)
        {
            nextFireTime = Time.time + wParams.fireRate;
            Shoot(targets);
        }
        else if (!isShooting && SoundManager.Instance != null)
            SoundManager.Instance.pauseSound(SFX_fire[0]);

        // The flamethrower's flame effect stops, and an empty flamethrower is torn down, only
        // after the cooldown from its last shot, 0.2 s, has elapsed.
        if (ID == eWeaponID.FlameThrower && !isShooting && Time.time >= nextFireTime)
        {
            FX_flash.Stop();
            if (magazines <= 0)
            {
                foreach (Rigidbody r in rigidParts)
                {
                    r.isKinematic = false;
                    r.transform.parent = null;
                    // Pieces keep 90% of the vehicle's velocity, plus a sideways push of -3 to 3
                    // and an upward push of 5 to 8, and are removed after 3 s.
                    r.velocity = 0.9f * Gamelogic.Instance.gameMode.vehicle.vPhysics.rigidbody.velocity + new Vector3(Random.Range(-3f, 3f), Random.Range(5f, 8f), 0);
                    r.angularVelocity = Random.insideUnitSphere * 10;
                    r.gameObject.layer = 10;
                    Destroy(r.gameObject, 3);
                }
                // Reparenting to the vehicle keeps the effect from being destroyed along with this
                // weapon; it is removed after 1 s.
                destroyParticle.transform.parent = Gamelogic.Instance.gameMode.vehicle.transform;
                destroyParticle.Emit();
                Destroy(destroyParticle.gameObject, 1);
                Destroy(gameObject);
            }
        }
    }
	
	public void StartShoot(){
		isShooting = true;
	}
	
	public void StopShoot(){
		isShooting = false;
	}
	
	public int Magazines{
		get{
			return magazines;
		}
		set{
			magazines = value;
		}
	}
	
    /// <summary>
    /// Adds a truncated fraction of full capacity and caps it, e.g. capacity 45 at 0.5 adds 22, and
    /// from 30 the result of 52 is cut to 45.
    /// </summary>
    public void Reload(float percent = 1f)
    {
        magazines += (int)(wParams.magazines[upgradeLevel] * percent);
        if (magazines > wParams.magazines[upgradeLevel])
            magazines = wParams.magazines[upgradeLevel];
    }
	
	private void Shoot(List<RoadObject> targets){
        bool shootRealTargets = false;
        Quaternion rot = transform.rotation;
        if (targets != null && targets.Count > 0)
        {
            foreach (RoadObject target in targets)
            {
                Vector3 targetPos = target.transform.position;
                if (ID == eWeaponID.FlameThrower)
                    targetPos += 3.0f * Vector3.up;
                obj_rotY.LookAt(targetPos);
                // Pitch is taken from the LookAt result and moved to obj_rotX; the yaw joint keeps
                // only yaw, plus a 90° offset. With several targets, the turret ends up facing the
                // last one.
                Vector3 r = obj_rotY.localEulerAngles;
                float tr_x = r.x;
                r.x = 0;
                r.y += 90f;
                r.z = 0;
                obj_rotY.localEulerAngles = r;
                obj_rotX.localEulerAngles = new Vector3(tr_x, 90, 0);

                // One bullet for each target, all spawned at bulletPosition.
                Bullet bullet = Instantiate(bulletPrefab, bulletPosition.position, rot) as Bullet;
                if(bullet != null)
                    bullet.Init(bulletPosition.position, target, wParams);
                if (anim != null)
                    anim.Shoot();
                shootRealTargets = true;
            }
        }
        // weapons other than machine gun and shotgun shoot at a fake target when there is no real one
        if (ID != eWeaponID.MachineGun && ID != eWeaponID.ShotGun && !shootRealTargets)
        {
            // Reached when targets is null or empty; the single shared fakeTarget is moved 200
            // units along world +z and 3 up from the weapon.
            Bullet bullet = Instantiate(bulletPrefab, bulletPosition.position, transform.rotation) as Bullet;
            if (bullet != null)
            {
                fakeTarget.transform.position = transform.position + new Vector3(0, 3, 200);
                bullet.Init(bulletPosition.position, fakeTarget, wParams);
            }
        }
        shootRealTargets = true;
        if (shootRealTargets)
        {
            SoundManager.Instance.PlayWeaponSound(SFX_fire[0], transform.parent, 0.5f, false);
            if (FX_flash != null)
                FX_flash.Play(true);
            // Uses one unit per call however many bullets were spawned, so an 8-target shotgun
            // blast costs one.
            magazines--;
            // Other weapons break apart at once; the flamethrower defers this to UpdateShoot.
            if (magazines <= 0 && ID != eWeaponID.FlameThrower)
            {
                foreach (Rigidbody r in rigidParts)
                {
                    r.isKinematic = false;
                    r.transform.parent = null;
                    r.velocity = 0.9f * Gamelogic.Instance.gameMode.vehicle.vPhysics.rigidbody.velocity + new Vector3(Random.Range(-3f, 3f), Random.Range(5f, 8f), 0);
                    r.angularVelocity = Random.insideUnitSphere * 10;
                    r.gameObject.layer = 10;
                    Destroy(r.gameObject, 3);
                }
                destroyParticle.transform.parent = Gamelogic.Instance.gameMode.vehicle.transform;
                destroyParticle.Emit();

                Destroy(destroyParticle.gameObject, 1);
                Destroy(gameObject);
            }
            // Clearing the flag means the next shot needs a fresh target check once the cooldown
            // has passed.
            StopShoot();

            // Counts one per call, not per bullet.
            Missions.OnEvent(Missions.eMissionType.FireBullets, 1);
        }
    }

    public RoadObject fakeTarget;

    List<RoadObject> GetTargets(){
		Vehicle vehicle = Gamelogic.Instance.gameMode.vehicle;
		Vector3 vehiclePos = vehicle.transform.position;
		Vector3 vehicleAngle = vehicle.transform.rotation.eulerAngles;
		// The weapon's own x and z are the origin for the distance sort.
		float trX = transform.position.x;
		float trZ = transform.position.z;


        List<RoadObject> result = new List<RoadObject>();

		// search for targets
		List<RoadObject> targetList = Gamelogic.Instance.gameMode.roadObjectGenerator.zombieList;
        List<RoadObject> expList = Gamelogic.Instance.gameMode.roadObjectGenerator.explosiveList;


        Quaternion vehicleRotInverse = Quaternion.Euler(vehicleAngle.x,-vehicleAngle.y,vehicleAngle.z);
        Vector3 relTargetPos;

        if (expList != null)
        {
            foreach (RoadObject ro in expList)
            {
	            if(ro.isActive){
                    relTargetPos = vehicleRotInverse * (ro.transform.position - vehiclePos);
                    // Angle off the forward axis, e.g. an offset of (5,0,10) gives atan(0.5) ≈
                    // 26.6°, inside the 30° explosive cone but outside the 8° zombie cone; a
                    // negative z would give a negative angle, so the z >= 0 test excludes objects
                    // behind.
                    float angleZ = Mathf.Atan(Mathf.Abs(relTargetPos.x) / relTargetPos.z) * Mathf.Rad2Deg;
                    
                    if (angleZ <= 30 && relTargetPos.z >= 0f && relTargetPos.magnitude < wParams.range)
                    {
                        // The rocket launcher also skips anything within aimRange.
                        if (ID != eWeaponID.RocketLauncher || relTargetPos.magnitude > wParams.aimRange)
                        {
                            result.Add(ro);
                        }
                    }
                }
            }
        }

        // prioritize bullet A: due to the diffuse shotgun fire, target the targets which are close. So collect the zombies in a list then
        // sort them by Z-X distance
        if (result.Count > 0)
        {
            // When the explosives alone reach targetCount, they fill every slot and zombies are
            // never looked at. With fewer, the code goes on to the zombie pass.
            if (result.Count == wParams.targetCount)
            {
                return result;
            }
            else if (result.Count > wParams.targetCount)
            {
                // Lateral distance dominates because z is weighted by 0.2: an offset of dx 2, dz
                // 50 scores 12, while dx 10, dz 5 scores 11 and sorts first.
                result.Sort(delegate(RoadObject g1, RoadObject g2)
                {
                    float G1dist = Mathf.Abs(g1.transform.position.x - trX) + Mathf.Abs(g1.transform.position.z - trZ) * 0.2f;
                    float G2dist = Mathf.Abs(g2.transform.position.x - trX) + Mathf.Abs(g2.transform.position.z - trZ) * 0.2f;
                    return G1dist.CompareTo(G2dist);
                });
                // Keeps only the first targetCount entries after sorting.
                result.RemoveRange(wParams.targetCount, result.Count - wParams.targetCount);
                return result;
            }
        }

        if (targetList != null)
        {
            foreach (RoadObject ro in targetList)
            {
                // Zombies count only while active and with health above zero.
                if (ro.isActive && ro.zombie != null && ro.zombie.Health() > 0)
                {
                    relTargetPos = vehicleRotInverse * (ro.transform.position - vehiclePos);
                    float angleZ = Mathf.Atan(Mathf.Abs(relTargetPos.x) / relTargetPos.z) * Mathf.Rad2Deg;
                    
                    if (angleZ <= 8 && relTargetPos.z >= 0f && relTargetPos.magnitude < wParams.range)
                    {
                        if (ID != eWeaponID.RocketLauncher || relTargetPos.magnitude > wParams.aimRange)
                        {
                            result.Add(ro);
                        }
                    }
                }
            }
        }

        // see above
        if (result.Count < wParams.targetCount)
             return result;
        
        // Explosives and zombies are sorted together here, so a closer zombie can push an
        // explosive out; at exactly targetCount, the list is sorted and nothing is removed.
        result.Sort(delegate(RoadObject g1, RoadObject g2)
        {
            float G1dist = Mathf.Abs(g1.transform.position.x - trX) + Mathf.Abs(g1.transform.position.z - trZ) * 0.2f;
            float G2dist = Mathf.Abs(g2.transform.position.x - trX) + Mathf.Abs(g2.transform.position.z - trZ) * 0.2f;
            return G1dist.CompareTo(G2dist);
        });
        result.RemoveRange(wParams.targetCount, result.Count - wParams.targetCount);
        return result;
	}
	
	public string Name{
		get{
			return wParams.Name;
		}
	}
	
	public string Description{
		get{
			return wParams.Description;
		}
	}
	
	/// <summary>
	/// Null until Init has run.
	/// </summary>
	public WeaponParams WParams{
		get{
			return wParams;
		}
	}
	
	public bool IsShooting{
		get{			
			return isShooting;
		}
	}
}
