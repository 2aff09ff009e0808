/*
 * Fills one statistics row: bordered title and value labels, with the value tinted results yellow.
 */
using UnityEngine;

public class UserStatisticItemGUI : MonoBehaviour
{
	public SpriteText lbl_title;
	public SpriteText lbl_text;
	
	public void Init(string title, string text)
	{
		lbl_title.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
		
		lbl_title.SetText(title);
		lbl_text.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + text);
	}

}
