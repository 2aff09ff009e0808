/*
 * Popup telling the player they lack money, offering an OK button and a button leading to the
 * in-app purchase screen. Init wires tap handlers, sets localized texts and darkens the screen
 * behind, then starts a coroutine that plays the show effects and registers button navigation and
 * the back action. Both exits close the popup through CGame.popupLayer: OK restores normal time
 * speed and the HUD, while the purchase path opens the purchase screen with the HUD off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NotEnoughMoneyGUI : GUIPopup
{
	public PackedSprite ps_bgr = null;
	public UIButton btn_ok = null;
	public UIButton btn_iap = null;
	
	public SpriteText lbl_text = null;
	
	public void Init() {
	
		InitButtons();
		InitLabels();
		BlackGUIBehind();
		
		// The coroutine runs on CGame.Instance, so it is tied to that object's lifetime rather
		// than this popup's.
		CGame.Instance.StartCoroutine(PlayShowAnim());
	}
	
	IEnumerator PlayShowAnim() {
	    
	    // Sound, animation and button setup happen one frame after Init.
	    yield return new WaitForEndOfFrame();
		SoundManager.Instance.playShowMetalPopupSound();
		
		if (ps_bgr != null && ps_bgr.animation != null)
		{
			ps_bgr.animation.Play("Remeges");
		
		}
		
		InitOkButtons();
		
		InitBackButton(OnBack);
		
		yield return 0;		
    }
	
	void InitButtons() {
				btn_ok.AddInputDelegate(OnBtn_Ok_Input);
				btn_iap.AddInputDelegate(OnBtn_IAP_Input);
			
	}
	
	void InitLabels() {

		btn_iap.spriteText.maxHeight = 80;
		
		lbl_text.borderColor           = Smile.FONT_BORDER_COLOR;
		btn_ok.spriteText.borderColor        = Smile.FONT_BORDER_COLOR;
		btn_iap.spriteText.borderColor        = Smile.FONT_BORDER_COLOR;
		
		btn_iap.spriteText.SetText(Localization.Localize("BUTTON_get_more"));
		btn_ok.spriteText.SetText(Localization.Localize("BUTTON_ok"));
		
		lbl_text.SetText(Localization.Localize("NOTENOUGHMONEY_title").ToUpper());
		
	}
	
	private void InitOkButtons()
	{
		//Set input delegates
		btn_ok.OnPressInput				= OnBack;
		btn_iap.OnPressInput			= OnIAP;
		
		// A negative _selectedOkButton preselects index 1, which is btn_iap in this list.
		InitOkButtons(new List<UIButton>() {btn_ok, btn_iap}, 
				      _selectedOkButton >= 0 ? _selectedOkButton : 1);
	}
	
	void OnBtn_Ok_Input(ref POINTER_INFO ptr) {

		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:	          			// The finger was lifted
        case POINTER_INFO.INPUT_EVENT.TAP:
			
			// Returns before playing any sound or closing anything.
			if (CGame.IsInputReleaseEnabled(ptr.targetObj) == false)
                    return;
			
			SoundManager.Instance.PlayMenuButtonSound();
            OnBack();
		
			break;
		}	
	}
	
	/// <summary>
	/// Shared by the OK tap handler, the OK press input and the back action.
	/// </summary>
	void OnBack()
	{
		CGame.popupLayer.CloseNotEnoughMoneyGUI();
		Time.timeScale = 1f;
		CGame.menuLayer.SetHUDEnabled(true);
	}
	
	void OnBtn_IAP_Input(ref POINTER_INFO ptr) {
		
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:	          			// The finger was lifted
        case POINTER_INFO.INPUT_EVENT.TAP:
			
			if (CGame.IsInputReleaseEnabled(ptr.targetObj) == false)
                    return;
			
            OnIAP();
		
			break;
		}	
	}
	
	void OnIAP() {
            
            SoundManager.Instance.PlayMenuButtonSound();
           	// The HUD stays off here, unlike OnBack, because the purchase screen replaces this
           	// popup.
           	CGame.menuLayer.SetHUDEnabled(false);
            CGame.popupLayer.CloseNotEnoughMoneyGUI();
            CGame.popupLayer.ShowIAPScreenGUI();
	}
}
