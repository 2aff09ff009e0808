/*
 * Pattern slot: which type may spawn here, its spawn chance, and its roadblock group.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RoadObjectPatternElement : MonoBehaviour {
	public RoadObject.eType type = RoadObject.eType.zombie_normal;
	public float chance = 1;
	public int fullRoadBlockIdForThisObject = 0;
	
	private float t = 0;
}
