/*
 * Slowly orbits the camera around the origin from a random starting angle.
 */
using UnityEngine;

public class MainMenuCamera : MonoBehaviour
{
	void Start () 
	{		
		transform.RotateAround(Vector3.zero, Vector3.down, Random.Range(40f,70f));
	}
	
	void Update () 
	{
		transform.RotateAround(Vector3.zero, Vector3.down, Time.deltaTime);
	}
}
