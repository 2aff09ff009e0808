using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The three missions of the player's level, from a table with rising goals. Progress is kept in
/// PlayerPrefs; past the end of the table currentMissions is null (all done).
/// </summary>
public class Missions
{
	public enum eMissionType
	{
		ReachScore,
		ReachDistance,
		DontHitRoadObjectForXKMeters,
		DieXTimes,
		KillZombieWithGun_AnyType,
		KillZombieWithGun_Specific,
		FireBullets,
		GetComboXTimes,
		ReachCombo,
		NearMiss,
		PlayOnMap,
		PlayXDaysInARow,
		RefuelAfterDeath,
		RepairAfterDeath,
		SetComboRecord,
		SetNewDistanceRecord,
		SetNewHiscoreRecord,
		SetZombieKillRecord,
		ShootExplosiveWithWeapon,
		UsePerk_AnyType,
		UsePerk_Specific
	}

	public class Mission
	{
		public eMissionType type;
		public float goal;
		public float progress;
		// The progress the mission screens showed last.
		public float lastProgress;
		public int skipValue;
		// Only events on this map, with this vehicle, of this perk count.
		public Map.eMapId map = Map.eMapId.ANY;
		public Vehicle.eVehicleID vehicle = Vehicle.eVehicleID.None;
		public PerkItem.eID perk = PerkItem.eID.none;
		// This run's sum, for the types reached within one run.
		public float runProgress;

		public Mission(eMissionType type, float goal)
		{
			this.type = type;
			this.goal = goal;
		}

		// "MISSION_<type>" with the goal as {0} and the map or perk name as {1}.
		public string info
		{
			get
			{
				string name = map != Map.eMapId.ANY ? Map.GetMap(map).Name : (perk != PerkItem.eID.none ? PerkItem.GetPerkItem(perk).Name : string.Empty);
				string text = string.Format(Localization.Localize("MISSION_" + type), Util.FormatCash(goal), name);
				if (vehicle != Vehicle.eVehicleID.None)
					text = string.Format(Localization.Localize("MISSION_with_vehicle"), text, Vehicle.vehicleParams[vehicle].Name);
				return text;
			}
		}

		public bool IsCompleted()
		{
			return progress >= goal;
		}

		public void Skip()
		{
			progress = goal;
		}
	}

	public static int SKIP_VALUE_PER_LEVEL = 500;

	public static List<Mission> currentMissions;
	public static Map.eMapId currentMap;
	public static Vehicle.eVehicleID currentVehicle;
	public static event Action<Mission> OnMissionCompleted;

	static int currentLevel;

	static Mission M(eMissionType type, float goal)
	{
		return new Mission(type, goal);
	}

