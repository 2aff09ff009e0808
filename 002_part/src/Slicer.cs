using UnityEngine;
using System.Collections.Generic;

public class Slicer : MonoBehaviour {
	
	public GameObject gibs_parent;
	public GameObject render_parent;
	
	public List<GameObject> gibs;
	
	private List<Vector3> gibPos = new List<Vector3>();
	private List<Quaternion> gibRot = new List<Quaternion>();
	
	private bool saved;
	
	/// <summary>
	/// The first Reset records gib poses as the rest state, and later Resets restore them. Null
	/// gibs are skipped when saving but not when restoring, so the lists could then be misaligned.
	/// </summary>
	public void Reset(){
		if(!saved){
			saved=true;
			SaveGibs();
		}
		SetGibs();
		
		gibs_parent.gameObject.SetActive(false);
		render_parent.gameObject.SetActive(true);
	}
	
	void SaveGibs(){
		foreach(GameObject go in gibs){
			if(go==null) continue;
			gibPos.Add(go.transform.position);
			gibRot.Add(go.transform.rotation);
		}
	}
	
	void SetGibs(){
		for(int i=0; i<gibs.Count; i++){
			gibs[i].transform.position=gibPos[i];
			gibs[i].transform.rotation=gibRot[i];
		}
	}
	
	/// <summary>
	/// Hides the intact model and shows the gibs when a gibs parent exists.
	/// </summary>
	public void SetHit(){
		render_parent.gameObject.SetActive(false);
		if(gibs_parent!=null)
			gibs_parent.gameObject.SetActive(true);
	}
}
