using UnityEngine;

/// <summary>
/// Bends the drawn world: the road shaders read the global vector _QOffset and shift a vertex by
/// Direction times (dz/100)^2, dz being its distance ahead of the camera; Bullet aims with the same
/// offset. The sideways bend drifts toward a new random value every changeTime seconds.
/// </summary>
public class RoadControll : MonoBehaviour {
	public static RoadControll Instance;
	
	public Vector4 Direction;
	public float maxBend = 10;
	public float changeTime = 8;
	public float bendSpeed = 0.3f;
	
	private float targetBend;
	private float nextChangeTime;
	
	private void Awake() {
		Instance = this;
	}
	
	private void Update() {
		if(Time.time >= nextChangeTime) {
			nextChangeTime = Time.time + changeTime;
			targetBend = Random.Range(-maxBend, maxBend);
		}
		Direction.x = Mathf.Lerp(Direction.x, targetBend, Time.deltaTime * bendSpeed);
		Shader.SetGlobalVector("_QOffset", Direction);
	}
}
