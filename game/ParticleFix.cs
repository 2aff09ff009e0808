using UnityEngine;

/// <summary>
/// Drives the legacy particle emitters of a pooled effect, which ParticleSystem.Play does not
/// restart. `playing` tells ParticleManager the effect is still in use.
/// </summary>
public class ParticleFix : MonoBehaviour
{
	public bool playing;

	public void Restart()
	{
		playing = true;
		foreach (ParticleEmitter e in GetComponentsInChildren<ParticleEmitter>())
			e.emit = true;
	}

	public void Stop()
	{
		playing = false;
		foreach (ParticleEmitter e in GetComponentsInChildren<ParticleEmitter>())
			e.emit = false;
	}
}
