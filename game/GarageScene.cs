/*
 * Rebuilds the garage's display vehicle from the player's selected vehicle ID, placing it under
 * this object at the origin and turned -90 degrees about Y. It then resets the weapon state, and
 * GetWeaponPosition reads the mount point from whichever vehicle is current.
 */
using UnityEngine;

public class GarageScene : MonoBehaviour
{
	public GameObject[] zombies;
	
	private Vehicle vehicle;
	private Weapon weapon;
	
	public void RefreshVehicle()
	{
		if (vehicle != null)
		{ 
			Destroy(vehicle.gameObject);
			vehicle = null;
		}
		vehicle = Instantiate(CGame.Instance.GetVehiclePrefab(CGame.Instance.player.SelectedVehicleID)) as Vehicle;
		vehicle.transform.parent = transform;
		vehicle.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
		vehicle.transform.eulerAngles = new Vector3(0, -90, 0);
		
		vehicle.InitInGarage();
		RefreshWeapon();
	}
	
	public void RefreshWeapon()
	{
		if(weapon != null)
		{
			Destroy(weapon.gameObject);
			weapon = null;
		}	
		// An unset weapon selection falls back to MachineGun, so code that reads the selection
		// later always finds a concrete weapon ID.
		if(CGame.Instance.player.SelectedWeaponID == Weapon.eWeaponID.None) 
		{
			CGame.Instance.player.SelectedWeaponID = Weapon.eWeaponID.MachineGun;
		}
	}
	
	public Vector3 GetWeaponPosition()
	{
		if(vehicle != null)
		{
			return vehicle.weaponParent.position;
		}
		return Vector3.zero;
	}
}
