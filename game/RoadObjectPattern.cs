/*
 * Editor data for one pattern; the gizmo outlines a 12 by 392 area.
 */
using UnityEngine;

public class RoadObjectPattern : MonoBehaviour {
	public int id = 0;
	public int difficulty = 0;
	public float length = 500;
	
	private void OnDrawGizmos() {
		Gizmos.color = new Color(1,1,1,0.1f);
		
		Gizmos.DrawWireCube(transform.position, new Vector3(12, 1, 8*49));
	}
}
