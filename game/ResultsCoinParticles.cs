/*
 * Animates a fixed pool of coin transforms flying from a start point to an end point. Activate
 * sets how long and how often coins spawn, based on the amount. Update takes one inactive coin
 * from the pool per interval, moves every active coin along a Hermite curve while fading it in,
 * and returns it to the pool when its path ends.
 */
using UnityEngine;

public class ResultsCoinParticles : MonoBehaviour
{
	public Transform[] coins;

	private float nextTime;
	private bool isActive;
	private bool isEndSoundPlayed;

	private Vector3 startPoint;
	private Vector3 endPoint;

	private float elapsed;
	private float duration;
	private float frequency;

	private class Coin
	{
		public Vector3 T1;
		public Vector3 V1;
		public Vector3 T2;
		public Vector3 V2;
		public float t;
		public UIButton button;
		public Color color = Color.white;
	}
	private Coin[] coinPath;
	
	/// <summary>
	/// Hides every coin and builds one path record per coin, matched by index, before any Update
	/// uses them.
	/// </summary>
	private void Start()
	{
		foreach (var c in coins) {
			c.gameObject.SetActive(false);
		}

		coinPath = new Coin[coins.Length];
		for (int i = 0; i < coinPath.Length; i++) {
			coinPath[i] = new Coin();
			coinPath[i].button = coins[i].gameObject.GetComponent<UIButton>();
		}
	}

	public float Activate(int coinAmount, Vector3 sp, Vector3 ep)
	{
		// The duration grows with the amount up to 1.5 s, and the frequency is at least 10. For
		// 300 coins: duration 1.1 s, frequency 10; for 1500 coins: duration 1.5 s, frequency 30.
		duration = Mathf.Min(1f + coinAmount / 3000f, 1.5f);
		frequency = Mathf.Max(10f, coinAmount / 50f);
		startPoint = sp;
		endPoint = ep;
		elapsed = 0f;
		isActive = true;
		isEndSoundPlayed = false;
		return duration;
	}

	private void Update()
	{
		if ( isActive == false )
			return;

		elapsed += Time.deltaTime;
		if (Time.time > nextTime && elapsed < duration) {
			// The next spawn comes after 0.5 / (frequency × 0.75–1.25) seconds, e.g. about
			// 0.04–0.067 s at frequency 10. At most one coin spawns per frame; if every coin is
			// active, that interval spawns none.
			nextTime = Time.time + 0.5f / Random.Range(frequency * 0.75f, frequency * 1.25f);

			for (int i = 0; i < coins.Length; i++) {
				if (coins[i].gameObject.activeSelf == false) {
					coins[i].gameObject.SetActive(true);
					coinPath[i].T1 = startPoint + new Vector3(Random.Range(-50f, 50f), Random.Range(-20f, 20f), 0);
					coinPath[i].T2 = endPoint + new Vector3(Random.Range(-20f, 20f), Random.Range(-10f, 10f), 0);
					coinPath[i].V1 = Vector3.right * Random.Range(50f, 300f);
					coinPath[i].V2 = Vector3.up * Random.Range(50f, 500f);
					coinPath[i].t = 0f;
					break;
				}
			}
		}
		else if (Time.time > nextTime && elapsed >= duration && !isEndSoundPlayed) {
			isEndSoundPlayed = true;
		}

		for (int i = 0; i < coins.Length; i++) {
			if (coins[i].gameObject.activeSelf == true) {
				Coin path = coinPath[i];
				// t rises by 2 per second, so each coin flies for 0.5 s; alpha is 2t, reaching 1 a
				// quarter second in.
				path.t += Time.deltaTime * 2;
				path.color.a = coinPath[i].t * 2;
				coinPath[i].button.Color = coinPath[i].color;
				if (path.t >= 1)
					coins[i].gameObject.SetActive(false);
				else
				{
					coins[i].position = Util.Hermite(path.T1, path.V1, path.T2, path.V2, path.t);
				}
			}
		}
	}
}
