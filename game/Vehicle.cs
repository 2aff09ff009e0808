using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's car in a run: armour (life), fuel, nitro (beast mode), the mounted weapon, steering
/// input, pickups and death. VehiclePhysics moves it; GameMode counts the run.
/// </summary>
[RequireComponent(typeof(VehiclePhysics), typeof(VehicleSound), typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider), typeof(BoxCollider))]
public class Vehicle : MonoBehaviour
{
	// The order matters: eFacebookShareType is computed as 1 + id.
	public enum eVehicleID
	{
		None = 0,
		OldCar,
		Jeep,
		Buggy,
		Hotrod,
		Hummer,
		Slicer,
		TheMadness,
		Agera,
		Car10
	}

	// The number after the name is the bonus in percent.
	public enum eVehicleAbilities
	{
		ExtraScore_10, ExtraScore_15, ExtraScore_20, ExtraScore_25, ExtraScore_30, ExtraScore_35, ExtraScore_40, ExtraScore_45, ExtraScore_50,
		ExtraCash_5, ExtraCash_10, ExtraCash_15, ExtraCash_20, ExtraCash_25, ExtraCash_30, ExtraCash_35, ExtraCash_40, ExtraCash_45, ExtraCash_50, ExtraCash_75
	}

	// Upgrade levels run from 0 to MAX_VEHICLE_UPGRADE: life and fuel hold one value a level,
	// price_armor and price_fuel the price of the step up from each level below the maximum.
	public static int MAX_VEHICLE_UPGRADE = 5;

