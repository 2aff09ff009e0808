/*
 * Popup that offers an in-app purchase to upgrade the player's energy. Init sets the labels and
 * pointer delegates, then a coroutine plays the show animation after a short wait and wires the
 * OK-button selection and back button. The price comes from the IAP product, and buying hands off
 * to the purchase plugin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnergieUpgradeGUI : GUIPopup {
	public PackedSprite ps_bgr;
	public UIButton btn_buy;
	public UIButton btn_cancel;
	public SpriteText lbl_text;
	public SpriteText lbl_desc;
	public SpriteText lbl_value;

	public void Init() {
		InitLabels();
		InitButtons();
		BlackGUIBehind();
		
		CGame.Instance.StartCoroutine(PlayShowAnim());
	}
	
	private IEnumerator PlayShowAnim() {
		yield return new WaitForSeconds(0.02f);

		ps_bgr.animation.Play("Remeges");
		SoundManager.Instance.playShowMetalPopupSound();
		
		InitOkButtons();
		InitBackButton(OnClose);
	}
	
	private void InitLabels() {
		btn_cancel.spriteText.SetText(Localization.Localize("BUTTON_later"));
		lbl_text.SetText(Localization.Localize("ENERGIEUPGRADE_title").ToUpper());
		lbl_desc.SetText(Localization.Localize("ENERGIEUPGRADE_desc").ToUpper());

		string l_formattedPrice = null;
		
		// A missing product leaves the price null, which leads to the no-connection text below.
		if (PluginManager.iap.GetIAPProduct(eIAP.energie_upgrade) != null) {
			l_formattedPrice = PluginManager.iap.GetIAPProduct(eIAP.energie_upgrade).formattedPrice;
		}

		// Being offline or having no price both show the no-connection text at size 28. Otherwise
		// the store's formatted price is shown at the label's existing size.
		if (Application.internetReachability == NetworkReachability.NotReachable ||
		    l_formattedPrice == null)
		{
			lbl_value.SetCharacterSize(28);
			lbl_value.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + "No\nCONNECTION");
		}
		else if (l_formattedPrice != null) {
			lbl_value.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + l_formattedPrice);
		}
	}
	
	private void InitButtons() {
		btn_buy.AddInputDelegate(OnBtn_Buy_Input);
		btn_cancel.AddInputDelegate(OnBtn_Close_Input);
	}
	
	private void InitOkButtons() {
		btn_buy.OnPressInput = OnBuy;
		btn_cancel.OnPressInput = OnClose;
		
		// Index 0 is buy and 1 is cancel; a negative stored selection falls back to 0.
		List<UIButton> buttons = new List<UIButton>(){
			btn_buy,
			btn_cancel
		};
		
		InitOkButtons(buttons, _selectedOkButton >= 0 ? _selectedOkButton : 0);
	}

	private void OnBtn_Buy_Input(ref POINTER_INFO ptr) {
		switch(ptr.evt){
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if(!CGame.IsInputReleaseEnabled(ptr.targetObj))
				return;
			OnBuy();
			break;
		}
	}

	private void OnBuy() {
		SoundManager.Instance.PlayMenuButtonSound();
		// The popup closes right after requesting the purchase, without waiting for its outcome.
		PluginManager.iap.PurchaseProduct(eIAP.energie_upgrade);
		CGame.popupLayer.CloseEnergieUpgradeGUI();	
	}
	
	private void OnBtn_Close_Input(ref POINTER_INFO ptr) {
		switch(ptr.evt){
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if(!CGame.IsInputReleaseEnabled(ptr.targetObj))
				return;
			OnClose();
			break;
		}
	}

	private void OnClose() {
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.popupLayer.CloseEnergieUpgradeGUI();
	}
}
