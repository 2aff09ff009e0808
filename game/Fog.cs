using UnityEngine;

public class Fog : MonoBehaviour 
{
	// fog layers [0 - 3] in front of the camera, fog follows the camera
	public Transform[] layers;	
	
	private Transform myTransform;
	private Transform camTransform;
	
	void Start ()
	{
		// set fog layers in a fix distance to the camera
        float far = Camera.main.farClipPlane;
		// layers needs at least four entries. Depths are fractions of the far clip plane, e.g. far
		// 1000 gives 500, 550, 800 and 950.
		layers[0].localPosition = new Vector3(layers[0].localPosition.x, layers[0].localPosition.y, far * 0.5f);
		// Each layer copies x and y from the one before, so all four share layer 0's x and y.
		layers[1].localPosition = new Vector3(layers[0].localPosition.x, layers[0].localPosition.y,  far * 0.55f);
		layers[2].localPosition = new Vector3(layers[1].localPosition.x, layers[1].localPosition.y,  far * 0.8f);
		layers[3].localPosition = new Vector3(layers[2].localPosition.x, layers[2].localPosition.y,  far * 0.95f);
		
		myTransform = transform;
		camTransform = Camera.main.transform;
	}
		
	void Update () 
	{
		// follow only the camera z position
		myTransform.position = new Vector3(0, 0, camTransform.position.z);
	}
}
