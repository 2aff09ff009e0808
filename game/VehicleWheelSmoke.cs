/*
 * Spawns wheel smoke particle systems on the vehicle from a prefab chosen by ground type. Each
 * frame it plays them only while the VehiclePhysics on the same object is grounded and faster than
 * 10, with particle speed tied to the car's speed. VehiclePhysics calls Stop on a crash and Start
 * on revive, and Stop overrides the per-frame check until Start is called. Because the method is
 * named Start, Unity also calls it once on the first frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehicleWheelSmoke : MonoBehaviour
{
	public enum eGroundType
	{
		concrete,
		water,
		snow,
		sand
	}
	
	public ParticleSystem[]	fxWheelSmokes;
	
	private List <ParticleSystem> effects = new List<ParticleSystem>();
	private eGroundType	groundType = eGroundType.concrete;
	private VehiclePhysics vp;
	
	private bool isStopped;
	
    void Awake()
    {
		vp = GetComponent<VehiclePhysics>();
		
		// The ground type is chosen from the scene: city water, desert sand, winter snow, and concrete
		// otherwise. No smoke is made if the scene does not match.
		if (Application.loadedLevel == (int)CGame.eApplicationLevels.game_city)
			SetGroundType(eGroundType.water);
		
		if (Application.loadedLevel == (int)CGame.eApplicationLevels.game_desert)
			SetGroundType(eGroundType.sand);
		
		if (Application.loadedLevel == (int)CGame.eApplicationLevels.game_winter)
			SetGroundType(eGroundType.snow);
	}
	
	public void SetGroundType(eGroundType type)
	{
		groundType = type;
		
		for (int i = 0 ; i < effects.Count ; i++)
		{
			Object.Destroy(effects[i].gameObject);
		}
		effects.Clear();
		
		// The enum value indexes fxWheelSmokes, so the array order must match eGroundType.
		ParticleSystem visual, fx = fxWheelSmokes[(int)groundType];
		
		if (fx != null)
		{
			// One smoke per front wheel, placed just behind it and turned 5 degrees according to
			// which side of the car's center it sits on.
			for (int i = 0 ; i < vp.frontWheels.Length ; i++)
			{
				visual = Object.Instantiate(fx) as ParticleSystem;
				visual.transform.parent = transform;
				visual.transform.position = vp.frontWheels[i].position + new Vector3(0, 0.1f, -0.2f);
				visual.transform.localRotation = Quaternion.Euler(0, 180 + (Mathf.Sign((transform.position - vp.frontWheels[i].position).x) * 5), 0);
				effects.Add(visual);
			}
			
			// Two smokes per rear wheel, at the x positions of front wheels i % 2 and (i + 1) % 2,
			// so at least two front wheels are needed.
			for (int i = 0 ; i < vp.rearWheels.Length ; i++)
			{
				visual = Object.Instantiate(fx) as ParticleSystem;
				visual.transform.parent = transform;
				Vector3 pos;
				pos.x = vp.frontWheels[i % 2].position.x;
				pos.y = 0.15f;
				pos.z = vp.rearWheels[i].position.z - 0.2f;
				visual.transform.position = pos;
				visual.transform.rotation = Quaternion.Euler(0, 180, 0);
				effects.Add(visual);
				
				visual = Object.Instantiate(fx) as ParticleSystem;
				visual.transform.parent = transform;
				pos.x = vp.frontWheels[(i + 1) % 2].position.x;
				pos.y = 0.15f;
				pos.z = vp.rearWheels[i].position.z - 0.2f;
				visual.transform.position = pos;
				visual.transform.rotation = Quaternion.Euler(0, 180, 0);
				effects.Add(visual);
			}
		}
	}
	
	public void Stop()
	{
		isStopped = true;
		for (int i = 0 ; i < effects.Count ; i++)
		{
			effects[i].Stop();
		}
	}
	
	public void Start()
	{
		isStopped = false;
		for (int i = 0 ; i < effects.Count ; i++)
		{
			effects[i].Play();
		}
	}
	
   void Update()
   {
		if (isStopped)
			return;
		
		foreach (ParticleSystem p in effects)
		{
			// A speed of exactly 10 matches neither test, so the current play state is kept.
			if (vp.isGrounded && vp.currentSpeed > 10)
			{
				if (p.isPlaying == false)
					p.Play(true);
			}
			if (vp.isGrounded == false || vp.currentSpeed < 10)
			{
				if (p.isPlaying == true)
				{
					p.Stop();
				}
			}
			p.startSpeed = vp.currentSpeed * 0.2f;
		}
   }
}
