using UnityEngine;

/// <summary>
/// An exhaust flame shown for a moment, e.g. when the engine shifts up.
/// </summary>
public class FX_AfterBurn : MonoBehaviour
{
	public GameObject flame;

	private float hideTime;

	void Awake()
	{
		flame.SetActive(false);
	}

	public void Enable(float seconds)
	{
		flame.SetActive(true);
		hideTime = Time.time + seconds;
	}

	void Update()
	{
		if (hideTime > 0 && Time.time >= hideTime)
		{
			hideTime = 0;
			flame.SetActive(false);
		}
	}
}
