/*
 * Builds and runs a full-screen popup that offers coin packs, premium and free coins. Init fills
 * the labels, stretches a blurred background over the screen, and creates one row per package,
 * alternating the rows between two scroll lists. It then adds a cash-info widget, positions the
 * elements, registers the buttons that a controller can select, and subscribes to virtual-currency
 * rewards. Order in Init matters: PositionThis moves userCashInfoGUI, so InitUserCashInfoGUI must
 * run first. InitPackages must run before InitOkButtons so that the row buttons are included in
 * the selectable list. The subscription is removed again in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPScreenGUI : GUIPopup {

    public PackedSprite ps_bgr;
    public UIButton btn_back;
    public UIButton btn_restore;
    public UIButton btn_freecash;

    public SpriteText lbl_title;
    public UIScrollList packs_scr_list;
    public UIScrollList packs_scr_list_2;

    public PackedSprite ps_koszPrefab;

    public UserCashInfoGUI userCashInfoGUIPrefab;
    /// <summary>
    /// Stays null until InitUserCashInfoGUI runs, which is why RefreshUserCashInfoGUI checks it
    /// before use.
    /// </summary>
    UserCashInfoGUI userCashInfoGUI;

    public IAPScreenGUIItem p_IAPScreenGUIItem;
    /// <summary>
    /// Holds the rows in the order they were added, so row index n sits in packs_scr_list when n is
    /// even and in packs_scr_list_2 when n is odd.
    /// </summary>
    List<IAPScreenGUIItem> iapScreenGUIItems = new List<IAPScreenGUIItem>();

    /// <summary>
    /// Counts the rows added since the last InitPackages and picks the list for the next one.
    /// </summary>
    int actualPackIndex;
	// Use this for initialization
	public void Init() {

        InitLabels();
        InitButtons();
        InitPackages();
        InitUserCashInfoGUI();

        BlackGUIBehind();
        PositionThis();

        // The fade is started only when no pause popup is open and no game mode is running.
        if (!CGame.popupLayer.HasPausePopup() && Gamelogic.GameMode() == null) {
            CGame.Instance.StartCoroutine(CGame.menuLayer.ShowFadeGUI(true));
        }

        InitOkButtons();
        InitBackButton(OnBack);

        // Removing the handler before adding it keeps a single subscription even if Init runs more
        // than once.
        PluginManager.OnEarnedVirtualCurrency -= OnEarnedVirtualCurrency;
        PluginManager.OnEarnedVirtualCurrency += OnEarnedVirtualCurrency;
	}

    protected override void OnDestroy() {
        base.OnDestroy();
        PluginManager.OnEarnedVirtualCurrency -= OnEarnedVirtualCurrency;
    }
	
    void InitLabels() {

        lbl_title.borderColor = Smile.FONT_BORDER_COLOR;
        btn_back.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        btn_restore.spriteText.borderColor = Smile.FONT_BORDER_COLOR;

        btn_back.spriteText.SetText(Localization.Localize("BUTTON_later"));
        btn_restore.spriteText.SetText(Localization.Localize("BUTTON_restore_purchases"));

        lbl_title.SetText(Smile.FONT_COLOR_MENU_TITLE + Localization.Localize("IAPSCREEN_title").ToUpper());
    }

    void InitButtons() {
        btn_freecash.AddInputDelegate(OnBtn_Freecash_Input);
        btn_back.AddInputDelegate(OnBtn_Back_Input);
        btn_restore.AddInputDelegate(OnBtn_Restore_Input);

        // Free coins are offered through the free_cash row instead of this button.
        btn_freecash.gameObject.SetActive(false);
        ps_bgr.renderer.material.mainTexture = Util.GetBlurredRender(ZBlur.instance.camera);
        ps_bgr.renderer.material.mainTextureScale = new Vector2(1f,1f);
        ps_bgr.renderer.material.mainTextureOffset = new Vector2(0f,0f);
        Vector3 point = new Vector3();
        // Orthographic size is half the view height, so the sprite is 2×size high and aspect-ratio
        // wide, plus one unit each way. With size 384 on a 1024×768 screen, that gives 1025×769.
        point.y = CGame.Instance.GUICamera.orthographicSize * 2;
        point.x = point.y * ((float)Screen.width / (float)Screen.height);
        point.z = 1;
        ps_bgr.SetSize(point.x+1,point.y+1);

        ps_bgr.SetUVs(new Rect(0f,0f,1f,1f));

    }

    void InitOkButtons() {
        btn_back.OnPressInput = OnBack;
        btn_restore.OnPressInput = OnRestore;

        // Order matters: index 0 is back, 1 is restore, then buy and get-more for each item in
        // list order; only the shown ones stay. ReInitByController relies on this.
        List<UIButton> optionButtons = new List<UIButton>() {btn_back, btn_restore};

        foreach (IAPScreenGUIItem item in iapScreenGUIItems) {
            optionButtons.Add(item.btn_buy);
            optionButtons.Add(item.btn_get_more);
        }

        // Keeps the previously selected index when there is one, otherwise selects the first
        // button (back).
        InitOkButtons(optionButtons, _selectedOkButton >= 0 ? _selectedOkButton : 0);
    }

    /// <summary>
    /// Can be called again to rebuild the rows: old rows are destroyed, both lists are cleared, and
    /// the index restarts at 0. free_cash is listed only while a video ad is available, go_premium
    /// only with the energy system, and double cash only if not yet owned.
    /// </summary>
    public void InitPackages() {

        foreach (IAPScreenGUIItem item in iapScreenGUIItems) {
            Destroy(item.gameObject);
        }
        iapScreenGUIItems.Clear();

        packs_scr_list.ClearList(true);
        packs_scr_list_2.ClearList(true);

        actualPackIndex = 0;

        if (PluginManager.ads.IsVideoAdAvailable()) {
            AddPackageToScrollList(IAPPackage.GetIAPPackage(eIAP.free_cash));
        }

        if (CGame.HasEnergySystem) {
            AddPackageToScrollList(IAPPackage.GetIAPPackage(eIAP.go_premium));
        }

        if(!CGame.Instance.player.Has_IAP_DoubleCoins)
            AddPackageToScrollList(IAPPackage.GetIAPPackage(eIAP.pack_double_cash));
        AddPackageToScrollList(IAPPackage.GetIAPPackage(eIAP.pack_4));
        AddPackageToScrollList(IAPPackage.GetIAPPackage(eIAP.pack_3));
        AddPackageToScrollList(IAPPackage.GetIAPPackage(eIAP.pack_2));
        AddPackageToScrollList(IAPPackage.GetIAPPackage(eIAP.pack_1));
        AddPackageToScrollList(IAPPackage.GetIAPPackage(eIAP.pack_0));
    }

    void AddPackageToScrollList(IAPPackage package, bool first = true) {

        IAPScreenGUIItem go = Instantiate(p_IAPScreenGUIItem) as IAPScreenGUIItem;
        go.Init(package);
        // With free_cash and go_premium both present, free_cash goes to the first list, go_premium
        // to the second, and double cash back to the first.
        if (actualPackIndex % 2 == 0) {
            packs_scr_list.AddItem(go.GetComponent<UIListItemContainer>());
        } else {
            packs_scr_list_2.AddItem(go.GetComponent<UIListItemContainer>());
        }
        iapScreenGUIItems.Add(go);
        actualPackIndex++;
    }

    void InitUserCashInfoGUI() {
        userCashInfoGUI = Instantiate(userCashInfoGUIPrefab) as UserCashInfoGUI;
        userCashInfoGUI.transform.parent = transform;
        // This position is overwritten later by PositionThis.
        userCashInfoGUI.transform.localPosition = new Vector3(450, 320, -1);
        userCashInfoGUI.Init();
        userCashInfoGUI.HideIAPButton();
    }

    public void RefreshUserCashInfoGUI() {
        if (userCashInfoGUI != null)
            userCashInfoGUI.Refresh();
    }

    public UserCashInfoGUI GetUserCashInfoGUI() {
        return userCashInfoGUI;
    }

    void InitKosz() {
        PackedSprite kosz = Instantiate(ps_koszPrefab) as PackedSprite;
        kosz.transform.parent = transform;
        kosz.transform.localPosition = new Vector3(0, 0, -2);
        kosz.SetSize(GfxSettings.Instance().GetScreenWidth() + 2, GfxSettings.Instance().GetScreenHeight() + 2);
    }

    protected override void ReInitByController() {
        // Indices below 2 are back and restore, not pack rows. The others are the shown buttons of
        // the rows, whose even rows are in the first list and odd rows in the second.
        if (_selectedOkButton >= 2 && _selectedOkButton < _okButtons.Count) {
            UIButton selected = _okButtons[_selectedOkButton];
            // Example: if the selected button belongs to row 3, it is scrolled to in
            // packs_scr_list_2 at item 3/2 = 1.
            int row = iapScreenGUIItems.FindIndex(item => item.btn_buy == selected || item.btn_get_more == selected);
            (row % 2 == 0 ? packs_scr_list : packs_scr_list_2).ScrollToItem(row / 2, 0);
        }
    }

    void PositionThis() {
        // Positions are offsets from the screen centre. With a width of 1280, halfScreenWidth is
        // 640, so the title sits at x = -590 and back at x = 460.
        float halfScreenWidth = GfxSettings.Instance().GetScreenWidth() * 0.5f;
        float halfScreenHeight = GfxSettings.Instance().GetScreenHeight() * 0.5f;
        lbl_title.transform.localPosition = new Vector3(-halfScreenWidth + 50, halfScreenHeight - 50, -5);
        userCashInfoGUI.transform.localPosition = new Vector3(halfScreenWidth - 180, halfScreenHeight - 50, -5);
        btn_back.transform.localPosition = new Vector3(halfScreenWidth - 180, -halfScreenHeight + 70, -10);
        btn_restore.transform.localPosition = new Vector3(-halfScreenWidth + 180, -halfScreenHeight + 70, -10);
    }

    void OnBtn_Back_Input(ref POINTER_INFO ptr) {
        switch (ptr.evt) {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                // Input is ignored while CGame reports release as disabled for the target.
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                    return;
                OnBack();
                break;
        }
    }

    /// <summary>
    /// The HUD is re-enabled and timeScale restored to 1 only if no pause popup remains. With a
    /// pause popup underneath, the game stays paused.
    /// </summary>
    void OnBack() {
        SoundManager.Instance.PlayMenuButtonSound();
        CGame.popupLayer.CloseIAPScreenGUI();

        if (!CGame.popupLayer.HasPausePopup()) {
            CGame.menuLayer.SetHUDEnabled(true);
            Time.timeScale = 1;
        }
        else {

        }
    }

    void OnBtn_Restore_Input(ref POINTER_INFO ptr) {
        switch (ptr.evt) {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                    return;
                OnRestore();
                break;
        }
    }

    void OnRestore() {
        SoundManager.Instance.PlayMenuButtonSound();
        PluginManager.iap.RestorePurchase();
    }

    void OnBtn_Freecash_Input(ref POINTER_INFO ptr) {
        switch (ptr.evt) {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:

                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                    return;

                SoundManager.Instance.PlayMenuButtonSound();

                 // if not available
                if (!PluginManager.ads.IsVideoAdAvailable()) {
                    CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_no_internet"));
                } else {
                    PluginManager.ads.ShowVideoAd();
                }
                break;
        }
    }

    /// <summary>
    /// This refreshes the cash widget on the menu layer, not this popup's own userCashInfoGUI, and
    /// then shows the reward popup with the earned amount.
    /// </summary>
    void OnEarnedVirtualCurrency(int amount) {

        CGame.menuLayer.RefreshUserCashInfoGUI();
        CGame.popupLayer.ShowCoinRewardGUI(Localization.Localize("BUTTON_claim_reward"), amount);
    }
}