	static public Dictionary<eVehicleID, VehicleParams> vehicleParams = new Dictionary<eVehicleID, VehicleParams>(){
		{eVehicleID.OldCar,     new VehicleParams(eVehicleID.OldCar,      1,      0, "VEHICLE_oldcar_name",     "VEHICLE_oldcar_desc",     new int[]{100,120,140,160,180,200}, new int[]{100,115,130,145,160,175}, new int[]{500,1000,2000,3500,5000},     new int[]{500,1000,2000,3500,5000},     25f, 4.0f, 4.0f, 20f, 0.50f, 1.00f, new Vector3(0, 4.0f, -8.0f), 18f, 1, new eVehicleAbilities[]{})},
		{eVehicleID.Jeep,       new VehicleParams(eVehicleID.Jeep,        3,   4000, "VEHICLE_jeep_name",       "VEHICLE_jeep_desc",       new int[]{130,155,180,205,230,255}, new int[]{115,130,145,160,175,190}, new int[]{750,1500,3000,5000,7500},     new int[]{750,1500,3000,5000,7500},     27f, 4.3f, 4.2f, 21f, 0.47f, 0.95f, new Vector3(0, 4.2f, -8.3f), 18f, 1, new eVehicleAbilities[]{eVehicleAbilities.ExtraCash_5})},
		{eVehicleID.Buggy,      new VehicleParams(eVehicleID.Buggy,       6,  10000, "VEHICLE_buggy_name",      "VEHICLE_buggy_desc",      new int[]{160,190,220,250,280,310}, new int[]{130,145,160,175,190,205}, new int[]{1000,2000,4000,6500,10000},   new int[]{1000,2000,4000,6500,10000},   29f, 4.6f, 4.4f, 22f, 0.44f, 0.90f, new Vector3(0, 4.4f, -8.6f), 18f, 1, new eVehicleAbilities[]{eVehicleAbilities.ExtraScore_10, eVehicleAbilities.ExtraCash_10})},
		{eVehicleID.Hotrod,     new VehicleParams(eVehicleID.Hotrod,      9,  18000, "VEHICLE_hotrod_name",     "VEHICLE_hotrod_desc",     new int[]{190,225,260,295,330,365}, new int[]{145,160,175,190,205,220}, new int[]{1500,3000,5500,8500,12500},  new int[]{1500,3000,5500,8500,12500},  31f, 4.9f, 4.6f, 23f, 0.41f, 0.85f, new Vector3(0, 4.6f, -8.9f), 17f, 1, new eVehicleAbilities[]{eVehicleAbilities.ExtraScore_15, eVehicleAbilities.ExtraCash_15})},
		{eVehicleID.Hummer,     new VehicleParams(eVehicleID.Hummer,     12,  28000, "VEHICLE_hummer_name",     "VEHICLE_hummer_desc",     new int[]{220,260,300,340,380,420}, new int[]{160,175,190,205,220,235}, new int[]{2000,4000,7000,11000,16000}, new int[]{2000,4000,7000,11000,16000}, 33f, 5.2f, 4.8f, 24f, 0.38f, 0.80f, new Vector3(0, 4.8f, -9.2f), 17f, 2, new eVehicleAbilities[]{eVehicleAbilities.ExtraScore_20, eVehicleAbilities.ExtraCash_20})},
		{eVehicleID.Slicer,     new VehicleParams(eVehicleID.Slicer,     16,  40000, "VEHICLE_slicer_name",     "VEHICLE_slicer_desc",     new int[]{250,295,340,385,430,475}, new int[]{175,190,205,220,235,250}, new int[]{2500,5000,8500,13500,20000}, new int[]{2500,5000,8500,13500,20000}, 35f, 5.5f, 5.0f, 25f, 0.35f, 0.75f, new Vector3(0, 5.0f, -9.5f), 17f, 2, new eVehicleAbilities[]{eVehicleAbilities.ExtraScore_25, eVehicleAbilities.ExtraCash_25})},
		{eVehicleID.TheMadness, new VehicleParams(eVehicleID.TheMadness, 20,  55000, "VEHICLE_themadness_name", "VEHICLE_themadness_desc", new int[]{280,330,380,430,480,530}, new int[]{190,205,220,235,250,265}, new int[]{3000,6000,10000,16000,24000}, new int[]{3000,6000,10000,16000,24000}, 37f, 5.8f, 5.2f, 26f, 0.32f, 0.70f, new Vector3(0, 5.2f, -9.8f), 16f, 2, new eVehicleAbilities[]{eVehicleAbilities.ExtraScore_30, eVehicleAbilities.ExtraCash_30})},
		{eVehicleID.Agera,      new VehicleParams(eVehicleID.Agera,      25,  75000, "VEHICLE_agera_name",      "VEHICLE_agera_desc",      new int[]{310,365,420,475,530,585}, new int[]{205,220,235,250,265,280}, new int[]{3500,7000,12000,19000,28000}, new int[]{3500,7000,12000,19000,28000}, 39f, 6.1f, 5.4f, 27f, 0.29f, 0.65f, new Vector3(0, 5.4f, -10.1f), 16f, 3, new eVehicleAbilities[]{eVehicleAbilities.ExtraScore_40, eVehicleAbilities.ExtraCash_50})},
		{eVehicleID.Car10,      new VehicleParams(eVehicleID.Car10,      30, 100000, "VEHICLE_car10_name",      "VEHICLE_car10_desc",      new int[]{340,400,460,520,580,640}, new int[]{220,235,250,265,280,295}, new int[]{4000,8000,14000,22000,32000}, new int[]{4000,8000,14000,22000,32000}, 41f, 6.4f, 5.6f, 28f, 0.26f, 0.60f, new Vector3(0, 5.6f, -10.4f), 16f, 3, new eVehicleAbilities[]{eVehicleAbilities.ExtraScore_50, eVehicleAbilities.ExtraCash_75})}
	};

	// -----------------------------------------------
	public class VehicleParams
	{
		public eVehicleID ID;
		public int unlockLevel;
		public int price;
		public string name;
		public string description;
		// for each upgrade level
		public int[] life;
		public int[] fuel;
		public int[] price_armor;
		public int[] price_fuel;
		public float maxSpeed;
		public float acceleration;
		public float turnSpeed;
		public float maxTurnAngle;
		public float slowDownFactor;
		public float shockAbsorbing;
		public Vector3 cameraOffset;
		public float cameraAngle;
		public int energyConsume;
		public eVehicleAbilities[] abilities;

