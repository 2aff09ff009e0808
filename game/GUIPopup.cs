/*
 * Gives popups a blurred full-screen backdrop and a depth check; BlackGUIBehind does nothing
 * without a prefab, and IsTopPopup compares local z exactly with PopupLayer.ACTIVE_Z.
 */
using UnityEngine;

public class GUIPopup : GUILayer
{
    public GameObject blackBGPrefab;

	public void BlackGUIBehind()
	{
		if( blackBGPrefab != null )
		{
			GameObject blackBG = Instantiate(blackBGPrefab) as GameObject;
			blackBG.transform.parent = transform;
			blackBG.transform.localPosition = new Vector3(0f,0f,1f);
	        blackBG.renderer.material.mainTexture = Util.GetBlurredRender(ZBlur.instance.camera);
	        blackBG.renderer.material.mainTextureScale = new Vector2(1f,1f);
	
	        Vector3 tscale = new Vector3();
	        // Height is twice orthographicSize and width follows the screen aspect: size 384 at
	        // 1024x768 gives 768 by 1024, and each is then widened by one unit.
	        tscale.y = CGame.Instance.GUICamera.orthographicSize * 2.0f;
	        tscale.x = tscale.y * ((float)Screen.width / (float)Screen.height);
	        tscale.z = 1;
	
	        blackBG.GetComponent<UIButton>().width = tscale.x + 1;
	        blackBG.GetComponent<UIButton>().height = tscale.y + 1;
	        blackBG.GetComponent<UIButton>().SetUVs(new Rect(0,0,1,1));
        }
	}

    public bool IsTopPopup()
    {
        return transform.localPosition.z == PopupLayer.ACTIVE_Z;
    }


}
