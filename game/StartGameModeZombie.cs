using UnityEngine;

public class StartGameModeZombie : MonoBehaviour
{
	public GameObject mesh;

	void OnTriggerEnter(Collider c)
	{
		mesh.SetActive (false);
		// Green hit particles instead of red blood when blood is disabled.
		ParticleManager.Instance.MakeParticle((CGame.Instance.player.IsBloodEnabled ? ParticleManager.eParticleType.fxZombieHitRed : ParticleManager.eParticleType.fxZombieHitGreen),
		                                      transform.position + Vector3.up, Quaternion.identity, 1f, Random.Range(5f, 15f));
		SoundManager.Instance.PlayRandomBloodSplat (transform);
	}
}
