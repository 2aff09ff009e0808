using UnityEngine;

/// <summary>
/// Formats one "what's new" entry, adding a numbered prefix when the index is positive, and sizes
/// its background sprite to the label's line count.
/// </summary>
public class WhatsNewItemGUI : MonoBehaviour
{
	public SpriteText lbl_text;
	
	public void Init(int index,string text)
	{
		lbl_text.topClipPosition = new Vector3(0, 188, 0);
		lbl_text.bottomClipPosition = new Vector3(0, -188, 0);
		
		if (index > 0)
		{
			lbl_text.SetText("[#800000]" + index + ")   " + Smile.FONT_COLOR_BLACK + text);
		}
		else
		{
			lbl_text.SetText("     " + Smile.FONT_COLOR_BLACK + text);
		}
		
		RefreshLocalization();
	}
	
	public void RefreshLocalization()
	{
		if (lbl_text.GetNumberOfLines() > 0) {
			// The height is 30 per line, so 3 lines give 90. With no lines it falls back to one
			// line's height of 30.
			GetComponent<PackedSprite>().SetSize(0, 30 * lbl_text.GetNumberOfLines());			
		}
		
		else {			
			GetComponent<PackedSprite>().SetSize(0, 30);
		}		
	}
}
