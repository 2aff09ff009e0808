/*
 * Meteor strike for a RoadObject. LateActivate takes the current position as the landing point and
 * lifts the object 30 to 70 units up and 250 ahead in z. After a wait of 0.3 to 1.5 s, it falls
 * along a Hermite curve for one second with its collider off. It then lands with the collider on,
 * a camera shake and a ground explosion. Deactivate returns it to idle.
 */
using UnityEngine;

public class RoadObject_Meteor {
	private RoadObject roadObject;
	
	private int state = 0;
	
	private Vector3 pFrom;
	private Vector3 pTo;
	private Vector3 vel;
	private float t = 0;
	
	private float waitingTime = 0;
	
	public RoadObject_Meteor(RoadObject ro) {
		roadObject = ro;
	}
	
	public void LateActivate() {
		ChangeState(1);
	}
	
	public void Deactivate() {
		ChangeState(0);
	}
	
	private void ChangeState(int st) {
		state = st;
		
		switch(state) {
			
			case 1:
				waitingTime = UnityEngine.Random.Range(0.3f, 1.5f);
				t = 0f;
				pTo = roadObject.transform.position;
				pFrom = pTo + new Vector3(UnityEngine.Random.Range(-20f, 20f), UnityEngine.Random.Range(30f, 70f), 250);
				vel = (pFrom - pTo).normalized * 100f;
				roadObject.transform.position = pFrom;
				break;
			
			case 2:
				roadObject._collider.enabled = false;
				t = 0f;
				roadObject.transform.rotation = UnityEngine.Random.rotation;
				SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Meteor_Effect, false);
				break;	
			
			case 3:
				roadObject._collider.enabled = true;
				CameraLogic.Instance.ShakeImpulse(0.02f);
				ParticleManager.Instance.MakeParticle(ParticleManager.eParticleType.fxGroundExplosion, roadObject.transform.position, 2);
				break;
		}
		
	}
	
	public void Update() {
		if(Gamelogic.GameMode() == null) return;
		
		switch(state) {
			
			case 1:
				t+=Time.deltaTime;
				if(t>waitingTime) {
					ChangeState(2);
				}
				break;
			
			case 2:
				t+=Time.deltaTime;
				// t is clamped, so the last frame lands exactly on pTo.
				roadObject.transform.position = Util.Hermite(pFrom, vel, pTo, vel, Mathf.Clamp01(t));
				if(t>=1) {
					ChangeState(3);
				}
				break;
			
			case 3:
				break;
		}
		
	}
}
