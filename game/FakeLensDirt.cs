/*
 * Stretches this object to the screen size and enables its renderer when quality is high or above.
 */
using UnityEngine;

public class FakeLensDirt : MonoBehaviour
{
	private void Start()
	{
		base.transform.localScale = new Vector3(GfxSettings.Instance().GetScreenWidth(), GfxSettings.Instance().GetScreenHeight(), 1f);
		if (CGame.Instance.player.Quality >= GfxSettings.eQualityDetail.high)
		{
			base.renderer.enabled = true;
		}
	}
}
