/*
 * On trigger entry, with probability chance and optionally only on one road pattern, switches the
 * main camera to a random cinematic shot, runs bullet time, then restores the normal view.
 */
using UnityEngine;
using System.Collections;

public class CinematicArea : MonoBehaviour {

	public GameObject[] cameraShots;
	public bool[] followCar;

	public float chance = 1f;
	public float duration = 3f;
	public int activeOnlyInPatternId = -1;

	IEnumerator OnTriggerEnter(Collider collider) {
		if (Random.value < chance) {
			if (activeOnlyInPatternId == -1 || activeOnlyInPatternId == Gamelogic.GameMode().roadGenerator.GetCurrentRoadPatternId()) {
				CameraLogic cam = Camera.main.GetComponent<CameraLogic>();
				if (cameraShots.Length > 0) {
					int c = Random.Range(0, cameraShots.Length);
					// followCar is indexed in parallel with cameraShots, so it needs at least as
					// many entries.
					cam.SetCinematicView(true, cameraShots[c], followCar[c]);
				}
				else {
					cam.SetCinematicView(true, null, false);
				}
				yield return StartCoroutine(Util.BulletTime(0.2f, duration * 0.2f));
				cam.SetCinematicView(false, null, false);
			}
		}
	}
		
}
