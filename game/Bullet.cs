/*
 * Moves a projectile from its spawn point to either a road object or a fixed point, then applies
 * the hit effects and destroys itself. Each frame it advances a progress value from 0 to 1 and
 * interpolates the position from it. One of the two Init overloads must run first, because Update
 * does nothing until one of them sets isActive. Only the road-object overload leads to DoDamage,
 * which handles barrels, zombies, explosive splash and hit particles.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    /// <summary>
    /// Max stands for "no hit particle": DoDamage spawns nothing while this is left at Max.
    /// </summary>
    public ParticleManager.eParticleType hitParticle = ParticleManager.eParticleType.Max;
    public ParticleSystem trailParticle;

    private bool isActive;

	private float timeSpeed;
	private Vector3 startPos;
    private Vector3 targetPos;
	private RoadObject target;
	private Weapon.WeaponParams param;
	private float flightDistance;
	/// <summary>
	/// Flight progress, from 0 at startPos to 1 at the target. It is clamped to exactly 1, so the
	/// equality test in Update can end the flight.
	/// </summary>
	private float time;

	public void Init(Vector3 _startPos, RoadObject _target, Weapon.WeaponParams _param)
	{
		startPos = _startPos;
		target = _target;
		param = _param;
		flightDistance = Vector3.Distance(startPos, target.transform.position + new Vector3(0,1,0));
		// Progress per second is speed over distance. For example, bulletSpeed 100 over 50 units
		// gives 2, so the flight takes half a second before the vehicle-speed term in Update is
		// added.
		timeSpeed = param.bulletSpeed / flightDistance;

        Vector4 p = target.transform.position + new Vector3(0,1,0);

        if (_param.ID != Weapon.eWeaponID.RocketLauncher)
        {
            // 반대편 도로로 갔을 때 총알이 잘 맞게 계산한다.

            float distanceZ = (p.z - Camera.main.transform.position.z) / 100.0f;
            // The aim offset grows with the square of the distance ahead of the camera. A target
            // 50 units ahead gives distanceZ 0.5 and shifts the aim point by 0.25 times the road
            // direction.
            p += RoadControll.Instance.Direction * distanceZ * distanceZ;
        }

        transform.LookAt(p);
		isActive = true;
	}

    public void Init(Vector3 _startPos, Vector3 _targetPos, Weapon.WeaponParams _param)
    {
        startPos = _startPos;
        target = null;
        targetPos = _targetPos;
        param = _param;
        flightDistance = Vector3.Distance(startPos, targetPos);
        timeSpeed = param.bulletSpeed / Vector3.Distance(startPos, targetPos);
        transform.LookAt(_targetPos);
        isActive = true;
    }

	void Update()
	{
		if (!isActive || Camera.main == null)
			return;

		time += Time.deltaTime * timeSpeed;
		// Adds the player vehicle's speed as extra progress, so a bullet fired from a moving car
		// reaches its target sooner.
		time += (Gamelogic.GameMode().vehicle.rigidbody.velocity.magnitude / flightDistance) * Time.deltaTime;
		if (time > 1)
			time = 1;

		Vector4 p = Vector3.zero;
		// The target point is recomputed every frame, so the bullet follows a moving road object.
		// A fixed-point shot flies to targetPos and never calls DoDamage.
		if (target != null)
		{
			p = target.transform.position + new Vector3(0,1,0);
	        
            if (param.ID != Weapon.eWeaponID.RocketLauncher)
            {
                // 반대편 도로로 갔을 때 총알이 잘 맞게 계산한다.

                float distanceZ = (p.z - Camera.main.transform.position.z) / 100.0f;
                p += RoadControll.Instance.Direction * distanceZ * distanceZ;
            }
		}
        else
            p = targetPos;
	

        transform.position = Vector3.Lerp(startPos, p, time);

		if (time == 1.0f)
		{
			isActive = false;

			if (target != null)
                DoDamage();

			if (trailParticle != null)
			{
                // The trail is detached before it is stopped, so its particles can fade for two
                // seconds after the bullet itself is destroyed.
                trailParticle.transform.parent = null;
				trailParticle.Stop();
                Destroy(trailParticle.gameObject, 2.0f);
			}

			Destroy(gameObject);
		}
	}

	void DoDamage()
	{
		// Relies on the four barrel types being consecutive in RoadObject.eType. A hit barrel
		// explodes, plays a sound and is deactivated instead of taking damage.
		if (target.type >= RoadObject.eType.explosive_barrel_01 && target.type <= RoadObject.eType.explosive_barrel_04)
		{
			ParticleManager.Instance.MakeParticle(ParticleManager.eParticleType.fxGroundExplosion, target.transform.position, 2.0f);
			Gamelogic.GameMode().OnExplosion(target.transform.position, 50, 10, false);
			SoundManager.Instance.Play2DSound(SoundManager.eSounds.Ingame_ExplosionBig, target.transform, 0.5f, 1.0f, false);
			target.Deactivate();
		}
		else
			if (target.zombie != null)
			target.zombie.OnShot(param.damage, Gamelogic.GameMode().vehicle.transform.position);

		// Explosive weapons also push road objects around the bullet's final position, whatever
		// was hit.
		if (param.isExplosive)
			Gamelogic.Instance.gameMode.roadObjectGenerator.OnExplosion(transform.position, param.explosionRadius, param.explosionForce);

        if (hitParticle != ParticleManager.eParticleType.Max)
            ParticleManager.Instance.MakeParticle(hitParticle, transform.position, 2.0f);
	}

}
