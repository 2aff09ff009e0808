/*
 * Popup offering the premium purchase, with the same flow as the double-cash offer but for the
 * go_premium product. Init wires input delegates and localized labels, dims the background, then
 * after a 0.02 s coroutine delay plays the background animation and binds the press handlers and
 * the back action. The value label shows the product's formatted price or a smaller "no
 * connection" text. Buy starts the purchase and closes only when the product exists; cancel, later
 * and back all close through CGame.popupLayer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OfferGoPremiumGUI: GUIPopup
{
    public PackedSprite ps_bgr;
    
    public UIButton btn_buynow;
    public UIButton btn_cancel;
    
    public SpriteText lbl_title;
    public SpriteText lbl_text;
    public SpriteText lbl_buy_now_title;
    public SpriteText lbl_value;
    
    
    public void Init()
    {
        InitButtons();
        InitLabels();
        
        BlackGUIBehind();
        
        // The coroutine runs on CGame.Instance, so its lifetime follows that object rather than
        // this popup.
        CGame.Instance.StartCoroutine(PlayShowAnim());
        SoundManager.Instance.playShowMetalPopupSound();
    }
    
    IEnumerator PlayShowAnim()
    {
        yield return new WaitForSeconds(0.02f);
        
        ps_bgr.animation.Play("Remeges");
        
        InitOkButtons();
        InitBackButton(OnCancel);
        
        yield return 0;
    }
    
    void InitButtons()
    {
        btn_buynow.AddInputDelegate(OnBtn_BuyNow_Input);
        btn_cancel.AddInputDelegate(OnBtn_Cancel_Input);
    }
    
    void InitLabels()
    {
        lbl_title.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_buy_now_title.borderColor = Smile.FONT_BORDER_COLOR;
        btn_cancel.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
        
        // The buy label is limited to 180 by 85 so that longer localized text fits on the button.
        lbl_buy_now_title.maxWidth = 180f;
        lbl_buy_now_title.maxHeight = 85f;
        
        lbl_buy_now_title.SetText(Localization.Localize("BUTTON_buy_now"));
        btn_cancel.spriteText.SetText(Localization.Localize("BUTTON_later"));
        
        lbl_title.SetText(Localization.Localize("OFFERGOPREMIUM_title").ToUpper());
        lbl_text.SetText(Localization.Localize("OFFERGOPREMIUM_desc").ToUpper());
        
        // A missing product or a null formatted price both leave price null, which selects size 28
        // and the two-line fallback text below.
        string price = null;
        if(PluginManager.iap.GetIAPProduct(eIAP.go_premium) != null)
        	price = PluginManager.iap.GetIAPProduct(eIAP.go_premium).formattedPrice;
        
        if(price == null)
            lbl_value.SetCharacterSize(28f);
        
        lbl_value.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + (price == null ? "NO\nCONNECTION" : price));
    }
    
    void InitOkButtons()
    {
        btn_buynow.OnPressInput = OnBuyNow;
        btn_cancel.OnPressInput = OnCancel;
        
        	var buttons = new List<UIButton> { btn_buynow, btn_cancel };
        
        	// A negative _selectedOkButton means no stored choice, so index 0, the buy button, is
        	// selected.
        	InitOkButtons(buttons, _selectedOkButton >= 0 ? _selectedOkButton : 0);
    }
    
    void OnBtn_BuyNow_Input(ref POINTER_INFO ptr)
    {
        switch(ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE: 
            {
                // Tap and release are handled alike; input rejected by CGame.IsInputReleaseEnabled
                // is ignored.
                if(!CGame.IsInputReleaseEnabled(ptr.targetObj)) break;
                
                OnBuyNow();
                break;
            }
        }
    }
    
    void OnBuyNow()
    {
        SoundManager.Instance.PlayMenuButtonSound();
        
        // The product is checked again at press time; if it is missing, an info popup is shown and
        // this popup stays open.
        if(PluginManager.iap.GetIAPProduct(eIAP.go_premium)!=null)
        {
            PluginManager.iap.PurchaseProduct(eIAP.go_premium);
            
            // Closing happens right after PurchaseProduct is called.
            CGame.popupLayer.CloseOfferGoPremiumGUI();
        }
        else
            CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_no_internet"));
    }
    
    void OnBtn_Cancel_Input(ref POINTER_INFO ptr)
    {
        switch(ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE: 
            {
                if(!CGame.IsInputReleaseEnabled(ptr.targetObj)) break;
                
                OnCancel();
                break;
            }
        }
    }
    
    void OnCancel()
    {
        // The sound is played inside OnCancel, so the delegate path, the press path and the back
        // action each play it once.
        SoundManager.Instance.PlayMenuButtonSound();
        
        CGame.popupLayer.CloseOfferGoPremiumGUI();
    }
}
