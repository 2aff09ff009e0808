/*
 * Popup offering the double-cash purchase. Init wires the input delegates and localized labels,
 * dims what is behind, then starts a short coroutine that plays the background animation and only
 * afterwards binds the press handlers and the back action. The price label reads the IAP product's
 * formatted price. Tap or release input and press input both end in OnBuyNow or OnCancel, and both
 * close the popup through CGame.popupLayer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OfferDoubleCashGUI: GUIPopup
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
        
        // The coroutine is started on CGame.Instance, so its lifetime follows that object rather
        // than this popup.
        CGame.Instance.StartCoroutine(PlayShowAnim());
        SoundManager.Instance.playShowMetalPopupSound();
    }
    
    IEnumerator PlayShowAnim()
    {
        yield return new WaitForSeconds(0.02f);
        
        ps_bgr.animation.Play("Remeges");
        
        // Because this runs after the 0.02 s wait, the press handlers and the back action only
        // exist once the show animation has begun.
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
        lbl_buy_now_title.maxHeight = 90f;
        
        lbl_buy_now_title.borderColor = Smile.FONT_BORDER_COLOR;
        btn_cancel.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_title.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_value.borderColor = Smile.FONT_BORDER_COLOR;
        
        lbl_buy_now_title.SetText(Localization.Localize("BUTTON_buy_now"));
        btn_cancel.spriteText.SetText(Localization.Localize("BUTTON_later"));
        
        lbl_title.SetText(Localization.Localize("OFFERDOUBLECASH_title").ToUpper());
        lbl_text.SetText(Localization.Localize("OFFERDOUBLECASH_desc").ToUpper());
        
        // price stays null when the product is missing or has no formatted price; for example, a
        // null product gives size 28 and the two-line "NO" / "CONNECTION" text after the yellow
        // colour prefix.
        string price = null;
        if(PluginManager.iap.GetIAPProduct(eIAP.pack_double_cash) != null)
        	price = PluginManager.iap.GetIAPProduct(eIAP.pack_double_cash).formattedPrice;
        
        if(price == null)
            lbl_value.SetCharacterSize(28f);
        
        lbl_value.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + (price == null ? "NO\nCONNECTION" : price));
    }
    
    void InitOkButtons()
    {
        btn_buynow.OnPressInput = OnBuyNow;
        btn_cancel.OnPressInput = OnCancel;
        
        	var buttons = new List<UIButton> { btn_buynow, btn_cancel };
        	
        	// A negative _selectedOkButton means no stored choice, so index 0 is used, which is
        	// btn_buynow in this list order.
        	InitOkButtons(buttons, _selectedOkButton >= 0 ? _selectedOkButton : 0);
    }
    
    void OnBtn_BuyNow_Input(ref POINTER_INFO ptr)
    {
        switch(ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE: 
            {
                // Tap and release share this case; when CGame.IsInputReleaseEnabled rejects the
                // target, nothing happens.
                if(!CGame.IsInputReleaseEnabled(ptr.targetObj)) break;
                
                OnBuyNow();
                break;
            }
        }
    }
    
    void OnBuyNow()
    {
        SoundManager.Instance.PlayMenuButtonSound();
        
        // The product is looked up again at press time instead of reusing the price read in
        // InitLabels.
        if(PluginManager.iap.GetIAPProduct(eIAP.pack_double_cash)!=null)
        {
            PluginManager.iap.PurchaseProduct(eIAP.pack_double_cash);
            
            // The popup is closed straight after PurchaseProduct is called.
            CGame.popupLayer.CloseOfferDoubleCashGUI();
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
        // Both OnCancel and OnBuyNow play the button sound themselves, so the delegate path and
        // the press path each play it once.
        SoundManager.Instance.PlayMenuButtonSound();
        
        CGame.popupLayer.CloseOfferDoubleCashGUI();
    }
}
