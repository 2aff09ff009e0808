/*
 * Keeps a pool of particle system instances for each effect type, so effects can be replayed at a
 * point without creating objects during play. Awake publishes the instance as a static singleton.
 * Outside the splash and garage scenes, LoadPool then fills one list per effect type from the
 * inspector prefab table. Each MakeParticle call takes a system from GetAvailableParticle, places
 * and restarts it, and schedules a stop after the given lifetime.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ParticleItem
{
	public GameObject particleHigh;
	public GameObject particleLow;
	
	public int poolDepth;
}

public class ParticleManager : MonoBehaviour
{
	public static ParticleManager Instance;
	
	public enum eParticleType
	{
		fxGroundExplosion = 0,
		fxZombieHitRed,
		fxZombieHitGreen,
		fxBloodDecal,
		fxCollisionSparks,
		fxSnowDustFromobjects,
        fxZombieShotRed,
		Max
	}

	/// <summary>
	/// Indexed by the integer value of eParticleType, so it needs one entry per type before Max, in
	/// enum order.
	/// </summary>
	public List<ParticleItem> particles = new List<ParticleItem>();

	Dictionary<eParticleType, List<ParticleSystem>> particlePool = new Dictionary<eParticleType, List<ParticleSystem>>();


	void Awake()
	{
		Instance = this;
		// The splash scene gets no pool, so any MakeParticle call there fails on the dictionary lookup.
		if(Application.loadedLevel != (int)CGame.eApplicationLevels.splash)
		{
			LoadPool();
		}
		
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void LoadPool()
	{
		// Don't load any particle pooling on loading levels yet
		if(Application.loadedLevel == (int)CGame.eApplicationLevels.garage)
			return;
		
		// Every pool must end up holding at least one system, because GetAvailableParticle falls
		// back to the first entry and fails on an empty list. A poolDepth of zero, or prefabs
		// without a ParticleSystem, leave the pool empty.
		for(eParticleType pt = eParticleType.fxGroundExplosion; pt < eParticleType.Max; pt++)
		{
			int poolDepth = particles[ (int)pt ].poolDepth;
						
			List<ParticleSystem> psl = new List<ParticleSystem>();
			for(int ic = 0; ic < poolDepth; ic++)
			{
				GameObject newParticle;
				// Low or medium quality uses the low prefab; anything higher uses the high one.
				if(CGame.Instance.player.Quality <= GfxSettings.eQualityDetail.medium)
					newParticle = Instantiate(particles[ (int)pt ].particleLow) as GameObject;
				else
					newParticle = Instantiate(particles[ (int)pt ].particleHigh) as GameObject;
				       
				ParticleSystem ps = newParticle.GetComponent<ParticleSystem>();
				if(ps == null)
				{
					DestroyImmediate(newParticle);
					continue;
				}
				
				// Parenting under the manager keeps the instances together. Clearing playOnAwake
				// keeps them idle until requested.
				ps.transform.parent = this.transform;
				ps.playOnAwake = false;

				psl.Add(ps);
			}
			
			particlePool.Add(pt, psl);
		}
	}
	
	ParticleSystem GetAvailableParticle(eParticleType pt)
	{
		List<ParticleSystem> psl = particlePool[pt];
		
		ParticleSystem rt = null;
		
		// The loop keeps overwriting rt, so the last idle system in the list wins. A system counts
		// as idle only if neither it nor its ParticleFix reports playing.
		foreach(ParticleSystem p in psl)
		{
			if(p.isPlaying == false)
			{
				if(p.GetComponent<ParticleFix>() == null || p.GetComponent<ParticleFix>().playing == false)
					rt = p;
			}
		}
		
		// When every system is busy, the first entry is taken. Every handed-out system is moved to
		// the end, so the front is the one used longest ago; for example, [A,B,C] all busy returns
		// A and leaves [B,C,A].
		if(rt == null)
		{
			rt = psl[0];
		}
		
		psl.Remove(rt);
		psl.Add(rt);
		rt.Stop(true);
		

		return rt;
	}
	
	public void MakeParticle(eParticleType pType, Vector3 pos, float lifeTime)
	{
		// Ground explosions are placed just above height zero, whatever y the caller passes.
		if(pType == eParticleType.fxGroundExplosion)
			pos = new Vector3(pos.x, 0.01f, pos.z);
		
		ParticleSystem pExplosion = GetAvailableParticle(pType);
		pExplosion.transform.position = pos;
		
		ParticleFix pFix = pExplosion.GetComponent<ParticleFix>();
		// Systems that carry a ParticleFix are restarted through it instead of directly.
		if(pFix == null)
		{
			pExplosion.Stop(true);
			pExplosion.Play(true);
		}
		else
		{
			pFix.Restart();
		}
		
		Util.CallWithDelay(lifeTime, delegate() {
			pExplosion.Stop(true);
			if(pFix != null)
				pFix.Stop();
		});
	}
	
	public void MakeParticle(eParticleType pType, Vector3 pos, Quaternion rot, float lifeTime)
	{
		if(pType == eParticleType.fxGroundExplosion)
			pos = new Vector3(pos.x, 0.01f, pos.z);
		
		ParticleSystem pExplosion = GetAvailableParticle(pType);
		pExplosion.transform.position = pos;
		pExplosion.transform.rotation = rot;
		
		ParticleFix pFix = pExplosion.GetComponent<ParticleFix>();
		if(pFix == null)
		{
			pExplosion.Stop(true);
			pExplosion.Play(true);
		}
		else
		{
			pFix.Restart();
		}
		
		Util.CallWithDelay(lifeTime, delegate() {
			pExplosion.Stop(true);
			if(pFix != null)
				pFix.Stop();
		});
	}
	
	public void MakeParticle(eParticleType pType, Vector3 pos, Quaternion rot, float lifeTime, float speed)
	{
		if(pType == eParticleType.fxGroundExplosion)
			pos = new Vector3(pos.x, 0.01f, pos.z);
		
		ParticleSystem pExplosion = GetAvailableParticle(pType);
		pExplosion.transform.position = pos;
		pExplosion.transform.rotation = rot;
		
		ParticleFix pFix = pExplosion.GetComponent<ParticleFix>();
		if(pFix == null)
		{
			pExplosion.Stop(true);
			pExplosion.Play(true);
		}
		else
		{
			pFix.Restart();
		}
		
		// Only the root and its direct children get the new speed, and each direct child must have
		// a ParticleSystem.
		pExplosion.particleSystem.startSpeed = speed;
		for(int ic = 0, icm = pExplosion.transform.childCount; ic < icm; ic++)
		{
			pExplosion.transform.GetChild(ic).particleSystem.startSpeed = speed;
		}
		
		Util.CallWithDelay(lifeTime, delegate() {
			pExplosion.Stop(true);
			if(pFix != null)
				pFix.Stop();
		});
	}
	
	public GameObject MakeParticle(eParticleType pType) //for particles with infinite life time, should be stopped by the user
	{
		// This overload sets no position, schedules no delayed stop and does no ParticleFix
		// restart. The system stays in the pool, so GetAvailableParticle may hand it out again.
		ParticleSystem pExplosion = GetAvailableParticle(pType);
		pExplosion.Play();
		
		return pExplosion.gameObject;
	}
}
