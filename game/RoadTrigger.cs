/*
 * When any collider enters, plays every listed object with CHANCE_PERCENT percent probability, 20
 * by default.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadTrigger : MonoBehaviour {
	public Transform focusObject;
	public int CHANCE_PERCENT = 20;
	
	public List<RoadTriggerObject> objs = new List<RoadTriggerObject>();
	
	void OnTriggerEnter(Collider col) {
		if(UnityEngine.Random.value*100<CHANCE_PERCENT) {
			foreach(RoadTriggerObject obj in objs) {
				obj.Play();
			}
		}
	}
}