		public VehicleParams(eVehicleID id, int ul, int pr, string n, string desc, int[] l, int[] f, int[] pa, int[] pf, float ms, float acc, float ts, float mta, float sdf, float sa, Vector3 co, float ca, int ec, eVehicleAbilities[] ab)
		{
			ID = id; unlockLevel = ul; price = pr; name = n; description = desc;
			life = l; fuel = f; price_armor = pa; price_fuel = pf;
			maxSpeed = ms; acceleration = acc; turnSpeed = ts; maxTurnAngle = mta;
			slowDownFactor = sdf; shockAbsorbing = sa;
			cameraOffset = co; cameraAngle = ca;
			energyConsume = ec; abilities = ab;
		}

		public string Name {
			get {
				return Localization.Localize(name);
			}
		}
		public string Description {
			get {
				return Localization.Localize(description);
			}
		}
	}

	// -----------------------------------------------
	// The garage steps through the vehicles in order of unlock level and wraps around at the ends.
	static List<eVehicleID> VehiclesByUnlockLevel()
	{
		List<eVehicleID> l = new List<eVehicleID>(vehicleParams.Keys);
		l.Sort((a, b) => vehicleParams[a].unlockLevel != vehicleParams[b].unlockLevel ? vehicleParams[a].unlockLevel.CompareTo(vehicleParams[b].unlockLevel) : a.CompareTo(b));
		return l;
	}

	public static eVehicleID GetNextVehicleByUnlockLevel(eVehicleID id)
	{
		List<eVehicleID> l = VehiclesByUnlockLevel();
		return l[(l.IndexOf(id) + 1) % l.Count];
	}

	public static eVehicleID GetPreviousVehicleByUnlockLevel(eVehicleID id)
	{
		List<eVehicleID> l = VehiclesByUnlockLevel();
		return l[(l.IndexOf(id) - 1 + l.Count) % l.Count];
	}

	// -----------------------------------------------
	public const float FUEL_PER_SECOND = 2;
	// Pickups restore this share of the maximum.
	public const float PICKUP_FUEL = 0.3f;
	public const float PICKUP_REPAIR = 0.25f;
	public const float NITRO_MAX = 100;
	public const float PICKUP_NITRO = 50;
	// A full nitro bar lasts this many seconds of beast mode (longer with the rage perk).
	public const float BEAST_TIME = 6;
	public const float POWERUP_SCORE = 50;
	public const float ROADBLOCK_DAMAGE = 15;
	// Damage per unit of explosion effectiveness (GameMode.OnExplosion).
	public const float EXPLOSION_DAMAGE = 2;
	public const float TILT_SENSITIVITY = 2.5f;
	// The HUD's revive offer: 0.75 s delay, 2.5 s open, and a little margin.
	public const float REVIVE_OFFER_TIME = 3.5f;

	public eVehicleID type;
	public Transform weaponParent;
	public Transform nearMissTriggers;

	[System.NonSerialized]
	public VehiclePhysics vPhysics;

	private float life;
	private float maxLife;
	private float fuel;
	private float maxFuel;
	private float nitro;
	private bool isBeast;
	private bool isAlive;
	private bool isActive;
	private int deaths;
	private Weapon weapon;

	public VehicleParams vParams { get { return vehicleParams[type]; } }
	public Vector3 Position { get { return transform.position; } }
	public float Life { get { return life; } }
	public float Fuel { get { return fuel; } }
	public bool GetAlive { get { return isAlive; } }
	public bool GetActive { get { return isActive; } }

	public static void MuteVehicles(bool mute)
	{
		VehicleSound.MuteAll(mute);
	}

