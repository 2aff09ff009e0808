/*
 * Fills one row of the purchase screen for a single IAPPackage. Init must be called first, because
 * every other method reads _package. Labels show the coin amount or title, the store price and
 * availability. Icons mark which pack the row is. Both row buttons lead to OnBuyPack, which plays
 * a video ad for free coins, blocks one-time products the player already owns, and buys other
 * packs directly.
 */
using UnityEngine;


public class IAPScreenGUIItem : MonoBehaviour {

    public UIButton btn_buy;
    public UIButton btn_get_more;
    public SpriteText lbl_desc;
    public SpriteText lbl_cash;
    public SpriteText lbl_realvalue;
    public SpriteText lbl_realvalue_onbtn;
    public SpriteText lbl_buy_title;

    public GameObject go_icon_free_cash;
    public GameObject go_icon_pack_1;
    public GameObject go_icon_pack_2;
    public GameObject go_icon_pack_3;
    public GameObject go_icon_pack_4;
    public GameObject go_icon_pack_0;
    public GameObject go_icon_double;
    public GameObject go_icon_premium;

    public GameObject go_free;
    public SpriteText lbl_free_text;

    public GameObject go_bestdeal;

    public GameObject go_coinicon;
    IAPPackage _package;

    public void Init(IAPPackage package) {
        this._package = package;
        InitLabels();
        InitButtons();
        InitIcons();
    }


    void InitLabels() {
        lbl_buy_title.maxHeight = 70f;
        btn_get_more.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_buy_title.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_cash.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_desc.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_free_text.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_realvalue.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_realvalue_onbtn.borderColor = Smile.FONT_BORDER_COLOR;

        btn_get_more.spriteText.SetText(Localization.Localize("BUTTON_free"));
        lbl_buy_title.SetText(Localization.Localize("BUTTON_buy_now"));

        // Only go_premium in Russian gets a smaller font and a width cap for its description.
        if (_package.ID == eIAP.go_premium && Localization.Instance.CurrentLanguageId == Language.eLanguage.Russian) {
            lbl_desc.SetCharacterSize(30f);
            lbl_desc.maxWidth = 180f;
        }


        string text = string.Empty;
        // Named products get a fixed title and colour. Every other ID shows its CashReward
        // formatted as cash.
        switch (_package.ID) {
            case eIAP.pack_double_cash: text = "[#FFFFFF]" + Localization.Localize("IAPSCREEN_double_coins"); break;
            case eIAP.free_cash: text = "[#FFFFFF]" + Localization.Localize("IAPSCREEN_free_coins"); break;
            case eIAP.go_premium: text = "[#FF66FF]" + Localization.Localize("IAPSCREEN_go_premium_title"); break;
            case eIAP.unlock_all: text = "[#00FF00]" + Localization.Localize("IAPSCREEN_unlock_all_title"); break;
            default: text = "[#00FF00]" + Util.FormatCash(_package.CashReward); break;
        }
        lbl_cash.SetText(text);

        string realValue = null;
        // Left null when the store returns no product for this ID.
        if (PluginManager.iap.GetIAPProduct(_package.ID) != null) {
            realValue = PluginManager.iap.GetIAPProduct(_package.ID).formattedPrice;
        }

        // This uses only device reachability; an actual round trip to the store is not tested.
        bool connection = Application.internetReachability != NetworkReachability.NotReachable;
        // The free_cash row never shows the buy button. It shows get-more when online, or the
        // no-connection label when offline.
        if (_package.ID == eIAP.free_cash) {
            btn_buy.gameObject.SetActive(false);
            btn_get_more.gameObject.SetActive(connection);
            lbl_realvalue.gameObject.SetActive(!connection);
            lbl_realvalue.SetText(Localization.Localize("GENERAL_no_connection"));
        } else {
            // The buy button, with the price on it, appears only when the device is online and a
            // price exists. Being online without a store product still shows the no-connection
            // label.
            btn_buy.gameObject.SetActive(connection && realValue != null);
            btn_get_more.gameObject.SetActive(false);
            lbl_realvalue.gameObject.SetActive(!connection || realValue == null);
            if (realValue != null && connection) {
                lbl_realvalue_onbtn.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + realValue);
               
            } else {
                lbl_realvalue.SetText(Localization.Localize("GENERAL_no_connection"));
            }
        }

