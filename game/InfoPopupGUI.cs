using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Popup with one message (no internet, purchase successful, upgrade notices...). Its OK button
/// and the back button close it through PopupLayer.CloseInfoPopupGUI.
/// </summary>
public class InfoPopupGUI : GUIPopup
{
	public UIButton btn_ok;
	public SpriteText lbl_text;

	public void Init(string text)
	{
		btn_ok.AddInputDelegate(OnBtn_Ok_Input);

		btn_ok.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
		btn_ok.spriteText.SetText(Localization.Localize("BUTTON_ok"));
		lbl_text.SetText(text);

		BlackGUIBehind();

		btn_ok.OnPressInput = OnOk;
		InitOkButtons(new List<UIButton>() { btn_ok }, 0);
		InitBackButton(OnOk);

		SoundManager.Instance.playShowMetalPopupSound();
	}

	void OnBtn_Ok_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			if (CGame.IsInputReleaseEnabled(ptr.targetObj))
				OnOk();
			break;
		}
	}

	void OnOk()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.popupLayer.CloseInfoPopupGUI();
	}
}
