using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays road pieces from behind the start up to layAhead past the distance taken, hands each new
/// piece to RoadObjectGenerator for its pattern, and takes back into its pool the pieces that end
/// more than keepBehind behind. The pieces carry no art: a Road and the floor collider the car lands on.
/// </summary>
public class RoadGenerator : MonoBehaviour {
	public float pieceLength = 400;
	public float roadWidth = 6;
	/// <summary>
	/// Share of the pieces laid as tunnels.
	/// </summary>
	public float tunnelChance = 0.1f;
	public float layAhead = 800;
	public float keepBehind = 100;
	
	private List<Road> roads = new List<Road>();
	private List<Road> freeRoads = new List<Road>();
	private Road currentRoad;
	private float nextRoadZ;
	
	/// <summary>
	/// The first piece ends at z 0, under the car waiting at z -10.
	/// </summary>
	public void Init() {
		DeInit();
		nextRoadZ = -pieceLength;
	}
	
	public void DeInit() {
		foreach(Road r in roads) {
			r.gameObject.SetActive(false);
			freeRoads.Add(r);
		}
		roads.Clear();
	}
	
	public void SetDistanceTaken(float d) {
		while(nextRoadZ < d + layAhead) {
			AddRoad();
		}
		while(roads[0].transform.position.z + roads[0].length < d - keepBehind) {
			roads[0].gameObject.SetActive(false);
			freeRoads.Add(roads[0]);
			roads.RemoveAt(0);
		}
		foreach(Road r in roads) {
			currentRoad = r;
			if(d < r.transform.position.z + r.length) {
				break;
			}
		}
	}
	
	private void AddRoad() {
		Road r;
		if(freeRoads.Count > 0) {
			r = freeRoads[0];
			freeRoads.RemoveAt(0);
			r.gameObject.SetActive(true);
		}
		else {
			GameObject go = new GameObject("Road");
			go.layer = 9;
			go.tag = "Floor";
			go.transform.parent = transform;
			r = go.AddComponent<Road>();
			// The surface the car lands on: top at y 0, as wide as the road, as long as the piece.
			BoxCollider floor = go.AddComponent<BoxCollider>();
			floor.size = new Vector3(roadWidth * 2, 1, pieceLength);
			floor.center = new Vector3(0, -0.5f, pieceLength / 2);
		}
		r.type = (Random.value < tunnelChance) ? Road.eType.tunnel : Road.eType.normal;
		r.width = roadWidth;
		r.length = pieceLength;
		r.currentPatternId = -1;
		r.transform.position = new Vector3(0, 0, nextRoadZ);
		nextRoadZ += r.length;
		roads.Add(r);
		
		RoadObjectGenerator.instance.CreateNewPattern(r);
	}
	
	/// <summary>
	/// Half the drivable width of the piece under the distance taken.
	/// </summary>
	public float GetCurrentRoadWidth() {
		return currentRoad.width;
	}
	
	public Road.eType GetCurrentRoadType() {
		return currentRoad.type;
	}
	
	public int GetCurrentRoadPatternId() {
		return currentRoad.currentPatternId;
	}
}
