using UnityEngine;

/// <summary>
/// The zombie part of a zombie RoadObject: its health, and its death by the weapon, an explosion or
/// the car. Each death counts through GameMode as a kill worth KILL_SCORE points, which
/// GameMode.AddScore turns into combo score.
/// </summary>
public class Zombie {
	public const float KILL_SCORE = 100;
	
	private RoadObject roadObject;
	private int health;
	
	public Zombie(RoadObject ro) {
		roadObject = ro;
	}
	
	/// <summary>
	/// A striker takes two machine gun hits, the others one.
	/// </summary>
	public void Activate() {
		health = (roadObject.type == RoadObject.eType.zombie_striker) ? 6 : 3;
	}
	
	public int Health() {
		return health;
	}
	
	/// <summary>
	/// A bullet arrived; from is where it was fired from.
	/// </summary>
	public void OnShot(int damage, Vector3 from) {
		if(health <= 0) {
			return;
		}
		health -= damage;
		if(health <= 0) {
			Missions.OnEvent(Missions.eMissionType.KillZombieWithGun_AnyType, 1);
			Missions.OnEvent(Missions.eMissionType.KillZombieWithGun_Specific, 1);
			Die(from);
		}
	}
	
	/// <summary>
	/// Run over or caught in an explosion at from: dies at once.
	/// </summary>
	public void OnHit(Vector3 from) {
		if(health > 0) {
			Die(from);
		}
	}
	
	private void Die(Vector3 from) {
		health = 0;
		GameMode gameMode = Gamelogic.GameMode();
		gameMode.AddKill();
		gameMode.AddScore(KILL_SCORE, GameMode.eScoreReason.zombie_killed);
		
		// Blood, or green hits when blood is disabled, sprays away from the killer.
		Vector3 pos = roadObject.transform.position + Vector3.up;
		ParticleManager.Instance.MakeParticle(CGame.Instance.player.IsBloodEnabled ? ParticleManager.eParticleType.fxZombieHitRed : ParticleManager.eParticleType.fxZombieHitGreen,
		                                      pos, Quaternion.LookRotation(pos - from), 1f);
		SoundManager.Instance.PlayRandomBloodSplat(gameMode.vehicle.transform);
		roadObject.Deactivate();
	}
}
