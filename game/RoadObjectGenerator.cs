/*
 * Pools and spawns road objects ahead of the player along the z axis. Awake fills per-type pools
 * and reads the global patterns from the scene. Init picks the level's difficulty table, and
 * SetDistanceTaken, called from outside with the travelled distance, updates the difficulty.
 * Update picks patterns by difficulty, rolls each element's chance and queues its position. Every
 * 0.1 s, queued entries within 200 units are taken from the pool and placed, and active objects
 * left behind are returned. The static instance gives other code access to OnExplosion, OnRevive
 * and the zombie and explosive lists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class RoadObjectGenerator : MonoBehaviour {
	/// <summary>
	/// Inspector pool entry. Awake makes startCount instances of one type, each from a randomly
	/// chosen resource path in paths, so paths must not be empty.
	/// </summary>
	[Serializable]
	public class ObjectPoolItem	{
		public RoadObject.eType type;
		public int startCount;
		public List<string> paths;
		
		[HideInInspector]
		public List<RoadObject> objects = new List<RoadObject>();
	}
	
	/// <summary>
	/// Queued spawn, placed by UpdateRoadObjectsLogic once pos.z comes within 200 units of
	/// distance.
	/// </summary>
	private class RoadObjectToGenerate {
		public RoadObject.eType type;
		public Vector3 pos;
		public Quaternion rot;	
		
	}
	
	private class BurnedVehicle {
		public RoadObject.eType type;
		public Vector3 pos;
		public Quaternion rot;		
	}
	
	/// <summary>
	/// Every pooled instance, grouped by type. The first entry of a list is the template cloned
	/// when the pool for that type runs dry.
	/// </summary>
	private Dictionary<RoadObject.eType, List<RoadObject>> roadObjectByType = new Dictionary<RoadObject.eType, List<RoadObject>>();
	/// <summary>
	/// Flat list of every instance ever created, scanned for culling, revive and explosions.
	/// </summary>
	private List<RoadObject> roadObjectList = new List<RoadObject>();
	/// <summary>
	/// Spawn queue, filled by GeneratePatternObjects and drained by UpdateRoadObjectsLogic.
	/// </summary>
	private List<RoadObjectToGenerate> roadObjectsToGenerate = new List<RoadObjectToGenerate>();
	
	public List<ObjectPoolItem> objectPoolItems;
	public Transform poolObject;
	public Transform globalPatternsParent;
	public bool useGlobalPatterns = true;
	
	/// <summary>
	/// World z at which the next global pattern starts; each placed pattern advances it by its
	/// length.
	/// </summary>
	private float globalPatternsDistanceNext = 0;
	
	[HideInInspector]
	public List<Road.RoadObjectPatternInfo> globalPatterns = new List<Road.RoadObjectPatternInfo>();
	[HideInInspector]
	public List<RoadObject> zombieList = new List<RoadObject>();
	[HideInInspector]
	public List<RoadObject> explosiveList = new List<RoadObject>();
	
	public static RoadObjectGenerator instance;
	
	/// <summary>
	/// Player's travelled z distance as last passed to SetDistanceTaken. All spawn and cull ranges
	/// are measured from it.
	/// </summary>
	private float distance = 0;
	
	private float checkFrustumTime = 0;
	
	/// <summary>
	/// -1 in the early desert stage (day 5 or less), otherwise 0 to 3. It indexes
	/// minRandomPatternsPerDifficulty.
	/// </summary>
	private int difficulty = 0;
	
	[HideInInspector]
	public bool hasExtraChancePowerups;
	
	/// <summary>
	/// Time.time before which a new full roadblock group may not start.
	/// </summary>
	private float nextRoadBlockTime = 0;
	private bool isFirstPowerupGenerated = false;
	
	/// <summary>
	/// Distance thresholds per level. The highest index whose threshold has been reached becomes
	/// the difficulty.
	/// </summary>
	private static int[] difficulty_distances_desert = new int[] { 0, 300, 2500, 7000, int.MaxValue };
	private static int[] difficulty_distances_city = new int[] { 0, 300, 1500, 8000, int.MaxValue };
	private static int[] difficulty_distances_winter = new int[] { 0, 300, 1000, 6000, int.MaxValue };
	
	private int[] difficulty_distances;
	
	private int genI;
	
	/// <summary>
	/// Must run after Init, which sets difficulty_distances, unless the early desert case applies.
	/// Example with the desert table at distance 3000: scanning down from the top, 2500 is the
	/// first threshold reached, so difficulty is 2.
	/// </summary>
	public void SetDistanceTaken(float d) {
		distance = d;
		
		if(CGame.Instance.player.Day<=5 && Application.loadedLevel==(int)CGame.eApplicationLevels.game_desert && distance<200f) {
			difficulty = -1;
		}
		else {
			difficulty = 0;
			for(int i = difficulty_distances.Length - 1; i >= 0; i--) {
				if(distance>=difficulty_distances[i]) {
					difficulty = i;
					break;
				}
			}
		}
		
		// The last table entry is int.MaxValue, so this clamp keeps difficulty within the four
		// entries of minRandomPatternsPerDifficulty.
		if(difficulty > 3) {
			difficulty = 3;
		}
	}
	
	/// <summary>
	/// Because of ExecuteInEditMode, this also runs in edit mode. It prewarms the pools, registers
	/// each instance in every lookup list, then loads the global patterns.
	/// </summary>
	private void Awake() {
		instance = this;
		
		Transform newObject;
		RoadObject newRo;
		foreach(ObjectPoolItem poolItem in objectPoolItems) { 
			for(int i = 0; i < poolItem.startCount; i++) {
				// Each instance picks its own prefab path, so one type can mix several variants.
				newObject = (Transform)Instantiate(Resources.Load<Transform>(poolItem.paths[UnityEngine.Random.Range(0, poolItem.paths.Count)]));
	        	newObject.parent = poolObject;
				newRo = newObject.GetComponent<RoadObject>();
				
				if(roadObjectByType.ContainsKey(poolItem.type)) {
					roadObjectByType[poolItem.type].Add(newRo);	
				}
				else {
					roadObjectByType.Add(poolItem.type, new List<RoadObject> { newRo });
				}		
				
				roadObjectList.Add(newRo);
				
				if(newRo.type > RoadObject.eType.beginZombie && newRo.type < RoadObject.eType.endZombie) {
					zombieList.Add(newRo);
				}
				if(newRo.type > RoadObject.eType.beginRoadblock && newRo.type < RoadObject.eType.endRoadblock) {
					explosiveList.Add(newRo);
				}				
			}
		}
			
		Resources.UnloadUnusedAssets(); // to unload prefabs resources
		
		SetGlobalPatterns();         
    }
	
	/// <summary>
	/// Each active child of globalPatternsParent becomes one pattern. It takes id, difficulty and
	/// length from its RoadObjectPattern, and its own children become the elements, in order.
	/// Inactive children are skipped, and a missing parent leaves the list empty.
	/// </summary>
	private void SetGlobalPatterns() {
		Transform p = globalPatternsParent;
		if(p != null) {
			int c = p.childCount;
			for(int i = 0; i < c; i++) {
				Road.RoadObjectPatternInfo info = new Road.RoadObjectPatternInfo();
				
				Transform np = p.GetChild(i);
				
				if(!np.gameObject.activeSelf) {
					continue;
				}
				
				info.id = np.GetComponent<RoadObjectPattern>().id;
				info.difficulty = np.GetComponent<RoadObjectPattern>().difficulty;
				info.length = np.GetComponent<RoadObjectPattern>().length;
				
				int c2 = np.childCount;
				for(int i2 = 0; i2 < c2; i2++) {
					info.objects.Add(np.GetChild(i2).GetComponent<RoadObjectPatternElement>());
				}
				
				globalPatterns.Add(info);
			}
		}
	}
	
	/// <summary>
	/// Resets per-run state. If the level is none of the three listed, difficulty_distances keeps
	/// its previous value. The first global pattern is placed at z 100.
	/// </summary>
	public void Init() {
		difficulty = 0;
		
		if(CGame.Instance.player.Day<=5 && Application.loadedLevel==(int)CGame.eApplicationLevels.game_desert) {
			difficulty = -1;
		}
		
		if(Application.loadedLevel==(int)CGame.eApplicationLevels.game_desert) {
			difficulty_distances = difficulty_distances_desert;
		}
		else
		if(Application.loadedLevel==(int)CGame.eApplicationLevels.game_city) {
			difficulty_distances = difficulty_distances_city;
		}
		else
		if(Application.loadedLevel==(int)CGame.eApplicationLevels.game_winter) {
			difficulty_distances = difficulty_distances_winter;
		}
		
		hasExtraChancePowerups = CGame.Instance.player.selectedPerkItemIds.Contains(PerkItem.eID.more_powerups);
		
		isFirstPowerupGenerated = false;
		
		if(useGlobalPatterns) {
			globalPatternsDistanceNext = 100f;
			CreateNewGlobalPattern();	
		}
	}
	
	/// <summary>
	/// Drops queued spawns and returns all active objects to the pool.
	/// </summary>
	public void DeInit() {		
		roadObjectsToGenerate.Clear();
		foreach(RoadObject ro in roadObjectList) {
			if(ro.isActive) {
				ro.Deactivate();
			}	
		}	
	}
	
	private void Update() {	
		// Keeps patterns generated up to 800 units ahead, at most one per frame. If no pattern
		// matches, the next frame tries again.
		if(useGlobalPatterns && globalPatternsDistanceNext < distance+800) {
			CreateNewGlobalPattern();
		}
		
		if(Gamelogic.GameMode().State == GameMode.eState.inprogress) {
			UpdateRoadObjectsLogic();
		}
	}
	
	private Dictionary<RoadObject.eType, int> debugMax = new Dictionary<RoadObject.eType, int>();
	
	/// <summary>
	/// Records the peak number of simultaneously active objects of one type. The type must already
	/// have a pool list.
	/// </summary>
	private void DEBUG_COUNTTYPE(RoadObject.eType type) {
		int cnt = 0;
		foreach(RoadObject ro in roadObjectByType[type]) {
			if(ro.isActive) {
				cnt++;
			}
		}
		if(!debugMax.ContainsKey(type)) {
			 debugMax.Add(type, cnt);
		}
		if(cnt > debugMax[type]) {
			debugMax[type] = cnt;
		}
	}
	
	private void DEBUG_LISTTYPES() {
		if(debugMax.Count == 0) return;
		
		Debug.Log("# OF ACTIVE OBJECTS AT THE SAME TIME:");
		foreach(KeyValuePair<RoadObject.eType, int> kv in debugMax) {
			 Debug.Log(kv.Key+": "+debugMax[kv.Key]);
		}

	}
	
	/// <summary>
	/// Runs only while the game is in progress, and does its work once the accumulated time passes
	/// 0.1 s.
	/// </summary>
	private void UpdateRoadObjectsLogic() {
		checkFrustumTime+=Time.deltaTime;
		
		if(checkFrustumTime > 0.1f) {
			checkFrustumTime = 0;
			
			for(int i = 0; i < roadObjectsToGenerate.Count; i++) {
				rog = roadObjectsToGenerate[i];
				if(rog.pos.z < distance+200) {
					RoadObject ro = GenerateRoadObject(rog.type);
					// Fix-position objects keep their own placement. LateActivate comes after
					// positioning because RoadObject_Meteor reads the position there as its
					// landing point.
					if(!ro.isFixPosition) {
						ro.transform.position = rog.pos;
						ro.transform.rotation = rog.rot;
					}
					ro.LateActivate();
					// Stepping i back keeps the next entry from being skipped after a removal.
					roadObjectsToGenerate.RemoveAt(i);
					i--;
				}
			}
			
			foreach(RoadObject ro in roadObjectList) {
				if(ro.isActive) {
					// Allowed lag behind distance before culling: 5 units by default, 15 for
					// jumpers and 50 for brick roadblocks.
					int behindConst = 5;
					if(ro.type == RoadObject.eType.zombie_jumper) {
						behindConst = 15;
					}
					if(ro.type == RoadObject.eType.roadblock_brick) {
						behindConst = 50;
					}
					// The else chain does one action per object per tick: cull it, or else enable
					// its collider within 100 units ahead, or else mark it spotted within the
					// camera's far clip plane.
					if(ro.transform.position.z < distance-behindConst && !ro.canLiveBehind) {
						ro.Deactivate();
					}
					else
					if(ro.transform.position.z < distance+100 && ro._collider != null && !ro._collider.enabled) {
						ro.ActivateCollider();
					}
					else
					if(Camera.main != null) {
						if(ro.transform.position.z < distance + Camera.main.farClipPlane && !ro.isSpotted) {
							ro.OnSpotted();
						}	
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Per-road pattern mode, used only when global patterns are off. Elements get no z offset, and
	/// the chosen id is stored on the road.
	/// </summary>
	public void CreateNewPattern(Road r) {
		if(useGlobalPatterns) return;
		
		Road.RoadObjectPatternInfo randomPattern = GetRandomGoodPattern(r.patterns);
		if(randomPattern!=null) {
			r.currentPatternId = randomPattern.id;
			GeneratePatternObjects(randomPattern, 0);
		}
	}
	
	private void CreateNewGlobalPattern() {
		if(!useGlobalPatterns) return;
		
		// Places the pattern at globalPatternsDistanceNext, then moves that mark past the pattern.
		Road.RoadObjectPatternInfo randomPattern = GetRandomGoodPattern(globalPatterns);
		if(randomPattern!=null) {			
			GeneratePatternObjects(randomPattern, globalPatternsDistanceNext);
			globalPatternsDistanceNext += randomPattern.length;
		}
	}
	
	/// <summary>
	/// Fewest candidate patterns wanted before picking, for difficulty 0 to 3.
	/// </summary>
	private int[] minRandomPatternsPerDifficulty = new int[] {
		1, 5, 10, 15
	};
	
	/// <summary>
	/// Widens the allowed gap between pattern difficulty and current difficulty one step at a time
	/// until enough candidates are found. Example at difficulty 2, which wants 10: 4 exact matches
	/// plus 7 one step away gives 11, and the pick is among those 11. Each pass adds only patterns
	/// at exactly that gap, so no index is added twice. Difficulty -1 takes exact matches only.
	/// Returns null when nothing matches.
	/// </summary>
	private Road.RoadObjectPatternInfo GetRandomGoodPattern(List<Road.RoadObjectPatternInfo> patterns) {
		List<int> goodPatternids = new List<int>();
		
		if(difficulty>=0) {
			int maxDifficultyDiff = 0;
			while(true) {
				for(int i = 0; i < patterns.Count; i++) {
					if(Mathf.Abs(patterns[i].difficulty - difficulty) == maxDifficultyDiff) {
						goodPatternids.Add(i);
					}
				}
				if(goodPatternids.Count >= minRandomPatternsPerDifficulty[difficulty]) {
					break;
				}
				// Stops after gap 9 even if fewer candidates were found.
				if((++maxDifficultyDiff)>=10) break; //fail-safe
			}
		}
		else {
			for(int i = 0; i < patterns.Count; i++) {
				if(patterns[i].difficulty==difficulty) {
					goodPatternids.Add(i);
				}
			}
		}
		
		if(goodPatternids.Count == 0) {
			return null;
		}
		
		return patterns[goodPatternids[UnityEngine.Random.Range(0, goodPatternids.Count)]];
	}
	
	/// <summary>
	/// Rolls each element of a pattern and queues the ones that pass, with z shifted by posZOffset.
	/// Element components are changed in place, so rerolled types, chances and coin child types
	/// stay set for later uses of the same pattern.
	/// </summary>
	private void GeneratePatternObjects(Road.RoadObjectPatternInfo info, float posZOffset) {
		int cnt = 0;
		RoadObjectPatternElement roadObject;
		int currentFullRoadBlockId = 0;
		float p;
		
		float extraPowerupsK = 0; //bonus chance for powerups depending on mileage
		float extraPowerupsBeginC = 10000;
		float extraPowerupsEndC = hasExtraChancePowerups ? 30000 : 22000;
		// Ramps from 0 at distance 10000 to 1 at 22000, or at 30000 with the powerup perk. Example
		// without the perk at 16000: (16000-10000)/12000 = 0.5. The value is added to the roll p
		// below, and an element spawns only while p stays under its chance.
		extraPowerupsK = Mathf.Clamp01((distance-extraPowerupsBeginC)/(extraPowerupsEndC-extraPowerupsBeginC));
		
		for(int i = 0; i < info.objects.Count; i++) {			
			roadObject = info.objects[i];
			
			p = UnityEngine.Random.value;
			
			if(roadObject.type > RoadObject.eType.beginPowerUp && roadObject.type < RoadObject.eType.endPowerUp) {
				bool weaponAmmoMissionExpected = false;
					
				// Any current mission about firing or gun kills allows an early ammo drop.
				if(Missions.currentMissions!=null) {
				 	foreach(Missions.Mission m in Missions.currentMissions) {
						if(m.type==Missions.eMissionType.FireBullets ||
						   m.type==Missions.eMissionType.KillZombieWithGun_AnyType ||
						   m.type==Missions.eMissionType.KillZombieWithGun_Specific ||
						      m.type==Missions.eMissionType.ShootExplosiveWithWeapon) {
							weaponAmmoMissionExpected = true;
							break;
						}
					}
				}
				
				if(roadObject.type==RoadObject.eType.powerup_ammo ||
				   roadObject.type==RoadObject.eType.powerup_nitro ||
				   roadObject.type==RoadObject.eType.powerup_fuel ||
				   roadObject.type==RoadObject.eType.powerup_repairkit) {
					// Rerolls the basic powerup kind: ammo 35%, fuel 28%, repair kit 28%, nitro
					// 9%.
					float r = UnityEngine.Random.value;
					 if(r < 0.35f) {
						roadObject.type = RoadObject.eType.powerup_ammo;
					}
					else
					if(r < 0.63f) {
						roadObject.type = RoadObject.eType.powerup_fuel;
					}
					else
					if(r < 0.91f) {
						roadObject.type = RoadObject.eType.powerup_repairkit;
					}
					else {
						roadObject.type = RoadObject.eType.powerup_nitro;
					}
					
					// The first powerup of a run may be forced to ammo, with a probability falling
					// from 1 at day 0 to 0 by day 50.
					if(!isFirstPowerupGenerated && weaponAmmoMissionExpected && UnityEngine.Random.value < (1- Mathf.Clamp01(CGame.Instance.player.Day/50f))) {
						isFirstPowerupGenerated = true;
						roadObject.type = RoadObject.eType.powerup_ammo;
					}
					
					// With the ammo booster, there is a 75% chance to make the first powerup ammo,
					// and otherwise a 15% chance for each powerup.
					if(Gamelogic.Instance.gameMode.hasAmmoBoosterPerk) {
						if(!isFirstPowerupGenerated && UnityEngine.Random.value < 0.75f) {
							roadObject.type = RoadObject.eType.powerup_ammo;
							isFirstPowerupGenerated = true;
						}
						else
						if(UnityEngine.Random.value < 0.15f) {
						 	roadObject.type = RoadObject.eType.powerup_ammo;
						}
					}
					
					// Chance scales with day up to day 10. Example at day 5: 0.1 to 0.18 times 0.5
					// gives 0.05 to 0.09.
					roadObject.chance = UnityEngine.Random.Range(0.1f, 0.18f) * Mathf.Clamp01(CGame.Instance.player.Day/10f);
				}
				
				// Subtracting from p lets rolls pass more easily: 0.05 in the city, 0.1 in winter,
				// and 0.15 more with the perk.
				if(UnityEngine.Application.loadedLevel==(int)CGame.eApplicationLevels.game_city) { //city
					p-=0.05f;
				}
				if(UnityEngine.Application.loadedLevel==(int)CGame.eApplicationLevels.game_winter) { //winter
					p-=0.1f;
				}
				if(hasExtraChancePowerups) {
					p-=0.15f;
				}
				p+=extraPowerupsK;
			}	
			
			// A roll of 999 keeps these types from passing before the given day.
			if(CGame.Instance.player.Day < 4 && roadObject.type == RoadObject.eType.zombie_jumper) {
				p = 999;
			}
			if(CGame.Instance.player.Day < 7 && roadObject.type == RoadObject.eType.roadblock_explodingcar) {
				p = 999;
			}
			if(CGame.Instance.player.Day < 10 && roadObject.type == RoadObject.eType.zombie_striker) {
				p = 999;
			}
			if(CGame.Instance.player.Day < 15 && roadObject.type == RoadObject.eType.roadblock_meteor) {
				p = 999;
			}			
		
			if(p < roadObject.chance) {
				RoadObject.eType typeToGen = roadObject.type;
				
				// Full roadblock elements share a group id above 0. Only one group is accepted per
				// call, none before distance 2000, and a new group must wait 10 to 30 s after the
				// previous one. Later pieces of the accepted group skip that wait.
				if(roadObject.fullRoadBlockIdForThisObject > 0) {
					if(distance<2000) {
						//don't spawn a full roadblock at the beginning of map
						continue;
					}
					if(currentFullRoadBlockId!=0 && roadObject.fullRoadBlockIdForThisObject!=currentFullRoadBlockId) {
						continue;
					}
					if(currentFullRoadBlockId==0 && Time.time < nextRoadBlockTime) {
						continue;
					}
					nextRoadBlockTime = Time.time + UnityEngine.Random.Range(10f, 30f);	
					currentFullRoadBlockId = roadObject.fullRoadBlockIdForThisObject;
				}
				
				List<RoadObjectPatternElement> currentObjectsToGen = new List<RoadObjectPatternElement>();
				
				// Coin pattern elements expand into their active children, each retyped to a
				// single coin.
				switch(typeToGen) {
					case RoadObject.eType.powerup_coin_pattern_line:
					case RoadObject.eType.powerup_coin_pattern_left:
					case RoadObject.eType.powerup_coin_pattern_right:
					case RoadObject.eType.powerup_coin_pattern_double:
						typeToGen = RoadObject.eType.powerup_coin;
						for(int i2 = 0; i2 < roadObject.transform.childCount; i2++) {
							var childRoadObject = roadObject.transform.GetChild(i2).GetComponent<RoadObjectPatternElement>();
							childRoadObject.type = typeToGen;
							if(childRoadObject.gameObject.activeInHierarchy) {
								currentObjectsToGen.Add(childRoadObject)	;
							}
						}
						break;
					default:
						currentObjectsToGen.Add(roadObject);
						break;
				}
							
				int currentObjectsToGenCount = currentObjectsToGen.Count;
				
				Transform slot;
				Vector3 gotPos;
				Quaternion defrot = Quaternion.identity;
				for(int i2 = 0; i2 < currentObjectsToGenCount; i2++) {
					cnt++;
					slot = currentObjectsToGen[i2].transform;
					// Casts a ray down from 15 units above the slot, up to 100 units, on layer
					// mask 512, to find the ground height. With no hit, y is 0.
					Ray down = new Ray(slot.position+(Vector3.up*15), Vector3.down);
					RaycastHit rh;
					if(Physics.Raycast(down, out rh, 100, 512)) {						
						gotPos = new Vector3(slot.position.x, rh.point.y, slot.position.z + posZOffset);
					}
					else{
						gotPos = new Vector3(slot.position.x, 0, slot.position.z + posZOffset);
					}
					
					// Non-roadblock pieces face 0 or 180 degrees, plus up to 50 degrees either
					// way. Jumpers and full roadblock pieces reuse whatever defrot already holds:
					// identity, or the last yaw set in this call.
					if(currentObjectsToGen[i2].fullRoadBlockIdForThisObject==0) {
						//not full roadblock
						float rot0 = (UnityEngine.Random.value>0.5f) ? 0 : 180;
						if(currentObjectsToGen[i2].type != RoadObject.eType.zombie_jumper) {
							defrot = Quaternion.Euler(0, rot0 + UnityEngine.Random.Range(-50f, 50f), 0);	
						}
					}	
					
					AddRoadObjectToGenerateLater(currentObjectsToGen[i2].type, gotPos, defrot);
				}
				
			}		
		}
	}
	
	public void OnGameOver(Vehicle.eVehicleID vID, Vector3 p, Quaternion r) {
		
	}
	
	/// <summary>
	/// Deactivates every active non-powerup object less than 100 units ahead, which includes
	/// everything behind the player.
	/// </summary>
	public void OnRevive() {
		foreach(RoadObject ro in roadObjectList) {
			bool isPowerup = 
				ro.type > RoadObject.eType.beginPowerUp && ro.type < RoadObject.eType.endPowerUp;
			if(ro.isActive && !isPowerup) {
				if(ro.transform.position.z - distance < 100)
					ro.Deactivate();
			}	
		}	
	}
	
	/// <summary>
	/// Queues a spawn. The object is taken from the pool later, when the player comes near.
	/// </summary>
	private void AddRoadObjectToGenerateLater(RoadObject.eType typeToLoad, Vector3 pos, Quaternion rot) {
		RoadObjectToGenerate rog = new RoadObjectToGenerate();
		rog.type = typeToLoad;
		rog.pos = pos;
		rog.rot = rot;
		roadObjectsToGenerate.Add(rog);
	}
	
	/// <summary>
	/// Returns a random inactive instance of the type, already activated. When none is free, the
	/// pool grows by one: cloned from the type's first instance, or loaded from its pool item's
	/// prefab paths if the type has no instances yet. The new object is registered the same way as
	/// those made in Awake.
	/// </summary>
	private RoadObject GenerateRoadObject(RoadObject.eType typeToLoad) {
		List<int> freeObjectIds = new List<int>();
		List<RoadObject> all;
		if(roadObjectByType.ContainsKey(typeToLoad)) {
			all = roadObjectByType[typeToLoad];
			
			for(int i = 0; i < all.Count; i++) {
				if(!all[i].isActive) {
					freeObjectIds.Add(i);
				}
			}
		}
		else {
			all = new List<RoadObject>();
		}
		
		if(freeObjectIds.Count==0) {
			
			bool hasType = roadObjectByType.ContainsKey(typeToLoad);
			 
			ObjectPoolItem poolItem = objectPoolItems.Find(delegate(ObjectPoolItem i) {
				return i.type == typeToLoad;
			});    
			
			Transform newObject;
			RoadObject newRo;
			
			if(hasType) {
				newRo = Instantiate(roadObjectByType[typeToLoad][0]) as RoadObject;
				newObject = newRo.transform;
			}
			else {
				newObject = (Transform)Instantiate(Resources.Load<Transform>(poolItem.paths[UnityEngine.Random.Range(0, poolItem.paths.Count)]));
				newRo = newObject.GetComponent<RoadObject>();
			}
			
			newObject.parent = poolObject;
			
			if(roadObjectByType.ContainsKey(typeToLoad)) {
				roadObjectByType[poolItem.type].Add(newRo);
			}
			else {
				roadObjectByType.Add(poolItem.type, new List<RoadObject> { newRo });
			}
					
			
			roadObjectList.Add(newRo);
			
			if(newRo.type > RoadObject.eType.beginZombie && newRo.type < RoadObject.eType.endZombie) {
				zombieList.Add(newRo);
			}
			if(newRo.type > RoadObject.eType.beginRoadblock && newRo.type < RoadObject.eType.endRoadblock) {
				explosiveList.Add(newRo);
			}				
			
			newRo.Activate();	
			
			return newRo;
		}
			
		
		RoadObject freeRo = all[freeObjectIds[UnityEngine.Random.Range(0, freeObjectIds.Count)]];
		
		freeRo.Activate();
 
		return freeRo;
	}
	
	/// <summary>
	/// Scratch reference used by the spawn queue loop in UpdateRoadObjectsLogic.
	/// </summary>
	private RoadObjectToGenerate rog;
	/// <summary>
	/// The center is lifted 1.5 before measuring. Power falls with distance inside the radius, from
	/// intensity at the center to 0 at the edge. Force is tilted upward by 0.5 before normalising.
	/// </summary>
	public void OnExplosion(Vector3 pos, float radius, float intensity) {		
		float sqrRadius = radius*radius;
		pos.y+=1.5f;
		
		float sqrM;
		RoadObject ro;
		Vector3 difference;
		float power;
		
		for(int i = 0; i < roadObjectList.Count; i++) {
			ro = roadObjectList[i];
			if(ro.isActive) {				
				difference = ro.transform.position - pos;
				sqrM = difference.sqrMagnitude;  
				// Normalised only after the squared length is taken, so the falloff uses the true
				// distance.
				difference.Normalize();			
				if(sqrM < sqrRadius) {
					// Example: with radius 10 and an object 5 away, sqrM is 25 and power is (1 -
					// 25/100) × intensity = 0.75 × intensity.
					power = (1 - sqrM/sqrRadius)*intensity;
					ro.OnExploded(power, pos);
					if(ro.rigidbody != null) {
						ro.rigidbody.WakeUp();
						ro.rigidbody.useGravity = true;
						// Push and spin both scale with power. Physics is woken and gravity turned
						// on so the body falls afterwards.
						ro.rigidbody.AddForce((50000*power)*new Vector3(difference.x, difference.y+0.5f, difference.z).normalized);
						ro.rigidbody.AddTorque((1200000*power)*difference);
					}
				}	
			}	
		}	
	}	
}
