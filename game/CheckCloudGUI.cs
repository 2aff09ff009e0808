/*
 * Asks the player whether to use cloud saves and stores the answer in PlayerPrefs under
 * CloudEnabled, 1 for yes and 0 for no or back. Setup follows the same order as the other popups:
 * pointer delegates and localized texts first, then a coroutine on CGame that plays the open
 * animation after 0.02 seconds and registers the selectable buttons and the back action. Accepting
 * merges cloud data the plugin already holds into the player, or asks the plugin to load it when
 * none is held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckCloudGUI : GUIPopup 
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
		lbl_text.SetText(Localization.Localize("CLOUDCHECK_title").ToUpper());
		lbl_text2.SetText(Localization.Localize("CLOUDCHECK_android_desc"));
		btn_ok.spriteText.SetText(Localization.Localize("BUTTON_yes"));
		btn_cancel.spriteText.SetText(Localization.Localize("BUTTON_no"));
	}

	private void InitOkButtons() {
		btn_ok.OnPressInput = OnOk;
		btn_cancel.OnPressInput = OnCancel;
		List<UIButton> buttons = new List<UIButton>() {
			btn_ok,
			btn_cancel,
		};
		// A negative stored selection falls back to the first button, yes.
		InitOkButtons(buttons, _selectedOkButton >= 0 ? _selectedOkButton : 0);
	}

	private void OnBtn_Ok_Input(ref POINTER_INFO ptr) {
		switch(ptr.evt) {
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			// RELEASE and TAP both accept, gated by the per-object release check in CGame.
			if(!CGame.IsInputReleaseEnabled(ptr.targetObj))	{return;}
			OnOk();
			break;
		}
	}
	
	private void OnOk() {
		SoundManager.Instance.PlayMenuButtonSound();
		// The preference is written before the merge or load, whichever branch runs.
		PlayerPrefs.SetInt("CloudEnabled", 1);
		// A null or empty string counts as no cloud data and takes the load branch instead of
		// merging.
		if(PluginManager.core.GetCloudData()!=null && PluginManager.core.GetCloudData()!=string.Empty) {
			CGame.Instance.player.MergeData(PluginManager.core.GetCloudData());		
		} else {
		PluginManager.core.LoadCloudData();
		
		}
		CGame.popupLayer.CloseCheckCloudGUI();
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
		PlayerPrefs.SetInt("CloudEnabled", 0);
		CGame.popupLayer.CloseCheckCloudGUI();
	}
}
