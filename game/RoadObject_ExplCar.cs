/*
 * Exploding-car behaviour for a RoadObject, driven by its owner through Activate, Update and
 * Deactivate. Activate rolls a spin rate and resets the state to waiting. In state 0, Update waits
 * until the player's vehicle is within 120 units. It then spawns a ground explosion, enables the
 * collider and gravity, and launches the body with mass-scaled force and torque. It then moves to
 * state 2, where Update does nothing further. Deactivate turns gravity off again.
 */
using UnityEngine;

public class RoadObject_ExplCar {
	
	private RoadObject roadObject;
	private Transform carObject;
	
	private int jumper_state = 0;
	private Vector3 jumper_jumpFrom;
	private Vector3 jumper_jumpTo;
	
	private Vector3 jumper_VelFrom;
	private Vector3 jumper_VelTo;
	
	private float jumper_jump_t = 0;
	
	private float angularVel = 0;
	
	public RoadObject_ExplCar(RoadObject ro) {
		roadObject = ro;
		// The visible car is expected as the first child of the road object.
		carObject = roadObject.transform.GetChild(0).transform;
	}
	
	public void Activate() {
		angularVel = UnityEngine.Random.Range(200f, 450f);
		
		jumper_state = 0;
		
		jumper_jump_t = 0;
	}
	
	public void Deactivate() {
		jumper_state = 0;
		jumper_jump_t = 0;
		
		roadObject.rigidbody.useGravity = false;
	}
	
	public void Update() {
		if(Gamelogic.GameMode() == null) return;
		
		switch(jumper_state) {
			
			case 0:
				Vector3 carp = Gamelogic.GameMode().vehicle.Position;
				if(Vector3.Distance(roadObject.transform.position, carp) < 120) {
					ParticleManager.Instance.MakeParticle(ParticleManager.eParticleType.fxGroundExplosion, roadObject.transform.position, 1);
					roadObject.collider.enabled = true;
					roadObject.rigidbody.useGravity = true;
					// 70% of launches are lighter; the rest push harder along negative z, toward
					// lower distance.
					if(UnityEngine.Random.value < 0.7f) {
						roadObject.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-200f,200f), UnityEngine.Random.Range(600f, 1100f), UnityEngine.Random.Range(-750f, -1700f))*roadObject.rigidbody.mass);	
					}
					else {
						roadObject.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-200f,200f), UnityEngine.Random.Range(800f, 1200f), UnityEngine.Random.Range(-2500f, -3500f))*roadObject.rigidbody.mass);	
					}
					roadObject.rigidbody.AddTorque(new Vector3(UnityEngine.Random.Range(-300f,300f), UnityEngine.Random.Range(-400f, 400f), UnityEngine.Random.Range(200f, 500f))*roadObject.rigidbody.mass);	
					jumper_state = 2;
				}
				break;
			
			case 1:
				jumper_jump_t+=Time.deltaTime*0.75f;
				if(jumper_jump_t >= 1) {
					jumper_state = 2;
					CameraLogic.Instance.ShakeImpulse(0.01f);
				}
				
				carObject.localEulerAngles += new Vector3(0,0,angularVel*Time.deltaTime);
				
				roadObject.transform.position = Util.Hermite(jumper_jumpFrom, jumper_VelFrom, jumper_jumpTo, jumper_VelTo, jumper_jump_t);
				break;
		}
	}
}
