/*
 * Orbits the garage camera around either the vehicle or the weapon. With vehicle focus it turns
 * slowly about the origin every frame. While the left mouse button is held, it turns by the
 * horizontal drag since the last frame, and after release that speed decays toward zero. SetFocus
 * switches the pivot, the field of view and the camera height, reading the weapon position from
 * the GarageScene on the object named 3DScene. With Rotate off the button state is still tracked,
 * but no turning happens.
 */
using UnityEngine;

public class GarageCamera : MonoBehaviour
{
	public enum eFocus
	{
		vehicle,
		weapon,
	};
	
	public bool Rotate	= true;
	private Vector3 rotationCenter			= new Vector3(0,0,0);
	/// <summary>
	/// This is the pivot for weapon focus, and it is read again from GarageScene on every focus
	/// change.
	/// </summary>
	private Vector3 rotationCenter_Weapon	= new Vector3(0,2,2);
	
	
	private bool isDown = false;
	
	private Vector3 dragStart;
	/// <summary>
	/// Turn speed in degrees per second, kept after release so the camera coasts.
	/// </summary>
	private float dragVelX;
	private float dragVelY;
	
	private eFocus focusType;

	/// <summary>
	/// Height added when the camera enters weapon focus and subtracted again when it returns to
	/// vehicle focus.
	/// </summary>
	private float upped = 0;
	
