using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The saved game. Every value lives in PlayerPrefs under "player_" keys and is written when it
/// changes; the owned items and selected perks are kept in the lists below, read by the
/// constructor and written by SaveData. Level 0 means a new game.
/// </summary>
public class Player
{
	public enum eBuyType
	{
		normal,							// at price
		early,							// before its unlock level, at twice the price
		special_offer_buy,				// price x SPECIAL_OFFER_VALUE
		special_offer_unlock_and_buy,	// before its unlock level, twice the price x SPECIAL_OFFER_VALUE
	}

	public static int SCORE_MULTIPLIER = 5;			// score bonus in percent per player level
	public static float SPECIAL_OFFER_VALUE = 0.5f;
	public static int REMIND_VEHICLE_DAY = 5;			// runs without a vehicle buy or upgrade before a reminder
	public static int REMIND_WEAPON_DAY = 7;
	public static int ENERGY_RECHARGE_TIME = 600;		// seconds of real time per energy unit
	static int MAX_ENERGY = 5;

	public static int GetRewardCoinOnLevel(int level) { return level * 1000; }
	public static int GetFacebookShareReward(eFacebookShareType type) { return type == eFacebookShareType.levelUp ? 500 : 250; }
	public static int GetRefillCoinValue() { return 1000; }

	public List<Vehicle.eVehicleID> ownedVehicles = new List<Vehicle.eVehicleID>();
	public Dictionary<Weapon.eWeaponID, int> ownedWeapons = new Dictionary<Weapon.eWeaponID, int>();	// weapon -> upgrade level
	public Dictionary<Map.eMapId, bool> ownedMaps = new Dictionary<Map.eMapId, bool>();
	public List<PerkItem.eID> selectedPerkItemIds = new List<PerkItem.eID>();

	public Player()
	{
		Load();
		RecalculateEnergy();
	}

	// ------ stored values -------

	static string Key(string name) { return "player_" + name; }
	static int GetInt(string name, int def = 0) { return PlayerPrefs.GetInt(Key(name), def); }
	static void SetInt(string name, int value) { PlayerPrefs.SetInt(Key(name), value); PlayerPrefs.Save(); }
	static bool GetBool(string name, bool def = false) { return GetInt(name, def ? 1 : 0) == 1; }
	static void SetBool(string name, bool value) { SetInt(name, value ? 1 : 0); }
	static void Store(string name, int value) { if (GetInt(name, -1) != value) PlayerPrefs.SetInt(Key(name), value); }

	// Perks are selected and paid for together with a change of cash, so the lists are saved with it.
	public int Cash
	{
		get { return GetInt("Cash"); }
		set
		{
			SetInt("Cash", value);
			SaveData();
			if (CGame.menuLayer != null)
				CGame.menuLayer.RefreshUserCashInfoGUI();
			if (CGame.popupLayer != null)
				CGame.popupLayer.RefreshUserCashInfoGUI();
		}
	}
	public int Level { get { return GetInt("Level"); } set { SetInt("Level", value); } }
	// Counts started runs; the runs since the last vehicle or weapon change count along.
	public int Day
	{
		get { return GetInt("Day"); }
		set
		{
			ElapsedCarModifyDay += value - Day;
			ElapsedWeaponModifyDay += value - Day;
			SetInt("Day", value);
		}
	}
	public int ElapsedCarModifyDay { get { return GetInt("ElapsedCarModifyDay"); } set { SetInt("ElapsedCarModifyDay", value); } }
	public int ElapsedWeaponModifyDay { get { return GetInt("ElapsedWeaponModifyDay"); } set { SetInt("ElapsedWeaponModifyDay", value); } }

	public int HiScore { get { return GetInt("HiScore"); } set { SetInt("HiScore", value); } }
	public int DistanceRecord { get { return GetInt("DistanceRecord"); } set { SetInt("DistanceRecord", value); } }
	public int ZombiesKilledInOneRunMax { get { return GetInt("ZombiesKilledInOneRunMax"); } set { SetInt("ZombiesKilledInOneRunMax", value); } }
	public int ComboMax { get { return GetInt("ComboMax"); } set { SetInt("ComboMax", value); } }
	public int DrivenDistance { get { return GetInt("DrivenDistance"); } set { SetInt("DrivenDistance", value); } }
	public int ZombiesKilled { get { return GetInt("ZombiesKilled"); } set { SetInt("ZombiesKilled", value); } }