	// One row of three per level, level 1 first; distances in km.
	static Mission[][] Table()
	{
		return new Mission[][] {
			new Mission[] { M(eMissionType.ReachDistance, 0.5f), M(eMissionType.ReachScore, 1500), M(eMissionType.DieXTimes, 2) },
			new Mission[] { new Mission(eMissionType.PlayOnMap, 3) { map = Map.eMapId.desert }, M(eMissionType.ReachDistance, 0.8f), M(eMissionType.GetComboXTimes, 2) },
			new Mission[] { M(eMissionType.FireBullets, 25), M(eMissionType.ReachScore, 4000), M(eMissionType.RefuelAfterDeath, 1) },
			new Mission[] { M(eMissionType.ReachCombo, 4), M(eMissionType.DontHitRoadObjectForXKMeters, 1), M(eMissionType.SetNewHiscoreRecord, 1) },
			new Mission[] { M(eMissionType.ReachDistance, 1.2f), M(eMissionType.UsePerk_AnyType, 1), M(eMissionType.GetComboXTimes, 5) },
			new Mission[] { M(eMissionType.ReachScore, 8000), new Mission(eMissionType.ReachDistance, 1) { vehicle = Vehicle.eVehicleID.Jeep }, M(eMissionType.RepairAfterDeath, 1) },
			new Mission[] { M(eMissionType.KillZombieWithGun_AnyType, 20), M(eMissionType.ReachCombo, 6), M(eMissionType.SetNewDistanceRecord, 1) },
			new Mission[] { M(eMissionType.DontHitRoadObjectForXKMeters, 1.5f), new Mission(eMissionType.UsePerk_Specific, 2) { perk = PerkItem.eID.instant_beast_mode }, M(eMissionType.DieXTimes, 10) },
			new Mission[] { new Mission(eMissionType.PlayOnMap, 3) { map = Map.eMapId.city }, M(eMissionType.ReachScore, 12000), M(eMissionType.SetZombieKillRecord, 1) },
			new Mission[] { M(eMissionType.ReachDistance, 2), M(eMissionType.ReachCombo, 8), M(eMissionType.SetComboRecord, 1) },
			new Mission[] { new Mission(eMissionType.UsePerk_Specific, 2) { perk = PerkItem.eID.ammo_boost }, M(eMissionType.GetComboXTimes, 10), M(eMissionType.ReachScore, 16000) },
			new Mission[] { new Mission(eMissionType.PlayOnMap, 3) { map = Map.eMapId.winter }, M(eMissionType.DontHitRoadObjectForXKMeters, 2), M(eMissionType.FireBullets, 200) },
			new Mission[] { M(eMissionType.ReachDistance, 2.5f), M(eMissionType.SetNewHiscoreRecord, 2), M(eMissionType.RefuelAfterDeath, 3) },
			new Mission[] { M(eMissionType.ReachScore, 20000), M(eMissionType.ReachCombo, 10), new Mission(eMissionType.ReachDistance, 2) { vehicle = Vehicle.eVehicleID.Buggy } },
			new Mission[] { M(eMissionType.UsePerk_AnyType, 5), M(eMissionType.DontHitRoadObjectForXKMeters, 2.5f), M(eMissionType.RepairAfterDeath, 3) },
			new Mission[] { new Mission(eMissionType.UsePerk_Specific, 2) { perk = PerkItem.eID.rage }, M(eMissionType.ReachDistance, 3), M(eMissionType.GetComboXTimes, 15) },
			new Mission[] { M(eMissionType.KillZombieWithGun_AnyType, 100), M(eMissionType.ReachScore, 25000), M(eMissionType.SetNewDistanceRecord, 2) },
			new Mission[] { M(eMissionType.ReachCombo, 12), new Mission(eMissionType.PlayOnMap, 5) { map = Map.eMapId.city }, M(eMissionType.DieXTimes, 25) },
			new Mission[] { M(eMissionType.DontHitRoadObjectForXKMeters, 3), new Mission(eMissionType.ReachScore, 30000) { vehicle = Vehicle.eVehicleID.Hotrod }, M(eMissionType.FireBullets, 500) },
			new Mission[] { M(eMissionType.ReachDistance, 3.5f), M(eMissionType.SetZombieKillRecord, 2), M(eMissionType.SetComboRecord, 2) },
			new Mission[] { new Mission(eMissionType.UsePerk_Specific, 3) { perk = PerkItem.eID.keep_combo }, M(eMissionType.ReachCombo, 15), M(eMissionType.ReachScore, 35000) },
			new Mission[] { new Mission(eMissionType.PlayOnMap, 5) { map = Map.eMapId.winter }, M(eMissionType.FireBullets, 600), M(eMissionType.GetComboXTimes, 20) },
			new Mission[] { M(eMissionType.ReachDistance, 4), M(eMissionType.DontHitRoadObjectForXKMeters, 3.5f), M(eMissionType.RefuelAfterDeath, 5) },
			new Mission[] { M(eMissionType.ReachScore, 40000), M(eMissionType.SetNewHiscoreRecord, 3), M(eMissionType.UsePerk_AnyType, 10) },
			new Mission[] { M(eMissionType.ReachCombo, 18), new Mission(eMissionType.ReachDistance, 3) { vehicle = Vehicle.eVehicleID.Hummer }, M(eMissionType.RepairAfterDeath, 5) },
			new Mission[] { new Mission(eMissionType.UsePerk_Specific, 3) { perk = PerkItem.eID.more_powerups }, M(eMissionType.ReachScore, 45000), M(eMissionType.FireBullets, 800) },
			new Mission[] { M(eMissionType.DontHitRoadObjectForXKMeters, 4), M(eMissionType.SetNewDistanceRecord, 3), M(eMissionType.GetComboXTimes, 25) },
			new Mission[] { M(eMissionType.ReachDistance, 5), M(eMissionType.ReachCombo, 20), new Mission(eMissionType.PlayOnMap, 8) { map = Map.eMapId.city } },
			new Mission[] { M(eMissionType.ReachScore, 50000), M(eMissionType.SetComboRecord, 3), M(eMissionType.DieXTimes, 50) },
			new Mission[] { M(eMissionType.ReachDistance, 6), M(eMissionType.ReachScore, 60000), M(eMissionType.ReachCombo, 25) },
		};
	}

