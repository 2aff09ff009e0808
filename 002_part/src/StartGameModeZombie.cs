using UnityEngine;

public class StartGameModeZombie : MonoBehaviour
{
	public GameObject mesh;

	void OnTriggerEnter(Collider c)
	{
		mesh.SetActive (false);
		// Limb particles instead of blood when blood is disabled.
		ParticleManager.Instance.MakeParticle((CGame.Instance.player.IsBloodEnabled ? ParticleManager.eParticleType.zombieBlood : ParticleManager.eParticleType.zombieLimbs),
		                                      transform.position + Vector3.up, Quaternion.identity, 1f, Random.Range(5f, 15f));
		SoundManager.Instance.PlayRandomBloodSplat (transform);
	}
}
