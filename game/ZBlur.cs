using UnityEngine;

/// <summary>
/// Marks the 3D camera whose blurred view popups and the loading screen put behind themselves
/// (Util.GetBlurredRender(ZBlur.instance.camera)).
/// </summary>
[RequireComponent(typeof(Camera))]
public class ZBlur : MonoBehaviour
{
	public static ZBlur instance;

	void Awake()
	{
		instance = this;
	}
}
