/*
 * Popup asking the player to like a Facebook page for a coin reward. Init follows the same order
 * as the other offer popups: input delegates and labels first, then a delayed coroutine that
 * animates the background and binds the press handlers and back action. Both reward labels show
 * ServerData.Reward_FacebookLike formatted by Util.FormatCash. Choosing to like checks
 * reachability, records the like once in PlayerPrefs and on the player, calls
 * PluginHelper.FacebookLike and closes; the later button and back action just close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OfferFacebookLikeGUI: GUIPopup
{
    public PackedSprite ps_bgr;
    
    public UIButton btn_ok;
    public UIButton btn_like_it;
    
    public SpriteText lbl_title;
    public SpriteText lbl_text;
    public SpriteText lbl_coinsreward;
    public SpriteText lbl_like_coin;
    
    
    public void Init()
    {
        InitButtons();
        InitLabels();
        
        BlackGUIBehind();
        
        CGame.Instance.StartCoroutine(PlayShowAnim());
        SoundManager.Instance.playShowMetalPopupSound();
    }
    
    IEnumerator PlayShowAnim()
    {
        yield return new WaitForSeconds(0.02f);
        
        ps_bgr.animation.Play("Remeges");
        
        InitOkButtons();
        // Back maps to OnOk, which closes without playing a sound; only the delegate path in
        // OnBtn_Ok_Input plays one first.
        InitBackButton(OnOk);
        
        yield return 0;
    }
    
    void InitButtons()
    {
        btn_ok.AddInputDelegate(OnBtn_Ok_Input);
        btn_like_it.AddInputDelegate(OnBtn_LikeIt_Input);
    }
    
    void InitLabels()
    {
        btn_ok.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        btn_like_it.spriteText.borderColor = Smile.FONT_BORDER_COLOR_FACEBOOK;
        lbl_title.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_coinsreward.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_like_coin.borderColor = Smile.FONT_BORDER_COLOR;

        // fix russian localization
        if(Localization.Instance.CurrentLanguageId == Language.eLanguage.Russian)
        {
            // Size 33 with multiline text and an 80 height limit lets the longer Russian label
            // wrap inside the button.
            btn_like_it.spriteText.SetCharacterSize(33f);
            btn_like_it.spriteText.multiline = true;
            btn_like_it.spriteText.maxHeight = 80f;
        }
        
        btn_ok.spriteText.SetText(Localization.Localize("BUTTON_later"));
        btn_like_it.spriteText.SetText(Localization.Localize("BUTTON_fb_like"));
        
        lbl_title.SetText(Localization.Localize("OFFERFACEBOOK_title").ToUpper());
        lbl_text.SetText(Localization.Localize("OFFERFACEBOOK_text").ToUpper());
        
        // Both labels show the same reward value from ServerData.
        lbl_coinsreward.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + "" + Util.FormatCash(ServerData.Reward_FacebookLike));
        lbl_like_coin.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + "" + Util.FormatCash(ServerData.Reward_FacebookLike));
    }
    
    void InitOkButtons()
    {
        btn_ok.OnPressInput = OnOk;
        btn_like_it.OnPressInput = OnLikeIt;
        
        var buttons = new List<UIButton> { btn_ok, btn_like_it };

        // With no stored choice the default index is 1, so btn_like_it starts selected rather than
        // the later button.
        InitOkButtons(buttons, _selectedOkButton >= 0 ? _selectedOkButton : 1);
    }
    
    void OnBtn_Ok_Input(ref POINTER_INFO ptr)
    {
        switch(ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            {
                if(!CGame.IsInputReleaseEnabled(ptr.targetObj)) break;
                
                // The sound is played here and not in OnOk, so the press path and the back action
                // close silently.
                SoundManager.Instance.PlayMenuButtonSound();
                OnOk();
                break;
            }
        }
    }
    
    void OnOk()
    {
        CGame.popupLayer.CloseOfferFacebookLikeGUI();
    }
    
    void OnBtn_LikeIt_Input(ref POINTER_INFO ptr)
    {
        switch(ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            {
                if(!CGame.IsInputReleaseEnabled(ptr.targetObj)) break;
                
                OnLikeIt();
                break;
            }
        }
    }
    
    void OnLikeIt()
    {
        SoundManager.Instance.PlayMenuButtonSound();
        
        if(Application.internetReachability == NetworkReachability.NotReachable)
            CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_no_internet"));
        else
        {
            // The PlayerPrefs key and the player flag are written only the first time;
            // PluginHelper.FacebookLike and the close happen on every press while online.
            if(!CGame.Instance.player.IsFacebookLiked)
            {
                PlayerPrefs.SetInt("FB_LIKED", 2);
                CGame.Instance.player.IsFacebookLiked = true;
            }
            
            PluginHelper.FacebookLike();
            CGame.popupLayer.CloseOfferFacebookLikeGUI();
        }
    }
}