	/// <summary>
	/// Readies the car for a run: armour and fuel from the player's upgrades, the selected weapon
	/// mounted. It stays still until StartEngine.
	/// </summary>
	public void Init()
	{
		Player player = CGame.Instance.player;
		vPhysics = GetComponent<VehiclePhysics>();
		vPhysics.Init(vParams, 0);
		maxLife = life = vParams.life[player.GetVehicleUpgrade(type, 1)];
		maxFuel = fuel = vParams.fuel[player.GetVehicleUpgrade(type, 2)];
		nitro = 0;
		isBeast = false;
		isAlive = true;
		isActive = false;
		MuteVehicles(!player.IsVoiceEnabled);
		InitWeapon();
	}

	public void InitInGarage()
	{
		vPhysics = GetComponent<VehiclePhysics>();
		vPhysics.InitInGarage();
	}

	// With the instant beast perk the run starts in beast mode, the nitro full.
	public void StartEngine()
	{
		isAlive = true;
		isActive = true;
		vPhysics.Wakeup();
		if (CGame.Instance.player.selectedPerkItemIds.Contains(PerkItem.eID.instant_beast_mode))
		{
			nitro = NITRO_MAX;
			SetBeastMode(true);
		}
	}

	public void SetActive(bool active)
	{
		isActive = active;
		if (active)
		{
			vPhysics.Wakeup();
			return;
		}
		StopShootWeapon();
		vPhysics.Sleep();
		if (vPhysics.vSound != null)
			vPhysics.vSound.StopEngine();
	}

	/// <summary>
	/// Mounts the selected weapon under weaponParent with a full magazine at its upgrade level.
	/// </summary>
	void InitWeapon()
	{
		if (weapon != null)
			Destroy(weapon.gameObject);
		weapon = null;
		Weapon.eWeaponID id = CGame.Instance.player.SelectedWeaponID;
		if (id == Weapon.eWeaponID.None)
			return;
		weapon = Instantiate(CGame.Instance.GetWeaponPrefab(id)) as Weapon;
		weapon.transform.parent = weaponParent;
		weapon.transform.localPosition = Vector3.zero;
		weapon.transform.localRotation = Quaternion.identity;
		weapon.Init(CGame.Instance.player.GetWeaponUpgrade(id));
	}

	/// <summary>
	/// After a level-up: the selected weapon is mounted again.
	/// </summary>
	public void UpdateAvailableWeapons()
	{
		InitWeapon();
	}

	public void StartShootWeapon()
	{
		if (weapon != null)
			weapon.StartShoot();
	}

	public void StopShootWeapon()
	{
		if (weapon != null)
			weapon.StopShoot();
	}

	// An ability gives the percent in its name, e.g. ExtraScore_10 a factor of 1.1; 1 without it.
	public float getScoreBonus(eVehicleAbilities ability)
	{
		if (System.Array.IndexOf(vParams.abilities, ability) < 0)
			return 1;
		string n = ability.ToString();
		return 1 + int.Parse(n.Substring(n.IndexOf('_') + 1)) / 100f;
	}

	public float getCashBonus(eVehicleAbilities ability)
	{
		return getScoreBonus(ability);
	}

	void Update()
	{
		GameMode gameMode = Gamelogic.GameMode();
		if (!isActive || gameMode == null || gameMode.State != GameMode.eState.inprogress)
			return;

		if (isAlive)
		{
			vPhysics.SetInput(GetSteering());
			fuel = Mathf.Max(0, fuel - FUEL_PER_SECOND * Time.deltaTime);
			if (fuel <= 0)
				Die(GameMode.eDeathType.out_of_fuel);
		}

		if (isBeast)
		{
			nitro -= NITRO_MAX / BEAST_TIME * gameMode.beastReductionMultiplier * Time.deltaTime;
			if (nitro <= 0)
			{
				nitro = 0;
				SetBeastMode(false);
			}
		}

		HUD hud = CGame.menuLayer.hud;
		if (hud != null)
		{
			hud.SetFuel(fuel, maxFuel);
			hud.SetArmor((int)life, (int)maxLife);
			hud.SetNitro(nitro, NITRO_MAX, isBeast);
			hud.SetAmmo(weapon != null ? weapon.Magazines : 0);
			CGame.menuLayer.SetHUDDistance((int)transform.position.z);
		}
	}

