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
	/// gibs are skipped when saving and when restoring.
	/// </summary>
	public void Reset(){
		if(!saved){
			saved=true;
			SaveGibs();
		}
		SetGibs();
		
		if(gibs_parent!=null)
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
		for(int i=0, j=0; i<gibs.Count; i++){
			if(gibs[i]==null) continue;
			gibs[i].transform.position=gibPos[j];
			gibs[i].transform.rotation=gibRot[j++];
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
