using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One piece of road laid by RoadGenerator: an object on layer 9, the layer the road raycasts test,
/// running length units ahead of its position. The car is kept within width of the centre line.
/// </summary>
public class Road : MonoBehaviour {
	public enum eType {
		normal,
		tunnel
	}
	
	/// <summary>
	/// Runtime copy of a RoadObjectPattern: its values and its spawn slots in hierarchy order.
	/// </summary>
	public class RoadObjectPatternInfo {
		public int id;
		public int difficulty;
		public float length;
		public List<RoadObjectPatternElement> objects = new List<RoadObjectPatternElement>();
	}
	
	public eType type;
	public float width = 6;
	public float length = 400;
	
	/// <summary>
	/// The piece's own patterns, drawn from when RoadObjectGenerator.useGlobalPatterns is off; the
	/// one drawn sets currentPatternId, which stays -1 otherwise.
	/// </summary>
	public List<RoadObjectPatternInfo> patterns = new List<RoadObjectPatternInfo>();
	[HideInInspector]
	public int currentPatternId = -1;
}