	/// <summary>
	/// Push control: a touch (or the mouse) on the left half steers left, on the right half right.
	/// Tilt control: the sideways tilt of the device.
	/// </summary>
	float GetSteering()
	{
		if (CGame.Instance.player.Control == GfxSettings.eControl.tilt)
			return Mathf.Clamp(Input.acceleration.x * TILT_SENSITIVITY, -1f, 1f);

		float steer = 0;
		for (int i = 0; i < Input.touchCount; i++)
			steer += Input.GetTouch(i).position.x < Screen.width * 0.5f ? -1 : 1;
		if (Input.touchCount == 0 && Input.GetMouseButton(0))
			steer = Input.mousePosition.x < Screen.width * 0.5f ? -1 : 1;
		return Mathf.Clamp(steer, -1f, 1f);
	}

	void SetBeastMode(bool on)
	{
		isBeast = on;
		vPhysics.SPM_Fokozat(on);
		if (!on)
			return;
		SoundManager.Instance.playBeastLoop();
		if (!CGame.Instance.player.IngameTutorialBeastMode)
			CGame.popupLayer.ShowTutorialGUI(Tutorial.eIngameID.beast, Localization.Localize("TUTORIAL_4_title"), Localization.Localize("TUTORIAL_4_desc"));
	}

	// The engine calls these when the car touches a road object; both end in OnRoadObjectHit.
	void OnTriggerEnter(Collider other)
	{
		RoadObject ro = other.GetComponent<RoadObject>();
		if (ro != null)
			OnRoadObjectHit(ro);
	}

	void OnCollisionEnter(Collision collision)
	{
		RoadObject ro = collision.gameObject.GetComponent<RoadObject>();
		if (ro != null)
			OnRoadObjectHit(ro);
	}

	/// <summary>
	/// The car's side of a touch: a zombie slows it down, a roadblock also costs armour (neither in
	/// beast mode), a powerup is picked up. The road object's own side (a zombie dying, a barrel
	/// blowing up) is RoadObject's.
	/// </summary>
	public void OnRoadObjectHit(RoadObject ro)
	{
		if (!isAlive)
			return;

		if (ro.type > RoadObject.eType.beginZombie && ro.type < RoadObject.eType.endZombie)
		{
			if (!isBeast)
				vPhysics.Slowdown(0.1f);
		}
		else if (ro.type > RoadObject.eType.beginRoadblock && ro.type < RoadObject.eType.endRoadblock)
		{
			if (isBeast)
				return;
			vPhysics.Slowdown(0.5f);
			SoundManager.Instance.playCarHitSounds();
			Missions.OnRoadObjectHit();
			if (!CGame.Instance.player.IngameTutorialCrash)
				CGame.popupLayer.ShowTutorialGUI(Tutorial.eIngameID.crash, Localization.Localize("TUTORIAL_2_title"), Localization.Localize("TUTORIAL_2_desc"));
			TakeDamage(ROADBLOCK_DAMAGE);
		}
		else if (ro.type > RoadObject.eType.beginPowerUp && ro.type < RoadObject.eType.endPowerUp && ro.isActive)
		{
			PickUp(ro.type);
			ro.Deactivate();
		}
	}