	public void SetFocus(eFocus f)
	{
		// A call with the current focus returns here, so upped is never added or removed twice.
		if(focusType == f)
			return;

		focusType = f;
		
		rotationCenter_Weapon = GameObject.Find("3DScene").GetComponent<GarageScene>().GetWeaponPosition();
		
		if(focusType == eFocus.vehicle)
		{
			camera.fieldOfView = 45.0f;
			// Undoes the rise from weapon focus and aims at a fixed point near the vehicle.
			transform.position += Vector3.down * upped;
			transform.LookAt(new Vector3(0, 1, 1));
		}
		else
		{
			camera.fieldOfView = 20.0f;
			// The rise is the weapon height minus 40% of the camera height: a weapon at y 2 and a
			// camera at 2.4 give 2 - 0.96 = 1.04.
			upped = rotationCenter_Weapon.y - transform.position.y * 0.4f;
			transform.position += Vector3.up * upped;
			transform.LookAt(rotationCenter_Weapon);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		// A fixed start pose, then a random swing of 40 to 70 degrees about the origin, so the
		// view differs each time Start runs.
		transform.position = new Vector3(-5.5f, 2.4f, -4f);
		transform.eulerAngles = new Vector3(10.9f, 50, 0);
		transform.RotateAround(rotationCenter, Vector3.down, Random.Range(40f, 70f));
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		// The release is read before the ad check, so isDown is cleared even while an ad blocks
		// other input.
		if(Input.GetMouseButtonUp(0))
		{
			isDown = false;
		}
		
		// Input other than a release is ignored while an ad is shown; drag state is kept.
		if(PluginManager.ads != null && PluginManager.ads.IsImpressionVisible()) return;

		if(Input.GetMouseButtonDown(0))
		{
			if(Input.mousePosition.x < Screen.width)
			{
				isDown = true;
				dragStart = Input.mousePosition;
			}
		}
		
		
			
		if(Rotate == false)
		{
			return;
		}
		
		if(focusType == eFocus.vehicle)
		{
			// Auto-turn at 1 degree per second, applied even during a drag.
			transform.RotateAround(rotationCenter, Vector3.down, Time.deltaTime);
			
			
			//Mouse drag
			if(isDown)
			{
				// The drag is taken from last frame's position and divided by the screen size.
				// Moving 1% of the width gives 0.01 * 20000 = 200 degrees per second, and the
				// clamp caps the speed at 400.
				Vector3 drag = dragStart - Input.mousePosition;
			
				drag.x /= Screen.width;
				drag.y /= Screen.height;			

				
				dragVelX = Mathf.Clamp(drag.x * 20000f, -400, 400);
				dragVelY = 0;
				
				// Resetting the start makes the next delta per frame rather than measured from the
				// press.
				dragStart = Input.mousePosition;
				
				transform.RotateAround(rotationCenter, Vector3.down, dragVelX * Time.deltaTime);

				// The tilt turn is applied only while the pitch would stay between 5 and 40
				// degrees.
				if(transform.localEulerAngles.x + dragVelY * Time.deltaTime > 5 && transform.localEulerAngles.x + dragVelY * Time.deltaTime < 40)
					transform.RotateAround(rotationCenter, transform.rotation * Vector3.right, dragVelY * Time.deltaTime);
			}
			//No mouse drag
			else
			{
				// After release the speed is scaled by 1 - 5 x deltaTime each frame, so at 60 fps
				// 400 becomes about 366.7. Max and Min stop the speed from crossing zero when a
				// long frame makes that factor negative.
				if(dragVelX != 0)
				{
					if(dragVelX > 0)
						dragVelX = Mathf.Max(dragVelX * (1 - Time.deltaTime * 5), 0);
					else
						dragVelX = Mathf.Min(dragVelX * (1 - Time.deltaTime * 5), 0);
		
					if(dragVelY > 0)
						dragVelY = Mathf.Max(dragVelY * (1 - Time.deltaTime * 5), 0);
					else
						dragVelY = Mathf.Min(dragVelY * (1 - Time.deltaTime * 5), 0);
				
					transform.RotateAround(rotationCenter, Vector3.down, dragVelX	* Time.deltaTime);
					
					if(transform.localEulerAngles.x + dragVelY * Time.deltaTime > 5 && transform.localEulerAngles.x + dragVelY * Time.deltaTime < 40)
						transform.RotateAround(rotationCenter, transform.rotation * Vector3.right, dragVelY	* Time.deltaTime);
					
				}
			}
		}
		else
		//Weapon
		{
			if(isDown)
			{
				Vector3 drag = dragStart - Input.mousePosition;
			
				drag.x /= Screen.width;
				drag.y /= Screen.height;			

				
				// Weapon focus uses a stronger gain and a 500 cap, so 1% of the width gives 300
				// degrees per second, and no auto-turn runs here.
				dragVelX = Mathf.Clamp(drag.x * 30000f, -500, 500);
				dragVelY = 0;
				
				dragStart = Input.mousePosition;
				
				
				transform.RotateAround(rotationCenter_Weapon, Vector3.down, dragVelX * Time.deltaTime);

				if(transform.localEulerAngles.x + dragVelY * Time.deltaTime > 5 && transform.localEulerAngles.x + dragVelY * Time.deltaTime < 40)
					transform.RotateAround(rotationCenter_Weapon, transform.rotation * Vector3.right, dragVelY * Time.deltaTime);
			}
			else
			{
				// Same decay as in vehicle focus, orbiting the weapon pivot instead.
				if(dragVelX != 0)
				{
					if(dragVelX > 0)
						dragVelX = Mathf.Max(dragVelX * (1 - Time.deltaTime * 5), 0);
					else
						dragVelX = Mathf.Min(dragVelX * (1 - Time.deltaTime * 5), 0);
					
					if(dragVelY > 0)
						dragVelY = Mathf.Max(dragVelY * (1 - Time.deltaTime * 5), 0);
					else
						dragVelY = Mathf.Min(dragVelY * (1 - Time.deltaTime * 5), 0);
					
					transform.RotateAround(rotationCenter_Weapon, Vector3.down, dragVelX * Time.deltaTime);

					if(transform.localEulerAngles.x + dragVelY * Time.deltaTime > 5 && transform.localEulerAngles.x + dragVelY * Time.deltaTime < 40)
						transform.RotateAround(rotationCenter_Weapon, transform.rotation * Vector3.right, dragVelY	* Time.deltaTime);
					
				}
			}
		}
		
	}
}