        lbl_desc.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + _package.Description);
    }

    void InitButtons() {
        btn_buy.AddInputDelegate(OnBtn_BuyPack_Input);
        // Both buttons share one handler, and each row shows at most one of them.
        btn_get_more.AddInputDelegate(OnBtn_BuyPack_Input);

        // Assigning OnPressInput as well means a press through either input path ends in
        // OnBuyPack.
        btn_buy.OnPressInput = OnBuyPack;
        btn_get_more.OnPressInput = OnBuyPack;
    }

    void InitIcons() {
        // Every icon is hidden first, so only the one enabled below is visible. Double cash,
        // premium and unlock_all get no icon here.
        go_bestdeal.SetActive(false);
        go_icon_double.SetActive(false);
        go_icon_free_cash.SetActive(false);
        go_icon_pack_0.SetActive(false);
        go_icon_pack_1.SetActive(false);
        go_icon_pack_2.SetActive(false);
        go_icon_pack_3.SetActive(false);
        go_icon_pack_4.SetActive(false);
        go_icon_premium.SetActive(false);
        go_free.SetActive(false);

        switch (_package.ID) {
            case eIAP.pack_double_cash: break;
            case eIAP.pack_0: go_icon_pack_0.SetActive(true); break;
            // pack_1 to pack_4 also show the go_free badge with a fixed percentage text.
            case eIAP.pack_1: go_icon_pack_1.SetActive(true); 
                go_free.SetActive(true);
                lbl_free_text.SetText("+15%");

                break;
            case eIAP.pack_2: go_icon_pack_2.SetActive(true);
                go_free.SetActive(true);
                lbl_free_text.SetText("+40%");
                break;
            case eIAP.pack_3: go_icon_pack_3.SetActive(true);
                go_free.SetActive(true);
                lbl_free_text.SetText("+75%");
                break;
            case eIAP.pack_4: go_icon_pack_4.SetActive(true);
                go_free.SetActive(true);
                lbl_free_text.SetText("+100%");
                break;
            case eIAP.go_premium: break;
            case eIAP.free_cash: go_icon_free_cash.SetActive(true); break;
        }

        // The coin icon is hidden for every package.
        go_coinicon.SetActive(false);
    }

    /// <summary>
    /// Only TAP buys here, with no IsInputReleaseEnabled check, unlike the screen's back and
    /// restore buttons.
    /// </summary>
    void OnBtn_BuyPack_Input(ref POINTER_INFO ptr) {
        switch (ptr.evt) {
            case POINTER_INFO.INPUT_EVENT.TAP:
                OnBuyPack();
                break;
        }
    }

    void OnBuyPack() {
        SoundManager.Instance.PlayMenuButtonSound();

        if (_package.ID == eIAP.free_cash) {
            if (!PluginManager.ads.IsVideoAdAvailable())
            {
                CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_no_videoads"));
            }
            else
            {
                PluginManager.ads.ShowVideoAd();
            }
        } else if (_package.ID == eIAP.pack_double_cash) {
            // One-time products are checked against the player's flags and show an
            // already-purchased popup instead of buying again.
            if (!CGame.Instance.player.Has_IAP_DoubleCoins)
            {
                PluginManager.iap.PurchaseProduct(eIAP.pack_double_cash);
            }
            else
            {
                CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_already_purchased"));
            }
        } else if (_package.ID == eIAP.go_premium)
        {
            if (!CGame.Instance.player.Has_IAP_GoPremium)
            {
                PluginManager.iap.PurchaseProduct(eIAP.go_premium);
            }
            else
            {
                CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_already_purchased"));
            }
        } else if (_package.ID == eIAP.unlock_all)
        {
            if (!CGame.Instance.player.Has_IAP_UnlockedAllItem)
            {
                PluginManager.iap.PurchaseProduct(eIAP.unlock_all);
            }
            else
            {
                CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_already_purchased"));
            }
        } else
        {
            // Coin packs can be bought repeatedly, with no ownership check.
            PluginManager.iap.PurchaseProduct(_package.ID);
        }
    }
}