	void PickUp(RoadObject.eType t)
	{
		GameMode gameMode = Gamelogic.GameMode();
		switch (t)
		{
		case RoadObject.eType.powerup_coin:
			gameMode.AddRoadCash();
			SoundManager.Instance.Play2DSound(SoundManager.eSounds.Ingame_Coin, transform);
			break;
		case RoadObject.eType.powerup_fuel:
			fuel = Mathf.Min(maxFuel, fuel + maxFuel * PICKUP_FUEL);
			gameMode.AddScore(POWERUP_SCORE, GameMode.eScoreReason.powerup_picked_fuel);
			SoundManager.Instance.Play2DSound(SoundManager.eSounds.Ingame_Fuel, transform);
			break;
		case RoadObject.eType.powerup_repairkit:
			life = Mathf.Min(maxLife, life + maxLife * PICKUP_REPAIR);
			gameMode.AddScore(POWERUP_SCORE, GameMode.eScoreReason.powerup_picked_armor);
			SoundManager.Instance.Play2DSound(SoundManager.eSounds.Ingame_RepairKit, transform);
			break;
		case RoadObject.eType.powerup_nitro:
			nitro = Mathf.Min(NITRO_MAX, nitro + PICKUP_NITRO);
			if (nitro >= NITRO_MAX && !isBeast)
				SetBeastMode(true);
			gameMode.AddScore(POWERUP_SCORE, GameMode.eScoreReason.powerup_picked_nitro);
			SoundManager.Instance.Play2DSound(SoundManager.eSounds.Ingame_NitroPickUp, transform);
			break;
		case RoadObject.eType.powerup_ammo:
			// A weapon that broke apart on its last shot is mounted anew.
			if (weapon != null)
				weapon.Reload();
			else
				InitWeapon();
			gameMode.AddScore(POWERUP_SCORE, GameMode.eScoreReason.powerup_picked_ammo);
			SoundManager.Instance.Play2DSound(SoundManager.eSounds.Ingame_AmmoPickUp, transform);
			break;
		}
	}

	/// <summary>
	/// Caught in an explosion; effectiveness is 0 at the edge of its radius and negative beyond.
	/// </summary>
	public void OnExploded(float effectiveness)
	{
		if (effectiveness <= 0 || !isAlive || isBeast)
			return;
		vPhysics.Slowdown(Mathf.Clamp01(effectiveness * 0.05f));
		TakeDamage(effectiveness * EXPLOSION_DAMAGE);
	}

	void TakeDamage(float damage)
	{
		life = Mathf.Max(0, life - damage);
		CGame.menuLayer.SetDamageTaken((int)damage);
		if (life <= 0)
			Die(GameMode.eDeathType.out_of_life);
	}

	/// <summary>
	/// Out of fuel the car rolls to a halt, out of armour it crashes; the HUD offers a revive, and
	/// once the offer has passed unused the run is over (the empty car blows up first).
	/// </summary>
	void Die(GameMode.eDeathType deathType)
	{
		isAlive = false;
		StopShootWeapon();
		if (isBeast)
			SetBeastMode(false);
		if (deathType == GameMode.eDeathType.out_of_fuel)
		{
			vPhysics.OutOfFuel();
			SoundManager.Instance.Play2DSound(SoundManager.eSounds.Ingame_Out_Of_Fuel, transform);
		}
		else
		{
			vPhysics.OutOfArmor();
		}
		if (CGame.menuLayer.hud != null)
			CGame.menuLayer.hud.SetEndGame(deathType);
		deaths++;
		StartCoroutine(WaitForRevive(deathType, deaths));
	}

	IEnumerator WaitForRevive(GameMode.eDeathType deathType, int death)
	{
		yield return new WaitForSeconds(REVIVE_OFFER_TIME);
		if (isAlive || death != deaths)
			yield break;
		if (deathType == GameMode.eDeathType.out_of_fuel)
		{
			vPhysics.OutOfFuelExplosion();
			vPhysics.PlayCraterFireFX();
			SoundManager.Instance.Play2DSound(SoundManager.eSounds.Ingame_Car_Explosion, transform);
			yield return new WaitForSeconds(1);
		}
		Gamelogic.GameMode().GameOver(deathType);
	}

	/// <summary>
	/// A paid or free revive: refuels or repairs in full and drives on.
	/// </summary>
	public void Revive(GameMode.eDeathType deathType)
	{
		if (deathType == GameMode.eDeathType.out_of_life)
			life = maxLife;
		else
			fuel = maxFuel;
		isAlive = true;
		isActive = true;
		vPhysics.Revive();
		if (CGame.menuLayer.hud != null)
			CGame.menuLayer.hud.SetInGame();
	}
}