	public Vehicle.eVehicleID SelectedVehicleID { get { return (Vehicle.eVehicleID)GetInt("SelectedVehicleID", (int)Vehicle.eVehicleID.OldCar); } set { SetInt("SelectedVehicleID", (int)value); } }
	public Weapon.eWeaponID SelectedWeaponID { get { return (Weapon.eWeaponID)GetInt("SelectedWeaponID"); } set { SetInt("SelectedWeaponID", (int)value); } }
	public Map.eMapId MapId { get { return (Map.eMapId)GetInt("MapId", (int)Map.eMapId.desert); } set { SetInt("MapId", (int)value); } }
	public GfxSettings.eQualityDetail Quality { get { return (GfxSettings.eQualityDetail)GetInt("Quality", (int)GfxSettings.eQualityDetail.medium); } set { SetInt("Quality", (int)value); } }
	public GfxSettings.eControl Control { get { return (GfxSettings.eControl)GetInt("Control"); } set { SetInt("Control", (int)value); } }
	public string Version { get { return PlayerPrefs.GetString(Key("Version"), ""); } set { PlayerPrefs.SetString(Key("Version"), value); PlayerPrefs.Save(); } }

	public bool Has_IAP_DoubleCoins { get { return GetBool("Has_IAP_DoubleCoins"); } set { SetBool("Has_IAP_DoubleCoins", value); } }
	public bool Has_IAP_EnergyMultiplier { get { return GetBool("Has_IAP_EnergyMultiplier"); } set { SetBool("Has_IAP_EnergyMultiplier", value); } }
	public bool Has_IAP_GoPremium { get { return GetBool("Has_IAP_GoPremium"); } set { SetBool("Has_IAP_GoPremium", value); } }
	public bool Has_IAP_UnlockedAllItem { get { return GetBool("Has_IAP_UnlockedAllItem"); } set { SetBool("Has_IAP_UnlockedAllItem", value); } }
	// 1: the offer may still be shown, 2: shown or bought.
	public int NeedGoPremiumNotification { get { return GetInt("NeedGoPremiumNotification", 1); } set { SetInt("NeedGoPremiumNotification", value); } }
	public int NeedTripleKeyNotification { get { return GetInt("NeedTripleKeyNotification", 1); } set { SetInt("NeedTripleKeyNotification", value); } }

	public bool Is18Checked { get { return GetBool("Is18Checked"); } set { SetBool("Is18Checked", value); } }
	public bool IsBloodEnabled { get { return GetBool("IsBloodEnabled", true); } set { SetBool("IsBloodEnabled", value); } }
	public bool IsMusicEnabled { get { return GetBool("IsMusicEnabled", true); } set { SetBool("IsMusicEnabled", value); } }
	public bool IsVoiceEnabled { get { return GetBool("IsVoiceEnabled", true); } set { SetBool("IsVoiceEnabled", value); } }
	public bool IsFacebookLiked { get { return GetBool("IsFacebookLiked"); } set { SetBool("IsFacebookLiked", value); } }
	public bool IsFreeEnergieRefillUsed { get { return GetBool("IsFreeEnergieRefillUsed"); } set { SetBool("IsFreeEnergieRefillUsed", value); } }

	public bool IngameTutorialStart { get { return GetBool("IngameTutorialStart"); } set { SetBool("IngameTutorialStart", value); } }
	public bool IngameTutorialSteering { get { return GetBool("IngameTutorialSteering"); } set { SetBool("IngameTutorialSteering", value); } }
	public bool IngameTutorialCombo { get { return GetBool("IngameTutorialCombo"); } set { SetBool("IngameTutorialCombo", value); } }
	public bool IngameTutorialCrash { get { return GetBool("IngameTutorialCrash"); } set { SetBool("IngameTutorialCrash", value); } }
	public bool IngameTutorialJumper { get { return GetBool("IngameTutorialJumper"); } set { SetBool("IngameTutorialJumper", value); } }
	public bool IngameTutorialBeastMode { get { return GetBool("IngameTutorialBeastMode"); } set { SetBool("IngameTutorialBeastMode", value); } }

	// ------ owned items -------

	void Load()
	{
		ownedVehicles.Clear();
		foreach (Vehicle.eVehicleID id in Vehicle.vehicleParams.Keys)
			if (GetInt("Vehicle" + (int)id, id == Vehicle.eVehicleID.OldCar ? 1 : 0) == 1)
				ownedVehicles.Add(id);

		ownedWeapons.Clear();
		foreach (Weapon.eWeaponID id in Weapon.weaponParams.Keys)
			if (GetInt("Weapon" + (int)id) > 0)
				ownedWeapons[id] = GetInt("Weapon" + (int)id) - 1;

		ownedMaps.Clear();
		foreach (Map.eMapId id in Enum.GetValues(typeof(Map.eMapId)))
			if (GetInt("Map" + (int)id) == 1)
				ownedMaps[id] = true;

		selectedPerkItemIds.Clear();
		foreach (PerkItem.eID id in Enum.GetValues(typeof(PerkItem.eID)))
			if (GetInt("Perk" + (int)id) == 1)
				selectedPerkItemIds.Add(id);
	}

