/*
 * Base for objects a RoadTrigger plays; Play and Reset do nothing here.
 */
using UnityEngine;

public class RoadTriggerObject : MonoBehaviour {
	public virtual void Play() {
	}
	
	public virtual void Reset() {
		
	}
}
