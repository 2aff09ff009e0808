/*
 * Shows one credits line. Init stores the text and sets the label's border and its vertical
 * clipping at ±320, then RefreshLocalization applies the text again and sizes the attached sprite
 * to fit it.
 */
using UnityEngine;

public class GameCreditsTitle : MonoBehaviour
{
	public SpriteText lbl_text;
	
	private string _text;
	
	public void Init(string text)
	{       
		_text = text;
		
		InitLabels();
	}
	
	private void InitLabels()
	{
		lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_text.topClipPosition = new Vector3(0, 320, 0);
		lbl_text.bottomClipPosition = new Vector3(0, -320, 0);
		
		lbl_text.SetText(_text);
		
		RefreshLocalization();
	}
	
	public void RefreshLocalization()
	{
		lbl_text.SetText(_text);
		// The height is 35 per rendered line, so 3 lines give 105. A label with no lines still
		// gets a height of 30.
		if(lbl_text.GetNumberOfLines() > 0)
			GetComponent<PackedSprite>().SetSize(0, lbl_text.GetNumberOfLines() * 35);
		else
			GetComponent<PackedSprite>().SetSize(0, 30);
	}
}