	public void SaveData()
	{
		foreach (Vehicle.eVehicleID id in Vehicle.vehicleParams.Keys)
			Store("Vehicle" + (int)id, ownedVehicles.Contains(id) ? 1 : 0);
		foreach (Weapon.eWeaponID id in Weapon.weaponParams.Keys)
			Store("Weapon" + (int)id, ownedWeapons.ContainsKey(id) ? ownedWeapons[id] + 1 : 0);
		foreach (Map.eMapId id in Enum.GetValues(typeof(Map.eMapId)))
			Store("Map" + (int)id, ownedMaps.ContainsKey(id) && ownedMaps[id] ? 1 : 0);
		foreach (PerkItem.eID id in Enum.GetValues(typeof(PerkItem.eID)))
			Store("Perk" + (int)id, selectedPerkItemIds.Contains(id) ? 1 : 0);
		PlayerPrefs.Save();
	}

	public bool HasVehicle(Vehicle.eVehicleID id) { return ownedVehicles.Contains(id); }

	// False when the cash does not cover the price of the buy type; the caller selects the vehicle.
	public bool BuyVehicle(Vehicle.eVehicleID id, eBuyType buyType)
	{
		int price = Vehicle.vehicleParams[id].price;
		if (buyType == eBuyType.early)
			price *= 2;
		else if (buyType == eBuyType.special_offer_buy)
			price = (int)(price * SPECIAL_OFFER_VALUE);
		else if (buyType == eBuyType.special_offer_unlock_and_buy)
			price = (int)(price * 2 * SPECIAL_OFFER_VALUE);

		if (Cash < price)
			return false;
		ownedVehicles.Add(id);
		ElapsedCarModifyDay = 0;
		Cash -= price;
		return true;
	}

	// slot 1: armour (life[]), slot 2: fuel (fuel[])
	public int GetVehicleUpgrade(Vehicle.eVehicleID id, int slot) { return GetInt("Vehicle" + (int)id + "_" + slot); }

	public bool UpgradeVehicle(Vehicle.eVehicleID id, int slot)
	{
		int level = GetVehicleUpgrade(id, slot);
		if (level >= Vehicle.MAX_VEHICLE_UPGRADE)
			return false;
		int price = slot == 1 ? Vehicle.vehicleParams[id].price_armor[level] : Vehicle.vehicleParams[id].price_fuel[level];
		if (Cash < price)
			return false;
		SetInt("Vehicle" + (int)id + "_" + slot, level + 1);
		ElapsedCarModifyDay = 0;
		Cash -= price;
		return true;
	}

	public bool HasWeapon(Weapon.eWeaponID id) { return ownedWeapons.ContainsKey(id); }

	public int GetWeaponUpgrade(Weapon.eWeaponID id)
	{
		int level;
		return ownedWeapons.TryGetValue(id, out level) ? level : 0;
	}

	// Unlocks the weapon now, before its unlock level, at its price.
	public bool BuyWeapon(Weapon.eWeaponID id)
	{
		int price = Weapon.weaponParams[id].price;
		if (Cash < price)
			return false;
		ownedWeapons[id] = 0;
		ElapsedWeaponModifyDay = 0;
		Cash -= price;
		return true;
	}

	public bool UpgradeWeapon(Weapon.eWeaponID id)
	{
		int level = GetWeaponUpgrade(id);
		if (level >= Weapon.MAX_WEAPON_UPGRADE)
			return false;
		int price = Weapon.weaponParams[id].magazinePrices[level];
		if (Cash < price)
			return false;
		ownedWeapons[id] = level + 1;
		ElapsedWeaponModifyDay = 0;
		Cash -= price;
		return true;
	}

	// Gives the weapons that are unlocked: their level is reached, or everything was bought unlocked.
	public void RefreshUnlockedWeapons()
	{
		foreach (Weapon.WeaponParams wp in Weapon.weaponParams.Values)
			if (wp.ID != Weapon.eWeaponID.None && !ownedWeapons.ContainsKey(wp.ID) && (wp.unlockLevel <= Level || Has_IAP_UnlockedAllItem))
				ownedWeapons[wp.ID] = 0;
		SaveData();
	}

	// Weapon upgrades the cash pays for now.
	public int GetWeaponUpgradeCount()
	{
		int count = 0;
		foreach (KeyValuePair<Weapon.eWeaponID, int> w in ownedWeapons)
			if (w.Value < Weapon.MAX_WEAPON_UPGRADE && Cash >= Weapon.weaponParams[w.Key].magazinePrices[w.Value])
				count++;
		return count;
	}

