using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Util
{
	/// <summary>
	/// Runs the action in the next frame, after Destroy calls of this frame have taken effect. The
	/// coroutine runs on CGame, so it ends with CGame's scene.
	/// </summary>
	public static void CallWithOneFrameDelay(Action action)
	{
		CGame.Instance.StartCoroutine(CallAfter(null, action));
	}

	/// <summary>
	/// Runs the action after delay seconds of game time.
	/// </summary>
	public static void CallWithDelay(float delay, Action action)
	{
		CGame.Instance.StartCoroutine(CallAfter(new WaitForSeconds(delay), action));
	}

	static IEnumerator CallAfter(object wait, Action action)
	{
		yield return wait;
		action();
	}

	/// <summary>
	/// Slow motion: the game runs at timeScale for duration seconds of game time (so for
	/// duration / timeScale real seconds), then at normal speed again.
	/// </summary>
	public static IEnumerator BulletTime(float timeScale, float duration)
	{
		Time.timeScale = timeScale;
		yield return new WaitForSeconds(duration);
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Thousands grouped with commas: 40000 gives "40,000".
	/// </summary>
	public static string FormatCash(int cash)
	{
		return cash.ToString("#,0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// As the int form, with one decimal when there is a fraction: 1234.56 gives "1,234.6".
	/// </summary>
	public static string FormatCash(float value)
	{
		return value.ToString("#,0.#", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Rising steps ending at total (at most 20), so a reward can be counted up into the wallet:
	/// 100 gives 5, 10, ... 100.
	/// </summary>
	public static List<int> CreateIntList(int total)
	{
		List<int> list = new List<int>();
		int steps = Mathf.Min(total, 20);
		for (int i = 1; i <= steps; i++)
			list.Add(total * i / steps);
		return list;
	}

	/// <summary>
	/// Seconds as "mm:ss", or "h:mm:ss" from one hour on.
	/// </summary>
	public static string GetFormattedTime(int seconds)
	{
		if (seconds >= 3600)
			return string.Format("{0}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
		return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
	}

	/// <summary>
	/// Point at t (0..1) of the cubic Hermite curve from p0 to p1 with the tangents v0 and v1.
	/// </summary>
	public static Vector3 Hermite(Vector3 p0, Vector3 v0, Vector3 p1, Vector3 v1, float t)
	{
		float t2 = t * t;
		float t3 = t2 * t;
		return (2f * t3 - 3f * t2 + 1f) * p0 + (t3 - 2f * t2 + t) * v0 + (3f * t2 - 2f * t3) * p1 + (t3 - t2) * v1;
	}

	/// <summary>
	/// Bouncy interpolation: overshoots end and settles on it as value goes from 0 to 1.
	/// </summary>
	public static float Berp(float start, float end, float value)
	{
		value = Mathf.Clamp01(value);
		value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
		return start + (end - start) * value;
	}

	/// <summary>
	/// "RRGGBB" without the leading '#'.
	/// </summary>
	public static string ColorToHexString(Color color)
	{
		Color32 c = (Color32)color;
		return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");
	}

	public static void SetLayerRecursive(this Transform root, int layer)
	{
		root.gameObject.layer = layer;
		foreach (Transform child in root)
			child.SetLayerRecursive(layer);
	}

	/// <summary>
	/// The camera's view as a backdrop for popups: rendered into a texture of an eighth of the
	/// screen size, which looks blurred when stretched over the screen.
	/// </summary>
	public static Texture GetBlurredRender(Camera camera)
	{
		RenderTexture texture = new RenderTexture(Screen.width / 8, Screen.height / 8, 16);
		camera.targetTexture = texture;
		camera.Render();
		camera.targetTexture = null;
		return texture;
	}
}
