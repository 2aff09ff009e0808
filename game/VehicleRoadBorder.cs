/*
 * Each physics step centers this object on x = 0 at the vehicle's z and places its left and right
 * children 2 units outside the current road half-width, 5 units up.
 */
using UnityEngine;

public class VehicleRoadBorder : MonoBehaviour
{
	[HideInInspector]
	public Transform vhc;
	
	public	Transform	left;
	public	Transform	right;
	
	void FixedUpdate()
	{
   		if (vhc != null)
		{
			transform.position = new Vector3(0, 0, vhc.transform.position.z);
		}

   	if (Gamelogic.Instance.gameMode != null)
		{
			float width = Gamelogic.Instance.gameMode.roadGenerator.GetCurrentRoadWidth() + 2;
		
			left.localPosition = new Vector3(-width, 5, 0);
			right.localPosition = new Vector3(width, 5, 0);
		}
	}
		
}
