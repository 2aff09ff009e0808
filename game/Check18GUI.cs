/*
 * Shows a yes/no age-check popup: Init wires pointer delegates, sets localized labels and dims the
 * scene, then a coroutine run on CGame plays the open animation and only afterwards registers the
 * selectable buttons and the back action. Either answer marks the check as done on the player and
 * closes the popup; yes enables blood, while no and back disable it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Check18GUI : GUIPopup 
{
	public PackedSprite ps_bgr;
	
	public UIButton 	btn_ok;
	public UIButton 	btn_cancel;
	
	public SpriteText 	lbl_text;
	public SpriteText 	lbl_text2;
	
	public void Init() {
		InitButtons();
		InitLabels();
		BlackGUIBehind();
		
		CGame.Instance.StartCoroutine(PlayShowAnim());
		
		SoundManager.Instance.playShowMetalPopupSound();
	}

	private IEnumerator PlayShowAnim() {
		yield return new WaitForSeconds(0.02f);
		ps_bgr.animation.Play("Remeges");

		InitOkButtons();
		InitBackButton(OnCancel);
		
		yield return 0;
	}
	
	private void InitButtons() {
		btn_ok.AddInputDelegate(OnBtn_Ok_Input);
		btn_cancel.AddInputDelegate(OnBtn_Cancel_Input);
	}
		
	private void InitLabels() {
		lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_text2.borderColor = Smile.FONT_BORDER_COLOR;
		btn_ok.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		btn_cancel.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_text.SetText(Localization.Localize("CHECK18_title").ToUpper());
		lbl_text2.SetText(Localization.Localize("CHECK18_desc"));
		btn_ok.spriteText.SetText(Localization.Localize("BUTTON_yes"));
		btn_cancel.spriteText.SetText(Localization.Localize("BUTTON_no"));
	}

	private void InitOkButtons() {
		// OnPressInput is set separately from the pointer delegates added in InitButtons; both
		// paths end in OnOk or OnCancel.
		btn_ok.OnPressInput = OnOk;
		btn_cancel.OnPressInput = OnCancel;
		List<UIButton> buttons = new List<UIButton>() {
			btn_ok,
			btn_cancel,
		};
		// A negative stored selection falls back to index 0, the yes button.
		InitOkButtons(buttons, _selectedOkButton >= 0 ? _selectedOkButton : 0);
	}

	private void OnBtn_Ok_Input(ref POINTER_INFO ptr) {
		switch(ptr.evt) {
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			// Both RELEASE and TAP trigger the answer, but only when CGame allows a release on the
			// touched object.
			if(!CGame.IsInputReleaseEnabled(ptr.targetObj))	{return;}
			OnOk();
			break;
		}
	}
	
	private void OnOk() {
		CGame.Instance.player.IsBloodEnabled = true;
		CGame.Instance.player.Is18Checked = true;
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.popupLayer.CloseCheck18GUI();
	}
	
	private void OnBtn_Cancel_Input(ref POINTER_INFO ptr) {
		switch(ptr.evt) {
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.TAP:
				if(!CGame.IsInputReleaseEnabled(ptr.targetObj))
					return;
			OnCancel();
			break;
		}
	}
	
	private void OnCancel() {
		SoundManager.Instance.PlayMenuButtonSound();
		// Declining turns blood off but still records the check as answered, as OnOk does.
		CGame.Instance.player.IsBloodEnabled = false;
		CGame.Instance.player.Is18Checked = true;
		CGame.popupLayer.CloseCheck18GUI();
	}
}
