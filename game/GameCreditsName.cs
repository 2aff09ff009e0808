/*
 * List row that shows one credits name and sizes its PackedSprite to the text, 30 units per line,
 * so wrapped names take more room in the scroll list.
 */
using UnityEngine;

public class GameCreditsName : MonoBehaviour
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
		lbl_text.topClipPosition = new Vector3(0f, 320f, 0f);
		lbl_text.bottomClipPosition = new Vector3(0f, -320f, 0f);
		lbl_text.SetText(_text);
		RefreshLocalization();
	}

	public void RefreshLocalization()
	{
		lbl_text.SetText(_text);
		// Text that reports 0 lines still gets one 30-unit row; 3 lines give 90.
		if (lbl_text.GetNumberOfLines() > 0)
		{
			GetComponent<PackedSprite>().SetSize(0f, lbl_text.GetNumberOfLines() * 30);
		}
		else
		{
			GetComponent<PackedSprite>().SetSize(0f, 30f);
		}
	}
}
