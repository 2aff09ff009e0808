/*
 * Builds the loading overlay and fades it in. Init is a coroutine. It covers the screen with a
 * background that shows a blurred render of the ZBlur camera, fills the hint and loading labels,
 * and then waits for PlayShowAnim to raise the loading sprite's alpha to 1. A caller that yields
 * on Init therefore resumes only after the fade has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameLoadingGUI : MonoBehaviour
{   
	public GameObject go_left_comps;
	public GameObject go_right_comps;
	public GameObject go_top_comps;
	public GameObject go_bottom_comps;
	
	public PackedSprite ps_bgr;
	
	public SpriteText lbl_hint;
	public SpriteText lbl_loading;
	
	public PackedSprite ps_loading;
	
	public PackedSprite ps_koszPrefab;
	
	private float elapsedTimer = 0;
	
	public IEnumerator Init()
	{
		Vector3 scale = new Vector3();
		// Orthographic size is half the visible height, so doubling it gives the height in world
		// units. The width follows from the screen aspect: size 320 on a 1280x720 screen gives 640
		// by about 1137.8.
		scale.y = CGame.Instance.GUICamera.orthographicSize * 2;
		scale.x = scale.y * ((float)Screen.width / (float)Screen.height);
		scale.z = 1;
		
		// One extra unit each way keeps the background's edges outside the view.
		ps_bgr.SetSize(scale.x + 1, scale.y + 1);
		ps_bgr.renderer.material.mainTexture = Util.GetBlurredRender(ZBlur.instance.camera);
		ps_bgr.renderer.material.mainTextureScale = new Vector2(1, 1);
		ps_bgr.renderer.material.mainTextureOffset = new Vector2(0, 0);
		ps_bgr.SetUVs(new Rect(0, 0, 1, 1));
		
		InitLabels();

		PositionThis();		
		yield return CGame.Instance.StartCoroutine(PlayShowAnim());
	}
	
	private IEnumerator PlayShowAnim()
	{
		while(true)
		{
			// Alpha climbs by 4 per second of frame time, so the fade lasts about a quarter
			// second. The clamp and this check make the last step set alpha to exactly 1 before
			// the coroutine ends.
			if(elapsedTimer >= 1)
			{
				elapsedTimer = 1;
				
				ps_loading.SetColor(new Color(1,1,1, elapsedTimer));
				yield break;
			}
			
			elapsedTimer += Time.deltaTime * 4;
			elapsedTimer = Mathf.Min(1, elapsedTimer);
			
			ps_loading.SetColor(new Color(1,1,1, elapsedTimer));
			yield return new WaitForSeconds(0.01f);
		}
	}

	private void InitLabels()
	{
		lbl_loading.borderColor = Smile.FONT_BORDER_COLOR;
		// The hint label is optional and is skipped when it is not assigned. When present, it gets
		// a random hint prefixed with the FONT_COLOR_RESULTS_YELLOW markup.
		if(lbl_hint != null)
		{
			lbl_hint.borderColor		= Smile.FONT_BORDER_COLOR;
		
			lbl_hint.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + string.Empty + HintSystem.GetRandomHintString());
		}
		lbl_loading.SetText(Localization.Localize("LOADING_title"));
	}
	
	private void InitKosz()
	{
		PackedSprite koszPs = Instantiate(ps_koszPrefab) as PackedSprite;
		koszPs.transform.parent = transform;
		koszPs.transform.localPosition = new Vector3(0, 0, -2);
		koszPs.SetSize(GfxSettings.Instance().GetScreenWidth() + 2, GfxSettings.Instance().GetScreenHeight() + 2);
	}
	
	private void PositionThis()
	{

	}

}
