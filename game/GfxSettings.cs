using UnityEngine;

/// <summary>
/// Screen size for the GUI and the graphics options. The GUI is pixel perfect: CGame sets the GUI
/// camera's orthographic size to half the screen height, so one GUI unit is one pixel.
/// </summary>
public class GfxSettings
{
	public enum eQualityDetail
	{
		low,
		medium,
		high,
		ultra,
	}

	public enum eControl
	{
		push,
		tilt,
	}

	static GfxSettings instance;

	public static GfxSettings Instance()
	{
		if (instance == null)
			instance = new GfxSettings();
		return instance;
	}

	public int GetScreenWidth()
	{
		return Screen.width;
	}

	public int GetScreenHeight()
	{
		return Screen.height;
	}
}
