using UnityEngine;

/// <summary>
/// The recoil of a weapon: each shot kicks the barrel back, and it slides home again.
/// </summary>
public class Weapon_Anim : MonoBehaviour
{
	public Transform barrel;
	public float recoil = 0.1f;
	public float returnSpeed = 10f;

	private Vector3 restPosition;

	void Awake()
	{
		restPosition = barrel.localPosition;
	}

	public void Shoot()
	{
		barrel.localPosition = restPosition - Vector3.forward * recoil;
	}

	void Update()
	{
		barrel.localPosition = Vector3.Lerp(barrel.localPosition, restPosition, Time.deltaTime * returnSpeed);
	}
}