	/// <summary>
	/// A fresh set for the level, nothing done; null past the end of the table.
	/// </summary>
	public static void InitMissionsForLevel(int level)
	{
		currentLevel = level;
		Mission[][] table = Table();
		if (level < 1 || level > table.Length)
		{
			currentMissions = null;
			return;
		}
		currentMissions = new List<Mission>(table[level - 1]);
		foreach (Mission m in currentMissions)
			m.skipValue = SKIP_VALUE_PER_LEVEL * level;
	}

	/// <summary>
	/// The level's set with the progress saved for it.
	/// </summary>
	public static void LoadMissions(int level)
	{
		InitMissionsForLevel(level);
		if (currentMissions == null || PlayerPrefs.GetInt("Missions_level", 0) != level)
			return;
		for (int i = 0; i < currentMissions.Count; i++)
		{
			currentMissions[i].progress = PlayerPrefs.GetFloat("Missions_" + i + "_progress", 0);
			currentMissions[i].lastProgress = PlayerPrefs.GetFloat("Missions_" + i + "_lastProgress", 0);
		}
	}

	public static void SaveMissions()
	{
		PlayerPrefs.SetInt("Missions_level", currentLevel);
		if (currentMissions != null)
		{
			for (int i = 0; i < currentMissions.Count; i++)
			{
				PlayerPrefs.SetFloat("Missions_" + i + "_progress", currentMissions[i].progress);
				PlayerPrefs.SetFloat("Missions_" + i + "_lastProgress", currentMissions[i].lastProgress);
			}
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Forgets the saved progress and starts the current level's set afresh.
	/// </summary>
	public static void ClearSaveData()
	{
		PlayerPrefs.DeleteKey("Missions_level");
		for (int i = 0; i < 3; i++)
		{
			PlayerPrefs.DeleteKey("Missions_" + i + "_progress");
			PlayerPrefs.DeleteKey("Missions_" + i + "_lastProgress");
		}
		InitMissionsForLevel(currentLevel);
	}

	/// <summary>
	/// Feeds a value to the missions of this type (on their map, with their vehicle): counts add
	/// up; score adds up within the run, the distance without a hit since the last road object
	/// hit (OnRoadObjectHit); distance, combo and days are
	/// compared as reached; GetComboXTimes counts each new combo (value 2), UsePerk_Specific each
	/// use of its perk (value = perk id). A mission reaching its goal raises OnMissionCompleted.
	/// </summary>
	public static void OnEvent(eMissionType type, float value)
	{
		if (currentMissions == null)
			return;
		foreach (Mission m in currentMissions)
		{
			if (m == null || m.type != type || m.IsCompleted())
				continue;
			if ((m.map != Map.eMapId.ANY && m.map != currentMap) || (m.vehicle != Vehicle.eVehicleID.None && m.vehicle != currentVehicle))
				continue;

			switch (type)
			{
			case eMissionType.ReachScore:
			case eMissionType.DontHitRoadObjectForXKMeters:
				m.runProgress += value;
				m.progress = Mathf.Max(m.progress, m.runProgress);
				break;
			case eMissionType.ReachDistance:
			case eMissionType.ReachCombo:
			case eMissionType.PlayXDaysInARow:
				m.progress = Mathf.Max(m.progress, value);
				break;
			case eMissionType.GetComboXTimes:
				if (value == 2)
					m.progress++;
				break;
			case eMissionType.UsePerk_Specific:
				if ((int)value == (int)m.perk)
					m.progress++;
				break;
			default:
				m.progress += value;
				break;
			}

			if (m.IsCompleted())
			{
				m.progress = m.goal;
				if (OnMissionCompleted != null)
					OnMissionCompleted(m);
			}
		}
	}

	/// <summary>
	/// The car hit a road object: the distance driven without a hit starts again.
	/// </summary>
	public static void OnRoadObjectHit()
	{
		if (currentMissions == null)
			return;
		foreach (Mission m in currentMissions)
			if (m.type == eMissionType.DontHitRoadObjectForXKMeters)
				m.runProgress = 0;
	}

	/// <summary>
	/// A run is over (or starts): the sums within a run start again.
	/// </summary>
	public static void EndRun()
	{
		if (currentMissions == null)
			return;
		foreach (Mission m in currentMissions)
			m.runProgress = 0;
	}

	/// <summary>
	/// The progress shown now becomes the progress the next screen starts from.
	/// </summary>
	public static void SetLastProgress()
	{
		if (currentMissions == null)
			return;
		foreach (Mission m in currentMissions)
			m.lastProgress = m.progress;
	}

	public static bool IsAllCompleted()
	{
		if (currentMissions == null)
			return true;
		foreach (Mission m in currentMissions)
			if (!m.IsCompleted())
				return false;
		return true;
	}
}
