/*
 * Runs one play session from setup to results. Init finds the road generators in the scene and
 * spawns the selected vehicle. StartGame applies the chosen perks and mission hooks and switches
 * to inprogress. Update, called once per frame, turns forward movement into score, times out
 * combos and shows record messages. GameOver banks any pending combo score, works out cash and
 * records, and reports them. Kill score collects in a combo pot that LoseCombo adds to the score,
 * either at once or after a one-second delay that Update applies. State blocks Update's per-frame
 * work, but the delayed score is applied in any state.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameMode
{
	/// <summary>
	/// Replaced by InitVehicle and destroyed by DeInit. Most methods here assume it is set.
	/// </summary>
	public Vehicle vehicle;
	public RoadGenerator roadGenerator;
	public RoadObjectGenerator roadObjectGenerator;
	[HideInInspector]
	public bool hasAmmoBoosterPerk;
	[HideInInspector]
	public float beastReductionMultiplier = 1;
	
	public enum eDeathType {
		none,
		falloff,
		out_of_life,
		out_of_fuel,
		cleared
	}
	/// <summary>
	/// GameOver records only the first cause. While it is none, distance keeps adding score and the
	/// HUD keeps updating.
	/// </summary>
	public eDeathType deathType = eDeathType.none;
	
	public enum eScoreReason {
		none,
		distance,
		zombie_killed,
		powerup_picked_ammo,
		powerup_picked_nitro,
		powerup_picked_fuel,
		powerup_picked_armor,
		combo
	}
	
	public enum eState {
		none,
		inprogress,
		paused,
		endgame
	}
	
	[System.NonSerialized]
	public eState State = eState.none;

	private float score;
	private int kills;
	private int killsAfterDeath;
	/// <summary>
	/// Holds the combo as shown on the HUD, which is zombieKillCombo + 1.
	/// </summary>
	private int comboMax;
	
	/// <summary>
	/// Parallel to timeEvents, index for index. The oldest pair is dropped three seconds after it
	/// was added.
	/// </summary>
	private List<string> txtEvents = new List<string>();
	private List<float> timeEvents = new List<float>();

	/// <summary>
	/// Seconds allowed between kills for a kill to extend the combo.
	/// </summary>
	public const float COMBO_DEADTIME = 5;
	private float lastZombieKilledTime = 0f;
	/// <summary>
	/// Counts chained kills after the first one, so the displayed combo is one higher.
	/// </summary>
	private int zombieKillCombo = 0;	
	
	/// <summary>
	/// Z position at the previous inprogress Update, used to get each frame's forward movement.
	/// </summary>
	private float lastVhcPosZ = 0f;
	
	/// <summary>
	/// Goes up by 5 for each AddRoadCash call. GameOver scales it by the vehicle cash bonus.
	/// </summary>
	private int roadCash;
	private int burnedVehiclesCash;
	
	/// <summary>
	/// Kill score not yet in score. LoseCombo moves it in and sets this back to 0.
	/// </summary>
	private float current_combo_score = 0;
	/// <summary>
	/// Share of the combo count kept when a combo is lost: 0.2 with the keep_combo perk, otherwise
	/// 0. For example, a count of 12 becomes (int)(12 * 0.2) = 2.
	/// </summary>
	private float ComboKeepPercent = 0;
	
	/// <summary>
	/// Set the first time Update sees this record beaten, so the message and mission event fire
	/// only once.
	/// </summary>
	private bool isHiScore;
	private bool isBestDistance;
	private bool isKillsRecord;
	private bool isComboRecord;
	
	/// <summary>
	/// Combo score waiting to be added. The matching time is when Update adds it; a time of 0 means
	/// nothing is waiting.
	/// </summary>
	private float scoreToAddWithDelay = 0;
	private float scoreToAddWithDelayTime = 0;
	
	public int reviveCount = 0;
	public int freeReviveCount = 0;	
	
	/// <summary>
	/// Product of the vehicle's nine ExtraScore ability factors. It multiplies every score gain in
	/// AddScore.
	/// </summary>
	private float vehicleScoreBonus = 0;
	
//direct access for medalUI
	[HideInInspector]
	public List<Score> friendsDistanceRecord;
	
	private Vector3 vehiclePosition;
	/// <summary>
	/// Follows the vehicle's z until the first kill and then stops changing. It feeds the
	/// AvoidZombies2KM achievement.
	/// </summary>
	private float maxDistanceWithoutKills;
	private float distance;
	
	/// <summary>
	/// The float score is cut down to whole points.
	/// </summary>
	public int GetScore() { return (int)score; }

	/// <summary>
	/// Missions are loaded before anything else, and the leaderboard snapshot is taken before the
	/// scene objects are found. The generators must be initialised before their distance is set to
	/// 0.
	/// </summary>
	public void Init() {
		Missions.currentMap = CGame.Instance.player.MapId;
		Missions.currentVehicle = CGame.Instance.player.SelectedVehicleID;
		Missions.LoadMissions(CGame.Instance.player.Level);
		InitFriendsDistanceRecord();
		ChangeState (eState.none);

		// Both objects must exist in the loaded scene under exactly these names.
		roadGenerator = GameObject.Find ("RoadGenerator").GetComponent <RoadGenerator>();
		roadObjectGenerator = GameObject.Find ("RoadObjectGenerator").GetComponent <RoadObjectGenerator>();

		roadObjectGenerator.Init ();
		roadGenerator.Init ();
		roadGenerator.SetDistanceTaken(0);
		roadObjectGenerator.SetDistanceTaken(0);
		
		InitVehicle ();
		
		CameraLogic cameraLogic = Camera.main.GetComponent<CameraLogic>();
		cameraLogic.SetStartGameMode(true);
		
		score = 0;
		kills = 0;
		killsAfterDeath = 0;
		lastZombieKilledTime = 0;
		zombieKillCombo = 0;
		lastVhcPosZ = 0;
		roadCash = 0;
		
		Missions.EndRun();
	}
	
	/// <summary>
	/// Picks the distance leaderboard for the current scene index and copies it into a new list. In
	/// any other scene, or when the social plugin returns null, the list stays empty.
	/// </summary>
	private void InitFriendsDistanceRecord()
	{
		if (friendsDistanceRecord != null)
		friendsDistanceRecord.Clear();
		List<Score> friendsRecord = null;
		switch (Application.loadedLevel)
		{
		case (int)CGame.eApplicationLevels.game_desert:
			friendsRecord = PluginManager.social.GetScores(eLeaderboard.Desert_Distance);
			break;
		case (int)CGame.eApplicationLevels.game_city:
			friendsRecord = PluginManager.social.GetScores(eLeaderboard.City_Distance);
			break;
		case (int)CGame.eApplicationLevels.game_winter:
			friendsRecord = PluginManager.social.GetScores(eLeaderboard.Winter_Distance);
			break;
		}
		
		if (friendsRecord == null)
			friendsDistanceRecord = new List<Score>();
		else
			friendsDistanceRecord = new List<Score>(friendsRecord);

//if you have no friends entries => will be null; set an empty array		
		if (friendsDistanceRecord == null) 
			friendsDistanceRecord = new List<Score>();

		// Sorts from highest score to lowest. For example, 300, 900, 500 become 900, 500, 300.
		friendsDistanceRecord.Sort(
		delegate(Score f1, Score f2)
			{
				return f2.score.CompareTo (f1.score);
			}
		);
	}
	
	/// <summary>
	/// Decides whether to show a friend's distance marker. Friends at or above the player's record
	/// are always shown. Friends below it pass a random check that gets stricter as more friends
	/// fall below the record, and then a second 70% check if they are under half the record.
	/// </summary>
	public bool NeedFriendDistanceRecordShowed(Score sc)
	{
		int playerRecord = CGame.Instance.player.DistanceRecord;
	
		if (sc.score >= playerRecord)
			return true;
		int FriendsCountWithLessScores = 0;
		
		foreach (Score _sc in friendsDistanceRecord)
		{
			if (_sc.score < playerRecord)
			FriendsCountWithLessScores++;
		}
		
		bool result = false;
		
		// With 4 friends below the record the chance is 0.30 + 1/3 ≈ 0.63. With 8 it is 0.30 + 1/6
		// ≈ 0.47. With 3 or fewer, every friend passes this step.
		if (FriendsCountWithLessScores > 3)
			result = Random.value < 0.30f + 1f / (FriendsCountWithLessScores * 0.75f);
		else
			result = true;

		if (result == false)
			return false;
		
		
		// For example, a score of 400 against a record of 1000 gives 0.4, so the friend is kept
		// only 70% of the time.
		float percent = (float)sc.score / (float)playerRecord;
		if (percent < 0.5f)
		return Random.value < 0.70f;
			else
		return true;
	}

	/// <summary>
	/// Destroys any earlier vehicle before spawning a new one, so only one vehicle exists. The new
	/// vehicle is placed at z = -10, and from then on its z is treated as the distance driven.
	/// </summary>
	public void InitVehicle() {
		if (vehicle != null)
			GameObject.Destroy(vehicle.gameObject);
		
		vehicle = Object.Instantiate(CGame.Instance.GetVehiclePrefab(CGame.Instance.player.SelectedVehicleID)) as Vehicle; //Car
		vehicle.transform.position = new Vector3(0, 0, -10);
		vehicle.transform.rotation = Quaternion.identity;
		vehicle.Init();
		
		// The factors are multiplied, so factors of 1.1 and 1.2 with all the others at 1 give
		// 1.32.
		vehicleScoreBonus = vehicle.getScoreBonus(Vehicle.eVehicleAbilities.ExtraScore_10) 
		* vehicle.getScoreBonus (Vehicle.eVehicleAbilities.ExtraScore_15) 
		* vehicle.getScoreBonus (Vehicle.eVehicleAbilities.ExtraScore_20) 
		* vehicle.getScoreBonus (Vehicle.eVehicleAbilities.ExtraScore_25) 
		* vehicle.getScoreBonus (Vehicle.eVehicleAbilities.ExtraScore_30) 
		* vehicle.getScoreBonus (Vehicle.eVehicleAbilities.ExtraScore_35) 
		* vehicle.getScoreBonus (Vehicle.eVehicleAbilities.ExtraScore_40) 
		* vehicle.getScoreBonus (Vehicle.eVehicleAbilities.ExtraScore_45) 
		* vehicle.getScoreBonus (Vehicle.eVehicleAbilities.ExtraScore_50);
	}

	/// <summary>
	/// Needs Init to have spawned the vehicle first. Perk flags are worked out again on every
	/// start, so a new perk selection takes effect.
	/// </summary>
	public void StartGame() {
		if (CameraLogic.Instance != null) {
			CameraLogic.Instance.AttachToVehicle(vehicle);
		}		

		vehicle.StartEngine();
		ChangeState(eState.inprogress);
		if (CGame.Instance.player.selectedPerkItemIds.Contains(PerkItem.eID.rage)) {
			beastReductionMultiplier = 0.5f;
		} else {
			beastReductionMultiplier = 1;
		}
		if (CGame.Instance.player.selectedPerkItemIds.Contains(PerkItem.eID.keep_combo)) {
			ComboKeepPercent = 0.2f;
		} else {
			ComboKeepPercent = 0f;	
		}
		if (CGame.Instance.player.selectedPerkItemIds.Contains(PerkItem.eID.ammo_boost)) {
			hasAmmoBoosterPerk = true;
		} else {
			hasAmmoBoosterPerk = false;
		}
		
		// Reports how many perks are selected, then reports each perk's id on its own.
		Missions.OnEvent(Missions.eMissionType.UsePerk_AnyType, CGame.Instance.player.selectedPerkItemIds.Count);
		foreach (PerkItem.eID perkID in CGame.Instance.player.selectedPerkItemIds) {
			Missions.OnEvent(Missions.eMissionType.UsePerk_Specific, (int)perkID);
		}
		
		Missions.OnEvent(Missions.eMissionType.PlayOnMap, 1);
		
		// Near-miss triggers are kept only when a current mission needs them. Otherwise they are
		// destroyed for the whole run.
		bool isMissionWithNearMiss = false;
		if (Missions.currentMissions != null) {
			foreach (Missions.Mission mission in Missions.currentMissions) {
				if (mission.type == Missions.eMissionType.NearMiss)
				{
					isMissionWithNearMiss = true;
					break;
				}
			}
		}
		
		if (!isMissionWithNearMiss && vehicle.nearMissTriggers != null) {
			GameObject.Destroy(vehicle.nearMissTriggers.gameObject);
		}
		
		Gamelogic.Instance.startGameScene.GetComponent<StartGameScene>().Action(vehicle);
		
		// Energy is spent once per StartGame call, and only when the energy system is turned on.
		if (CGame.HasEnergySystem) {
			CGame.Instance.player.ConsumeEnergy(vehicle.vParams.energyConsume);		
		}
	}

	public void DeInit() {
		roadGenerator.DeInit();
		roadObjectGenerator.DeInit();
		
		if (vehicle != null) {
			GameObject.Destroy(vehicle.gameObject);
		}
	}
	/// <summary>
	/// The delayed combo score is handled before the state check, so it still lands after a pause
	/// or game over.
	/// </summary>
	public void Update() {
		if (scoreToAddWithDelayTime > 0 && scoreToAddWithDelayTime < Time.time) {
			score += scoreToAddWithDelay;
			Missions.OnEvent(Missions.eMissionType.ReachScore, scoreToAddWithDelay);
			scoreToAddWithDelayTime = scoreToAddWithDelay = 0;
		}
		
		if (State != eState.inprogress) {
			return;
		}
		UpdateCombo();
		
		if (vehicle.GetAlive){
			// Reports the z change since the previous frame, in thousands of units. It is reported
			// only while the vehicle is alive.
			Missions.OnEvent(Missions.eMissionType.DontHitRoadObjectForXKMeters, (vehicle.transform.position.z-vehiclePosition.z)/1000f);
		}
		
		vehiclePosition = vehicle.transform.position;
		if (kills == 0) {
			maxDistanceWithoutKills = vehiclePosition.z;
		}

		// Distance progress is not reported while the first results screen is open.
		if (!CGame.menuLayer.IsResults1GUIOpen()) {
			Missions.OnEvent(Missions.eMissionType.ReachDistance, (vehiclePosition.z - lastVhcPosZ)/1000f);
		}

		distance = vehiclePosition.z;
		roadGenerator.SetDistanceTaken(distance);
		roadObjectGenerator.SetDistanceTaken(distance);
		
		if (deathType == eDeathType.none) {
			// Each unit of forward z is worth 5 raw points before multipliers; for example, moving
			// 2 units gives 10. This stops once a death type is recorded, but lastVhcPosZ still
			// moves on.
			AddScore((vehiclePosition.z - lastVhcPosZ) * 5, eScoreReason.distance);
		}
		
		lastVhcPosZ = vehiclePosition.z;
		
		// Removes at most one expired debug entry per frame.
		DEBUG_UpdateEvents();
		
		if (vehicle != null && vehicle.GetAlive) {
			SoundManager.Instance.UpdateZombieSound();
		} else {
			SoundManager.Instance.stopSounds();
		}
		
		//high-score check per-game
		if (!isHiScore && CGame.Instance.player.HiScore > 0 && CGame.Instance.player.HiScore < GetScore())
		{
			isHiScore = true;
			Missions.OnEvent(Missions.eMissionType.SetNewHiscoreRecord, 1);
			CGame.menuLayer.AddIngameMessage(new IngameMessage(Localization.Localize("INGAMEMESSAGE_highscore"), new Color(1, 1, 0)));
		}
		
		if (!isBestDistance && CGame.Instance.player.DistanceRecord > 0 && CGame.Instance.player.DistanceRecord < vehiclePosition.z)
		{
			isBestDistance = true;
			Missions.OnEvent(Missions.eMissionType.SetNewDistanceRecord, 1);
			CGame.menuLayer.AddIngameMessage(new IngameMessage(Localization.Localize("INGAMEMESSAGE_distance"), new Color(1, 1, 0)));
		}
		
		if (!isKillsRecord && CGame.Instance.player.ZombiesKilledInOneRunMax > 0 && CGame.Instance.player.ZombiesKilledInOneRunMax < kills)
		{
			isKillsRecord = true;
			Missions.OnEvent(Missions.eMissionType.SetZombieKillRecord, 1);
			CGame.menuLayer.AddIngameMessage(new IngameMessage(Localization.Localize("INGAMEMESSAGE_kills_record"), new Color(1, 1, 0)));
		}
		
		if (!isComboRecord && CGame.Instance.player.ComboMax > 0 && CGame.Instance.player.ComboMax < comboMax)
		{
			isComboRecord = true;
			Missions.OnEvent(Missions.eMissionType.SetComboRecord, 1);
			CGame.menuLayer.AddIngameMessage(new IngameMessage(Localization.Localize("INGAMEMESSAGE_combo_record"), new Color(1, 1, 0)));
		}
	}
	
	/// <summary>
	/// Effect falls off in a straight line with distance. For example, radius 10, intensity 4 and
	/// the car 5 away give (1 - 0.5) * 4 = 2, and a camera shake of 0.005.
	/// </summary>
	public void OnExplosion(Vector3 pos, float radius, float intensity, bool isAffectCar) {
		float effectiveness = (1 - Vector3.Distance(vehicle.transform.position, pos) / radius) * intensity;
		if (isAffectCar)
			vehicle.OnExploded(effectiveness);
		CameraLogic.Instance.ShakeImpulse(effectiveness * 0.0025f);
		roadObjectGenerator.OnExplosion(pos, radius, intensity);
	}
	
	/// <summary>
	/// Every call banks the combo at once, adds any delayed score, sets endgame and stops sounds.
	/// Everything after the deathType check runs only on the first call made while deathType is
	/// none.
	/// </summary>
	public void GameOver(eDeathType type) {
		
		LoseCombo(true);
		score += scoreToAddWithDelay;
		Missions.OnEvent(Missions.eMissionType.ReachScore, scoreToAddWithDelay);
		scoreToAddWithDelayTime = scoreToAddWithDelay = 0;
		
		ChangeState(eState.endgame);
		SoundManager.Instance.stopSounds();
		
		if (deathType != eDeathType.none) {
			return;
		}
		deathType = type;
		vehicle.SetActive(false);
		RoadObjectGenerator.instance.OnGameOver(vehicle.type, vehicle.transform.position, vehicle.transform.rotation);
		
		// missions
		Missions.OnEvent(Missions.eMissionType.DieXTimes, 1);
		Missions.OnEvent(Missions.eMissionType.ReachDistance, vehicle.transform.position.z/1000f);
		Missions.OnEvent(Missions.eMissionType.PlayXDaysInARow, 0);
		
		// create Results
		Results results = new Results();
		results.Score = GetScore();
		results.HiScore = CGame.Instance.player.HiScore;
		// The multiplier grows with player level.
		results.Multiplier = CGame.Instance.player.Level * Player.SCORE_MULTIPLIER;
		results.Kills = kills;
		results.Distance = (int)vehicle.transform.position.z;
		results.Combo = comboMax;
		
		// Product of the vehicle's eleven ExtraCash ability factors. It scales all three cash
		// sources.
		float vhcBonus = vehicle.getCashBonus(Vehicle.eVehicleAbilities.ExtraCash_5) 
		* vehicle.getCashBonus (Vehicle.eVehicleAbilities.ExtraCash_10) 
		* vehicle.getCashBonus (Vehicle.eVehicleAbilities.ExtraCash_15) 
		* vehicle.getCashBonus (Vehicle.eVehicleAbilities.ExtraCash_20) 
		* vehicle.getCashBonus (Vehicle.eVehicleAbilities.ExtraCash_25) 
		* vehicle.getCashBonus (Vehicle.eVehicleAbilities.ExtraCash_30) 
		* vehicle.getCashBonus (Vehicle.eVehicleAbilities.ExtraCash_35) 
		* vehicle.getCashBonus (Vehicle.eVehicleAbilities.ExtraCash_40) 
		* vehicle.getCashBonus (Vehicle.eVehicleAbilities.ExtraCash_45) 
		* vehicle.getCashBonus (Vehicle.eVehicleAbilities.ExtraCash_50)
		* vehicle.getCashBonus (Vehicle.eVehicleAbilities.ExtraCash_75);
		
		// For example, a distance of 1000 with a bonus of 1 gives floor(75) = 75 coins.
		int distanceCash = Mathf.FloorToInt(results.Distance * 0.075f * vhcBonus);
		roadCash = Mathf.FloorToInt(roadCash * vhcBonus);
		burnedVehiclesCash = Mathf.FloorToInt(burnedVehiclesCash * vhcBonus);
		
		int CashReward = distanceCash + roadCash + burnedVehiclesCash;
		
		// Doubling applies to the total only. The three breakdown fields keep their undoubled
		// values.
		if (CGame.Instance.player.Has_IAP_DoubleCoins)
			CashReward *= 2;
		
		results.CashReward = CashReward;
		
		results.CashReward_Distance = distanceCash;
		results.CashReward_CoinPickup = roadCash;
		results.CashReward_Overtake = burnedVehiclesCash;
		
		// Runs after the combo is banked, so the stored high score includes the last combo.
		if (CGame.Instance.player.HiScore < GetScore()) {
			results.IsHiScore = true;
			CGame.Instance.player.HiScore = GetScore();
		}
		
		if (CGame.Instance.player.DistanceRecord < (int)vehicle.transform.position.z) {
			results.IsDistanceRecord = true;
			CGame.Instance.player.DistanceRecord = (int)vehicle.transform.position.z;
		}
		
		if (CGame.Instance.player.ZombiesKilledInOneRunMax < kills) {
			results.IsKillsRecord = true;
			CGame.Instance.player.ZombiesKilledInOneRunMax = kills;
		}
		
		if (CGame.Instance.player.ComboMax < comboMax) {
			results.IsComboRecord = true;
			CGame.Instance.player.ComboMax = comboMax;
		}
		
		// Adds this run to the player's lifetime totals. These totals are sent to the Total
		// leaderboards below.
		CGame.Instance.player.DrivenDistance += (int)vehicle.transform.position.z;
		CGame.Instance.player.ZombiesKilled += kills;
		
		CGame.menuLayer.CloseHUD();
		CGame.menuLayer.ShowResults1GUI(results);
		
		// report progress
		PluginManager.core.SaveCloudData( CGame.Instance.player.GetSaveDataStr() );
		// Progress is given as a percent. For example, 1000 units without kills gives 50, and any
		// single kill after death gives 100.
		PluginManager.social.ReportAchievement( eAchievement.AvoidZombies2KM, Mathf.Clamp01(maxDistanceWithoutKills/2000) * 100 );
		PluginManager.social.ReportAchievement( eAchievement.HitCombo150, Mathf.Clamp01(comboMax/150f) * 100 );
		PluginManager.social.ReportAchievement( eAchievement.KillZombieAfterDeath, Mathf.Clamp01(killsAfterDeath/1f) * 100 );
		PluginManager.social.ReportAchievement( eAchievement.Play100Times, CGame.Instance.player.Day );
		// Per-map leaderboards are chosen by scene index. Other scenes submit only the lifetime
		// totals.
		switch (Application.loadedLevel)
		{
		case (int)CGame.eApplicationLevels.game_desert:
			PluginManager.social.SubmitScore(eLeaderboard.Desert_Distance, results.Distance);			
			PluginManager.social.SubmitScore(eLeaderboard.Desert_Score, results.Score);			
			PluginManager.social.SubmitScore(eLeaderboard.Desert_ZombiesKilled, results.Kills);			
			break;
		case (int)CGame.eApplicationLevels.game_city:
			PluginManager.social.SubmitScore(eLeaderboard.City_Distance, results.Distance);			
			PluginManager.social.SubmitScore(eLeaderboard.City_Score, results.Score);			
			PluginManager.social.SubmitScore(eLeaderboard.City_ZombiesKilled, results.Kills);			
			break;
		case (int)CGame.eApplicationLevels.game_winter:
			PluginManager.social.SubmitScore(eLeaderboard.Winter_Distance, results.Distance);			
			PluginManager.social.SubmitScore(eLeaderboard.Winter_Score, results.Score);			
			PluginManager.social.SubmitScore(eLeaderboard.Winter_ZombiesKilled, results.Kills);			
			break;
		}
		PluginManager.social.SubmitScore(eLeaderboard.Total_KM, CGame.Instance.player.DrivenDistance);
		PluginManager.social.SubmitScore(eLeaderboard.Total_ZombiesKilled, CGame.Instance.player.ZombiesKilled);
		
		PluginManager.analytics.TrackEvent(eEvent.control_type, new Dictionary<string,string>{{"type", CGame.Instance.player.Control.ToString()}}, false);
	}
	
	/// <summary>
	/// The HUD is shown in inprogress and endgame and hidden while paused. Changing to none leaves
	/// the HUD as it was.
	/// </summary>
	public void ChangeState(eState newState) {
		this.State = newState;
		
		switch(State) {
			case eState.inprogress:
				CGame.menuLayer.SetHUDEnabled(true);
				break;
			case eState.paused:
				CGame.menuLayer.SetHUDEnabled(false);
				break;
			case eState.endgame:
				CGame.menuLayer.SetHUDEnabled(true);
				break;
		}
	}
	
	/// <summary>
	/// Kills made while the vehicle is dead also count toward the after-death achievement.
	/// </summary>
	public void AddKill() {
		kills++;
		if (!vehicle.GetAlive) {
			killsAfterDeath++;
		}
	}

	public void AddRoadCash() {
		roadCash += 5;
	}

	public void LoseCombo(bool instant)
	{
		// Keeps only the ComboKeepPercent share of the count. The kill timer is cleared only when
		// nothing of the combo is kept.
		zombieKillCombo = (int)(zombieKillCombo * ComboKeepPercent);
		CGame.menuLayer.SetHUDCombo(zombieKillCombo);
		if (current_combo_score > 0)
		CGame.menuLayer.SetHUDComboLost((int)current_combo_score);
		if (zombieKillCombo == 0)
			lastZombieKilledTime = 0;
		
		float scToAdd = current_combo_score;
		
		// GameOver passes true so the score lands before results are built. Timeouts pass false,
		// which adds to the waiting amount and moves its time to one second from now.
		if (instant == true)
		{
			score += scToAdd;
			Missions.OnEvent(Missions.eMissionType.ReachScore, scToAdd);
		}
		else
		{
			scoreToAddWithDelayTime = Time.time + 1;
			scoreToAddWithDelay += scToAdd;
		}
		current_combo_score = 0;
	}
	
	/// <summary>
	/// Raw points are multiplied by the combo factor (kills only), then by the vehicle bonus, then
	/// by 1 + Level * SCORE_MULTIPLIER / 100. For example, 100 points on the third chained kill
	/// (combo count 2) with a level factor of 1.2 give 100 * 1.10 * 1.2 = 132.
	/// </summary>
	public void AddScore(float add, eScoreReason reason) {
		float actual_score = add;
		
		if (reason == eScoreReason.zombie_killed) {
			// A kill within 5 seconds of the previous one extends the combo. Otherwise the old
			// combo is lost and a new chain starts with this kill, shown as 1.
			if (Time.time <= lastZombieKilledTime + COMBO_DEADTIME) {
				zombieKillCombo++;
				if (comboMax < zombieKillCombo + 1) {
					comboMax = zombieKillCombo + 1;
				}
				
				// The combo tutorial appears once the displayed combo reaches 10, on day 3 or
				// later, and only if the player has not yet seen it.
				if(zombieKillCombo + 1 >= 10 && !CGame.Instance.player.IngameTutorialCombo && CGame.Instance.player.Day > 2) {
					CGame.popupLayer.ShowTutorialGUI(Tutorial.eIngameID.combo, Localization.Localize("TUTORIAL_3_title"), Localization.Localize("TUTORIAL_3_desc"));				
				}
				
				if (deathType == eDeathType.none) {
					CGame.menuLayer.SetHUDCombo(zombieKillCombo + 1);
				}
				actual_score *= (1.0f + zombieKillCombo * 0.05f);
				
				Missions.OnEvent(Missions.eMissionType.GetComboXTimes, zombieKillCombo + 1);
				Missions.OnEvent(Missions.eMissionType.ReachCombo, zombieKillCombo + 1);
			} else {
				LoseCombo(false);
				CGame.menuLayer.SetHUDCombo(1);
			}
			lastZombieKilledTime = Time.time;
		}
		
		actual_score *= vehicleScoreBonus	
		* (1.0f + CGame.Instance.player.Level * Player.SCORE_MULTIPLIER * 0.01f);
		
		// Kill score waits in the combo pot instead of going straight into score.
		if (reason == eScoreReason.zombie_killed)
		current_combo_score += actual_score;
		else
		{
			score += actual_score;
			Missions.OnEvent(Missions.eMissionType.ReachScore, actual_score);
		}
		
		if (deathType == eDeathType.none) {
			if (reason == eScoreReason.zombie_killed)
				CGame.menuLayer.SetHUDPlusScore((int)current_combo_score, string.Empty);
			if (reason == eScoreReason.distance)
			CGame.menuLayer.SetHUDScore((int)score);
		}
	}
	
	/// <summary>
	/// Called only while a run is in progress. The HUD bar shows the seconds left out of 5; for
	/// example, 2 seconds after a kill it shows 3 of 5.
	/// </summary>
	private void UpdateCombo() {
		if (zombieKillCombo > 0) {
			if (Time.time > lastZombieKilledTime + COMBO_DEADTIME) {
				LoseCombo(false);
			}
		}
		CGame.menuLayer.SetHUDComboProgress(COMBO_DEADTIME - (Time.time - lastZombieKilledTime), COMBO_DEADTIME);
	}
	
	public void StartShootWeapon(){
		if (vehicle != null){
			vehicle.StartShootWeapon();
		}
	}
	
	public void StopShootWeapon(){
		if (vehicle != null){
			vehicle.StopShootWeapon();
		}
	}
	
	/// <summary>
	/// The parameter hides the field of the same name, so deathType is not changed here. Resetting
	/// the kill time gives the player a fresh 5-second combo window after reviving.
	/// </summary>
	public void Revive(eDeathType deathType, bool free) {
	reviveCount = reviveCount + 1;	
		
	roadObjectGenerator.OnRevive();
	vehicle.Revive(deathType);
	SoundManager.Instance.stopEndGameMusic();
	lastZombieKilledTime = Time.time;
	}
	
	/// <summary>
	/// Unlike Revive, this closes the revive screen, does not raise reviveCount and does not reset
	/// the combo timer.
	/// </summary>
	public void RestartGameAfterOutOfFuel()
	{
		CGame.menuLayer.HideReviveGUI();
		roadObjectGenerator.OnRevive();
		vehicle.Revive(eDeathType.out_of_fuel);
		SoundManager.Instance.stopEndGameMusic();
	}
	
	/// <summary>
	/// Adds a debug text together with its time. Update removes the oldest entry once it is more
	/// than 3 seconds old.
	/// </summary>
	public void DEBUG_AddEvent(string txt) {
		txtEvents.Add(txt);
		timeEvents.Add(Time.time);
	}
	private void DEBUG_UpdateEvents() {
		if (timeEvents.Count > 0) {
			if (Time.time > timeEvents[0] + 3) {
				timeEvents.RemoveAt(0);
				txtEvents.RemoveAt(0);
			}
		}
	}
	
	
}