	// Weapon and vehicle upgrades the cash pays for now.
	public int GetAvailableUpgradeCount()
	{
		int count = GetWeaponUpgradeCount();
		foreach (Vehicle.eVehicleID id in ownedVehicles)
		{
			Vehicle.VehicleParams vp = Vehicle.vehicleParams[id];
			if (GetVehicleUpgrade(id, 1) < Vehicle.MAX_VEHICLE_UPGRADE && Cash >= vp.price_armor[GetVehicleUpgrade(id, 1)])
				count++;
			if (GetVehicleUpgrade(id, 2) < Vehicle.MAX_VEHICLE_UPGRADE && Cash >= vp.price_fuel[GetVehicleUpgrade(id, 2)])
				count++;
		}
		return count;
	}

	// ------ energy -------
	// "EnergyTime" holds the moment (DateTime ticks) the unit being recharged started.

	public int GetEnergy() { return GetInt("Energy", MAX_ENERGY); }
	public int GetMaxEnergy() { return MAX_ENERGY; }

	DateTime EnergyTime
	{
		get { return new DateTime(long.Parse(PlayerPrefs.GetString(Key("EnergyTime"), DateTime.Now.Ticks.ToString()))); }
		set { PlayerPrefs.SetString(Key("EnergyTime"), value.Ticks.ToString()); PlayerPrefs.Save(); }
	}

	public void ConsumeEnergy(int amount)
	{
		RecalculateEnergy();
		if (GetEnergy() >= MAX_ENERGY)
			EnergyTime = DateTime.Now;
		SetInt("Energy", Mathf.Max(0, GetEnergy() - amount));
	}

	public void AddEnergy()
	{
		RecalculateEnergy();
		SetInt("Energy", Mathf.Min(MAX_ENERGY, GetEnergy() + 1));
	}

	public void FullRechargeEnergy() { SetInt("Energy", MAX_ENERGY); }

	public void UpdateEnergy() { RecalculateEnergy(); }

	// Gives back one unit per ENERGY_RECHARGE_TIME passed since EnergyTime, also the time the
	// program was closed.
	public void RecalculateEnergy()
	{
		if (GetEnergy() >= MAX_ENERGY)
			return;
		int units = (int)((DateTime.Now - EnergyTime).TotalSeconds / ENERGY_RECHARGE_TIME);
		if (units <= 0)
			return;
		EnergyTime = EnergyTime.AddSeconds(units * ENERGY_RECHARGE_TIME);
		SetInt("Energy", Mathf.Min(MAX_ENERGY, GetEnergy() + units));
	}

	// Seconds until the next unit comes back; 0 when full.
	public float GetRechargeCountdown()
	{
		if (GetEnergy() >= MAX_ENERGY)
			return 0;
		return Mathf.Max(0, ENERGY_RECHARGE_TIME - (float)(DateTime.Now - EnergyTime).TotalSeconds);
	}

	// ------ cloud save -------
	// The progress as "key=value" lines; purchases, settings and energy stay on the device.

	List<string> ProgressKeys()
	{
		List<string> keys = new List<string>();
		foreach (string name in new string[] { "Cash", "Level", "Day", "HiScore", "DistanceRecord", "ZombiesKilledInOneRunMax", "ComboMax", "DrivenDistance", "ZombiesKilled", "IsFacebookLiked",
			"IngameTutorialStart", "IngameTutorialSteering", "IngameTutorialCombo", "IngameTutorialCrash", "IngameTutorialJumper", "IngameTutorialBeastMode" })
			keys.Add(Key(name));
		foreach (Vehicle.eVehicleID id in Vehicle.vehicleParams.Keys)
		{
			keys.Add(Key("Vehicle" + (int)id));
			keys.Add(Key("Vehicle" + (int)id + "_1"));
			keys.Add(Key("Vehicle" + (int)id + "_2"));
		}
		foreach (Weapon.eWeaponID id in Weapon.weaponParams.Keys)
			keys.Add(Key("Weapon" + (int)id));
		foreach (Map.eMapId id in Enum.GetValues(typeof(Map.eMapId)))
			keys.Add(Key("Map" + (int)id));
		return keys;
	}

	public string GetSaveDataStr()
	{
		SaveData();
		List<string> lines = new List<string>();
		foreach (string key in ProgressKeys())
			lines.Add(key + "=" + PlayerPrefs.GetInt(key));
		return string.Join("\n", lines.ToArray());
	}

	// Keeps the better of both: the higher level, cash, records and totals, every item owned on
	// either side at the higher upgrade level, every tutorial done on either side.
	public void MergeData(string data)
	{
		SaveData();
		List<string> keys = ProgressKeys();
		foreach (string line in data.Split('\n'))
		{
			string[] kv = line.Split('=');
			int value;
			if (kv.Length == 2 && keys.Contains(kv[0]) && int.TryParse(kv[1], out value) && value > PlayerPrefs.GetInt(kv[0]))
				PlayerPrefs.SetInt(kv[0], value);
		}
		Load();
		Cash = Cash;	// saves and shows the merged cash
	}
}
