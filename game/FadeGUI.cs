/*
 * Coroutines that play the fade-in or fade-out animation, wait a quarter second, then have the
 * menu layer close the fade.
 */
using System.Collections;
using UnityEngine;

public class FadeGUI : MonoBehaviour
{
	public Animation Anim;

	public IEnumerator Show()
	{
		Anim.Play("FadeGUIShow");
		yield return new WaitForSeconds(0.25f);
		CGame.menuLayer.CloseFadeGUI();
	}

	public IEnumerator Hide()
	{
		Anim.Play("FadeGUIHide");
		yield return new WaitForSeconds(0.25f);
		CGame.menuLayer.CloseFadeGUI();
	}
}
