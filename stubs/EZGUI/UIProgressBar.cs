// Stand-in for EZ GUI's UIProgressBar: keeps its fill value, clamped to 0..1 as the toolkit does.
using UnityEngine;

public class UIProgressBar : SpriteRoot
{
	float value;

	public float Value
	{
		get { return value; }
		set { this.value = Mathf.Clamp01(value); }
	}
}
