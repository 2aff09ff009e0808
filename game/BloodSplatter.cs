/*
 * Animates a fixed pool of splatter sprites: Init picks the blood or flower transforms and pairs
 * each with a Splatter state record, ShowSplatter places and tints one slot, and Update slides
 * every active slot downward and fades it out until it is hidden. The most recently woken instance
 * is published through the static instance field, and logics[i] describes splat[i].
 */
using UnityEngine;

public class BloodSplatter : MonoBehaviour
{
	public static BloodSplatter instance;

	public Transform[] 		bloods;
	public Transform[]		flowers;
	Transform[]				splat;
	private Splatter[] 		logics;

	public bool				isFlower;
	
	/// <summary>
	/// Per-slot animation state; tFade is an absolute Time.time after which alpha starts to drop.
	/// </summary>
	private class Splatter {
		public bool 		active;
		public float 		alpha;
		public float 		tFade;
		public float 		speed;
		
		public Splatter() {
			active = false;
		}
	}
	
	void Awake() {
		instance = this;
		Init();
	}
	
	/// <summary>
	/// Rebuilds every state record with active false, so calling it again resets all slots.
	/// </summary>
	public void Init() {
		if(isFlower) {
			splat = flowers;
		} else {
			splat = bloods;
		}
		logics = new Splatter[splat.Length];
		for(int i=0; i<splat.Length; ++i) {
			logics[i] = new Splatter();
		}
	}
	
	void Update() {
		for(int i=0; i<splat.Length; ++i) {
			if(logics[i].active) {
				splat[i].position += Vector3.down*UnityEngine.Time.deltaTime*logics[i].speed;
				
				if(UnityEngine.Time.time>logics[i].tFade) {
					// Alpha falls 0.2 per second, so a slot shown at 0.8 vanishes 4 seconds after
					// tFade; Mathf.Max clamps to exactly 0 so the equality test below can fire.
					logics[i].alpha = Mathf.Max(logics[i].alpha-UnityEngine.Time.deltaTime*0.2f, 0.0f);
					Color c = splat[i].renderer.material.GetColor("_Color");
					splat[i].renderer.material.SetColor("_Color", new Color(c.r,c.g,c.b,logics[i].alpha));
					if(logics[i].alpha==0.0f) {
						logics[i].active = false;
						splat[i].renderer.enabled = false;
					}
				}
			}
		}
	}
	
	void ShowSplatter(int i, float intensity) {
		logics[i].active = true;
		logics[i].alpha = Random.Range(0.5f, intensity*2.0f);
		logics[i].tFade = UnityEngine.Time.time+Random.Range(0.3f,2.5f);
		logics[i].speed = Random.Range(5.0f, 20.0f);
		float col = Random.Range(0.3f, 0.7f);
		// Grey tint with extra red: col 0.5 gives green and blue 0.5 and red between 0.5 and 0.65.
		Color color = new Color(col+Random.Range(0.0f,0.15f),col,col,logics[i].alpha);
		splat[i].renderer.enabled = true;
		splat[i].position = new Vector3(Random.Range(-Screen.width/2.2f,Screen.width/2.2f), Random.Range(-Screen.height/2.2f,Screen.height/2.2f), 0.0f);
		splat[i].rotation = Quaternion.Euler(0.0f, 0.0f, Random.Range(0.0f,360.0f));
		splat[i].localScale = new Vector3(Random.Range(1.0f,1.5f), Random.Range(1.0f,1.5f), 1.0f);
		splat[i].renderer.material.SetColor("_Color", color);
	}
}
