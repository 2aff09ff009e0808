/*
 * Runs the garage screen where the player picks, buys, early-unlocks and upgrades vehicles before
 * driving. Init must be called once: it styles the labels, binds input, fills the screen from the
 * selected vehicle, spawns the cash and energy panels, lays everything out from the screen size,
 * and starts the slide-in animation. Every selection change, purchase or upgrade goes back through
 * InitVehicleInfos, usually via Refresh. That method re-reads player.SelectedVehicleID, recomputes
 * which controls are visible and enabled, and rebuilds the list of buttons that take OK-style
 * focus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GarageGUI : GUIMenu
{
    /// <summary>
    /// These four groups slide in together in PlayShowAnim and slide out together in OnClose, so
    /// each needs the matching Show/Hide animation clips.
    /// </summary>
    public GameObject go_top_comps;
    public GameObject go_bottom_comps;
    public GameObject go_left_comps;
    public GameObject go_right_comps;

    public UIButton btn_play;
    public UIButton btn_buy_vehicle;
    public SpriteText lbl_buy_vehicle_price;

    public UIButton btn_early_unlock_vehicle;
    public SpriteText lbl_early_unlock_vehicle_price;
    public SpriteText lbl_early_unlock_vehicle_title;

    public UIButton btn_back;

    public UIButton btn_armor;
    public UIButton btn_fuel;
    public PackedSprite ps_upgrade_armor_price;
    public PackedSprite ps_upgrade_fuel_price;
    public SpriteText lbl_upgrade_armor_price;
    public SpriteText lbl_upgrade_fuel_price;
    public UIProgressBar pb_upgrade_armor_lvl;
    public UIProgressBar pb_upgrade_fuel_lvl;

    public GameObject go_user_stats;
    public GameObject go_car_info_comps;
    public GameObject go_car_stats;

    public UIButton btn_left;
    public UIButton btn_right;

    public UIButton btn_weapon_select;

    public SpriteText lbl_user_level;
    public SpriteText lbl_carname;
    public SpriteText lbl_cardescription;
    public SpriteText lbl_carstat_speed;
    public SpriteText lbl_carstat_speed_value;
    public SpriteText lbl_carstat_armor;
    public SpriteText lbl_carstat_armor_value;
    public SpriteText lbl_carstat_fuel;
    public SpriteText lbl_carstat_fuel_value;

    public SpriteText lbl_stat_highscore;
    public SpriteText lbl_stat_highscore_value;
    public SpriteText lbl_stat_total_distance;
    public SpriteText lbl_stat_total_distance_value;
    public SpriteText lbl_stat_zombies_killed;
    public SpriteText lbl_stat_zombies_killed_value;
    public SpriteText lbl_stat_vehicles_owned;
    public SpriteText lbl_stat_vehicles_owned_value;

    public UIButton btn_lock;
    public SpriteText lbl_lock_level;
    public SpriteText lbl_lock_level_shadow;

    /// <summary>
    /// The prefabs are cloned in Init. The private instances stay null until then, which is why the
    /// Refresh helpers and InitOkButtons check them before use.
    /// </summary>
    public UserCashInfoGUI userCashInfoGUIPrefab;
    private UserCashInfoGUI userCashInfoGUI;
    public EnergiePanelGUI p_EnergiePanelGUI;
    private EnergiePanelGUI energiePanelGUI;

    public PackedSprite ps_koszPrefab;
    /// <summary>
    /// Cached by InitVehicleInfos from player.SelectedVehicleID. Every buy and upgrade handler acts
    /// on this ID, so it must be filled before any button can fire.
    /// </summary>
    private Vehicle.VehicleParams _selectedVehicleParams;

    /// <summary>
    /// Looked up by the object name "3DScene" in Awake. If no such object exists, Find returns null
    /// and Awake throws on GetComponent.
    /// </summary>
    private GarageScene scene3D;
	
	/// <summary>
	/// Order matters here. InitVehicleInfos runs before the panels exist, so its InitOkButtons call
	/// sees them as null. PositionThis must run after both panels are instantiated because it moves
	/// them.
	/// </summary>
	public void Init(bool animateCam) {
        InitLabels();
        InitUserStats();
        InitButtons();
        InitVehicleInfos();
        InitUserCashInfoGUI();
        InitEnergiePanelGUI();
        PositionThis();		
		// Started on CGame.Instance rather than on this component, so the coroutine belongs to
		// that object and not to this menu.
		CGame.Instance.StartCoroutine(PlayShowAnim());
    }

    void Awake() {
        base.Awake();
        scene3D = GameObject.Find("3DScene").GetComponent<GarageScene>();
    }

    void Start() {		
		base.Start();		
		PluginManager.ads.ShowFullscreenAd("vehicle_select");
    }

    private IEnumerator PlayShowAnim() {
        go_top_comps.SetActive(false);
        go_bottom_comps.SetActive(false);
        go_left_comps.SetActive(false);
        go_right_comps.SetActive(false);

        go_top_comps.SetActive(true);
        go_bottom_comps.SetActive(true);
        go_left_comps.SetActive(true);
        go_right_comps.SetActive(true);

        go_top_comps.animation.Play("ShowAnimTop");
        go_bottom_comps.animation.Play("ShowAnimBottom");
        go_left_comps.animation.Play("ShowAnimLeft");
        go_right_comps.animation.Play("ShowAnimRight");

        // The back and OK-style button bindings are only attached once the 0.4 s slide-in has had
        // time to play. Presses during the animation go only through the input delegates set in
        // InitButtons.
        yield return new WaitForSeconds(.4f);

        InitBackButton(OnBack);
        InitOkButtons();
    }

    private void InitLabels() {
        lbl_buy_vehicle_price.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_cardescription.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_carname.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_carstat_armor.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_carstat_armor_value.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_carstat_fuel.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_carstat_fuel_value.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_carstat_speed.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_carstat_speed_value.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_early_unlock_vehicle_price.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_early_unlock_vehicle_title.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_lock_level.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_upgrade_armor_price.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_upgrade_fuel_price.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_user_level.borderColor = Smile.FONT_BORDER_COLOR;
        btn_back.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        btn_play.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        btn_weapon_select.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        btn_buy_vehicle.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        // Caps the buy caption height at 75 units so a long localized word cannot grow the button.
        btn_buy_vehicle.spriteText.maxHeight = 75;

        btn_back.spriteText.SetText (Localization.Localize ("BUTTON_menu"));
        btn_play.spriteText.SetText (Localization.Localize ("BUTTON_drive"));
        btn_weapon_select.spriteText.SetText (Localization.Localize("BUTTON_weapons"));
        btn_buy_vehicle.spriteText.SetText (Localization.Localize ("BUTTON_buy"));

        lbl_user_level.SetText (string.Format (Localization.Localize ("GARAGE_user_level"), CGame.Instance.player.Level).ToUpper ());
        lbl_early_unlock_vehicle_title.SetText (Localization.Localize ("BUTTON_unlock_buy"));
        // Only Russian gets a smaller unlock title (character size 5.5); every other language
        // keeps the prefab size.
        if (Localization.Instance.CurrentLanguageId == Language.eLanguage.Russian) {
            lbl_early_unlock_vehicle_title.SetCharacterSize2 (5.5f);
        }
    }

    private void InitButtons() {
        btn_back.AddInputDelegate (OnBtn_Back_Input);
        btn_play.AddInputDelegate (OnBtn_Play_Input);
        btn_buy_vehicle.AddInputDelegate (OnBtn_BuyVehicle_Input);
        btn_early_unlock_vehicle.AddInputDelegate (OnBtn_EarlyUnlockVehicle_Input);
        btn_armor.AddInputDelegate (OnBtn_Armor_Input);
        btn_fuel.AddInputDelegate (OnBtn_Fuel_Input);
        btn_left.AddInputDelegate (OnBtn_Left_Input);
        btn_right.AddInputDelegate (OnBtn_Right_Input);
        btn_weapon_select.AddInputDelegate(OnBtn_WeaponSelect_Input);

        // Hidden until InitVehicleInfos decides, per vehicle, whether the lock overlay applies.
        btn_lock.gameObject.SetActive(false);
    }

    /// <summary>
    /// A second press path beside the input delegates. It maps each button to the same action its
    /// delegate calls, so both paths behave alike.
    /// </summary>
    private void InitOkButtons() {
        btn_back.OnPressInput = OnBack;
        btn_weapon_select.OnPressInput = OnWeaponSelect;
        btn_play.OnPressInput = () => CGame.Instance.StartCoroutine(OnPlay());
        btn_buy_vehicle.OnPressInput = OnBuyVehicle;
        btn_early_unlock_vehicle.OnPressInput = OnEarlyUnlock;
        btn_left.OnPressInput = OnLeft;
        btn_right.OnPressInput = OnRight;
        btn_armor.OnPressInput = OnArmor;
        btn_fuel.OnPressInput = OnFuel;

        // On the first Init this runs from InitVehicleInfos before the cash and energy panels
        // exist, so their entries are null. After PlayShowAnim's delay it runs again, and the real
        // buttons are then included.
        List<UIButton> buttons = new List<UIButton>() { 
            btn_play, btn_buy_vehicle, 
            userCashInfoGUI != null ? userCashInfoGUI.btn_iap : null, btn_fuel, btn_armor, 
            energiePanelGUI != null ? energiePanelGUI.btn_upgrade : null, 
            btn_left, btn_early_unlock_vehicle, btn_right, btn_back, btn_weapon_select,
        };
        // Keeps the previously focused index across rebuilds. A negative index, meaning nothing
        // chosen yet, falls back to the first entry, btn_play.
        InitOkButtons(buttons, _selectedOkButton >= 0 ? _selectedOkButton : 0);
    }

    private void InitKosz() {
        PackedSprite item = GameObject.Instantiate(ps_koszPrefab) as PackedSprite;
        item.transform.parent = transform;
        item.transform.localPosition = new Vector3(0, 0, 1);
        item.SetSize(GfxSettings.Instance().GetScreenWidth() + 2, GfxSettings.Instance().GetScreenHeight() + 2);
    }

    private void InitUserStats() {
        // SpriteText reads a leading "[#RRGGBB]" tag as the text colour, so captions are grey and
        // values use the white tag.
        string color = "[#777777]";
        lbl_stat_highscore.SetText(color + "Hiscore:");
        lbl_stat_total_distance.SetText(color + "Total distance:");
        lbl_stat_zombies_killed.SetText(color + "Zombies killed:");
        lbl_stat_vehicles_owned.SetText(color + "Vehicles owned:");
        color = Smile.FONT_COLOR_WHITE;
        lbl_stat_highscore_value.SetText(color + "" + Util.FormatCash(CGame.Instance.player.HiScore));
        lbl_stat_total_distance_value.SetText(color + "" + Util.FormatCash(CGame.Instance.player.DrivenDistance));
        lbl_stat_zombies_killed_value.SetText(color + "" + Util.FormatCash(CGame.Instance.player.ZombiesKilled));
        // The owned count is shown over a fixed denominator of 5, for example "3/5".
        lbl_stat_vehicles_owned_value.SetText(color + "" + CGame.Instance.player.ownedVehicles.Count + "/5");
    }

    public void InitVehicleInfos() {
        InitVehicleInfos(true);
    }

    /// <summary>
    /// Rebuilds everything that depends on the selected vehicle: name, stats, button visibility,
    /// lock overlay, prices and upgrade bars. When refreshVehicle is true it also asks the 3D scene
    /// to rebuild the model. It finishes by rebuilding the focus list.
    /// </summary>
    public void InitVehicleInfos(bool refreshVehicle) {
        TutorialSystem.Show(Tutorial.eID.buy_vehicle, this, new List<GameObject>() { btn_buy_vehicle.gameObject });
        TutorialSystem.Show(Tutorial.eID.play_on_garage, this, new List<GameObject>() { btn_play.gameObject });

        _selectedVehicleParams = Vehicle.vehicleParams[CGame.Instance.player.SelectedVehicleID];

        bool owned = CGame.Instance.player.HasVehicle(_selectedVehicleParams.ID);
        // A vehicle counts as unlocked if the player's level reaches its unlockLevel, the
        // unlock-all purchase is owned, or the vehicle is already owned. For example, unlockLevel
        // 10 at player level 7, not owned and without the purchase, is locked.
        bool unlocked = _selectedVehicleParams.unlockLevel <= CGame.Instance.player.Level || CGame.Instance.player.Has_IAP_UnlockedAllItem || owned;
        string color = "[#999933]";
        lbl_carname.SetText(_selectedVehicleParams.Name.ToUpper());
        lbl_cardescription.SetText(_selectedVehicleParams.Description);

        // Upgrade slot 1 indexes the life array (armor) and slot 2 indexes the fuel array, using
        // the stored level as the array index.
        int upgradeLevel = CGame.Instance.player.GetVehicleUpgrade(_selectedVehicleParams.ID, 1);
        float armor = _selectedVehicleParams.life[upgradeLevel];
        lbl_carstat_armor.SetText(Localization.Localize("GARAGE_carinfo_armor") + ":");
        // The next-step gain shows only for owned vehicles below the last array entry. For
        // example, life {100,120,150} at level 1 shows "120 (+30)"; at level 2 there is no index
        // 3, so only "150" appears.
        if (_selectedVehicleParams.life.Length > upgradeLevel + 1 && CGame.Instance.player.HasVehicle(_selectedVehicleParams.ID)) {
            lbl_carstat_armor_value.SetText(color + armor + " [#00A8FF] (+" + (_selectedVehicleParams.life[upgradeLevel + 1] - armor) + ")");
        }
        else {
            lbl_carstat_armor_value.SetText(color + armor);
        }

        upgradeLevel = CGame.Instance.player.GetVehicleUpgrade(_selectedVehicleParams.ID, 2);
        float fuel = _selectedVehicleParams.fuel[upgradeLevel];
        lbl_carstat_fuel.SetText(Localization.Localize("GARAGE_carinfo_fuel") + ":");
        if (_selectedVehicleParams.fuel.Length > upgradeLevel + 1 && CGame.Instance.player.HasVehicle(_selectedVehicleParams.ID)) {
            lbl_carstat_fuel_value.SetText(color + fuel + " [#33DF22] (+" + (_selectedVehicleParams.fuel[upgradeLevel + 1] - fuel) + ")");
        }
        else {
            lbl_carstat_fuel_value.SetText(color + fuel);
        }

        float speed = _selectedVehicleParams.maxSpeed;
        // German and Russian let the speed caption wrap onto several lines, capped at height 45.
        // Other languages stay single-line with maxHeight 0.
        lbl_carstat_speed.multiline = Localization.Instance.CurrentLanguageId == Language.eLanguage.German || Localization.Instance.CurrentLanguageId == Language.eLanguage.Russian;
        lbl_carstat_speed.maxHeight = Localization.Instance.CurrentLanguageId == Language.eLanguage.German || Localization.Instance.CurrentLanguageId == Language.eLanguage.Russian ? 45 : 0;
        lbl_carstat_speed.SetText(Localization.Localize("GARAGE_carinfo_speed") + ":");
        lbl_carstat_speed_value.SetText(color + "" + speed);

        // Owned already implies unlocked, so Play shows exactly when the vehicle is owned. Buy
        // shows when it is not owned, but stays disabled while the vehicle is locked.
        btn_play.gameObject.SetActive(owned && unlocked);
        btn_buy_vehicle.gameObject.SetActive(!owned);
        btn_buy_vehicle.SetControlState((!owned && unlocked) ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);

        if (CGame.Instance.player.ownedVehicles.Count != 0) {
            btn_weapon_select.gameObject.SetActive(true);
        }
        else {
            btn_weapon_select.gameObject.SetActive(false);
        }

        btn_back.gameObject.SetActive(true);
        btn_lock.gameObject.SetActive(!unlocked);
        btn_left.gameObject.SetActive(true);
        btn_right.gameObject.SetActive(true);

        // A buyable price uses the results-yellow tag; an owned or locked price is greyed.
        string price_color = (!owned && unlocked ? Smile.FONT_COLOR_RESULTS_YELLOW : "[#cccccc]");

        lbl_buy_vehicle_price.SetText(price_color + "" + Util.FormatCash(_selectedVehicleParams.price));
        // The early-unlock label always displays twice the normal price, for example 1000 becomes
        // 2000. This only builds the text.
        lbl_early_unlock_vehicle_price.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + "" + Util.FormatCash(_selectedVehicleParams.price * 2));
        lbl_lock_level.SetText(string.Format(Localization.Localize("GARAGE_car_required_level"), _selectedVehicleParams.unlockLevel).ToUpper());
        lbl_lock_level.gameObject.SetActive(!unlocked);

        int armor_lvl = CGame.Instance.player.GetVehicleUpgrade(_selectedVehicleParams.ID, 1);
        // Bar fill is the level over the maximum. If MAX_VEHICLE_UPGRADE were 5, level 2 would
        // fill to 0.4.
        pb_upgrade_armor_lvl.Value = (armor_lvl) / ((float)Vehicle.MAX_VEHICLE_UPGRADE);

        int fuel_lvl = CGame.Instance.player.GetVehicleUpgrade(_selectedVehicleParams.ID, 2);
        pb_upgrade_fuel_lvl.Value = (fuel_lvl) / ((float)Vehicle.MAX_VEHICLE_UPGRADE);

        InitUpgradePriceComponents();
        go_car_info_comps.SetActive(CGame.Instance.player.HasVehicle(_selectedVehicleParams.ID));

        // Upgrades pass false, so the 3D model is not rebuilt when only stats changed.
        if (refreshVehicle) {
            scene3D.RefreshVehicle();
        }

        btn_weapon_select.GetComponent<ZButton>().SetNotification(CGame.Instance.player.GetWeaponUpgradeCount());

        // Runs at the end so the focus list reflects the buttons just shown or hidden.
        InitOkButtons();
    }

    private void InitUserCashInfoGUI() {
        userCashInfoGUI = GameObject.Instantiate(userCashInfoGUIPrefab) as UserCashInfoGUI;
        userCashInfoGUI.transform.parent = go_top_comps.transform;
        // This placement is temporary; PositionThis moves the panel to the screen corner during
        // Init.
        userCashInfoGUI.transform.localPosition = new Vector3(450, 320, -1);
        userCashInfoGUI.Init();
    }

    public void RefreshUserCashInfoGUI() {
        if (userCashInfoGUI != null) {
            userCashInfoGUI.Refresh();
        }
    }

    public UserCashInfoGUI GetUserCashInfoGUI() {
        return userCashInfoGUI;
    }

    public void InitEnergiePanelGUI() {
        energiePanelGUI = GameObject.Instantiate(p_EnergiePanelGUI) as EnergiePanelGUI;
        energiePanelGUI.transform.parent = go_top_comps.transform;
        energiePanelGUI.transform.localPosition = new Vector3(450, 320, -1);

        energiePanelGUI.Init(true);
    }

    public void RefreshEnergiePanelGUI() {
        if (energiePanelGUI != null) {
            energiePanelGUI.Refresh();
        }
    }

    /// <summary>
    /// Each price array is indexed by the current level, giving the cost of the next step. The
    /// label is hidden at the maximum level, so the arrays are only read with indices below
    /// MAX_VEHICLE_UPGRADE.
    /// </summary>
    private void InitUpgradePriceComponents() {
        int armor_lvl = CGame.Instance.player.GetVehicleUpgrade(_selectedVehicleParams.ID, 1);
        int fuel_lvl = CGame.Instance.player.GetVehicleUpgrade(_selectedVehicleParams.ID, 2);
        if (armor_lvl >= Vehicle.MAX_VEHICLE_UPGRADE) {
            ps_upgrade_armor_price.gameObject.SetActive(false);
        }
        else {
            ps_upgrade_armor_price.gameObject.SetActive(true);
            lbl_upgrade_armor_price.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + "" + Util.FormatCash(_selectedVehicleParams.price_armor[armor_lvl]));
        }

        if (fuel_lvl >= Vehicle.MAX_VEHICLE_UPGRADE) {
            ps_upgrade_fuel_price.gameObject.SetActive(false);
        }
        else {
            ps_upgrade_fuel_price.gameObject.SetActive(true);
            lbl_upgrade_fuel_price.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + "" + Util.FormatCash(_selectedVehicleParams.price_fuel[fuel_lvl]));
        }
    }

    public void Refresh() {
        Refresh(true);
    }

    /// <summary>
    /// Purchases call this with true so the newly owned vehicle is rebuilt in 3D. It then updates
    /// the cash display and the user stats, which InitVehicleInfos does not touch.
    /// </summary>
    public void Refresh(bool refreshVehicle) {
        InitVehicleInfos(refreshVehicle);
        RefreshUserCashInfoGUI();
        InitUserStats();
    }

    private void PositionThis() {
        // w and h are half the screen size, so coordinates are relative to the screen centre. On a
        // 960x640 screen, w=480 and h=320, and btn_play lands at (285, -250).
        float w = GfxSettings.Instance().GetScreenWidth() / 2f;
        float h = GfxSettings.Instance().GetScreenHeight() / 2f;
        btn_play.transform.localPosition = new Vector3(w - 195, -h + 70, -1);
        btn_buy_vehicle.transform.localPosition = new Vector3(w - 195, -h + 70, -1);
        btn_back.transform.localPosition = new Vector3(-w + 195, -h + 70, -1);
        go_user_stats.transform.localPosition = new Vector3(-w, h, -1);
        userCashInfoGUI.transform.localPosition = new Vector3(w - 180, h - 50, -1);
        energiePanelGUI.transform.localPosition = new Vector3(w - 110, h - 200, -3);
        btn_left.transform.localPosition = new Vector3(-w + 50, -50, -1);
        btn_right.transform.localPosition = new Vector3(w - 50, -50, -1);
        go_car_info_comps.transform.localPosition = new Vector3(-w + 75, h - 200, -1);
        go_car_stats.transform.localPosition = new Vector3(-w, h - 5, -1);
        lbl_user_level.transform.localPosition = new Vector3(w - 40, h - 105, -1);
    }

    /// <summary>
    /// Only starts the hide animations; closing the menu itself is left to CGame.menuLayer. The
    /// null checks let this run even if the groups were already destroyed.
    /// </summary>
    private void OnClose() {
        if (go_top_comps != null) {
            go_top_comps.animation.Play("HideAnimTop");
        }
        if (go_bottom_comps != null) {
            go_bottom_comps.animation.Play("HideAnimBottom");
        }
        if (go_left_comps != null) {
            go_left_comps.animation.Play("HideAnimLeft");
        }
        if (go_right_comps != null) {
            go_right_comps.animation.Play("HideAnimRight");
        }
    }

    private void OnBtn_Back_Input(ref POINTER_INFO ptr) {
        switch (ptr.evt) {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                // Release and tap events act only when CGame allows release input on the touched
                // object; otherwise the press is ignored.
                if( !CGame.IsInputReleaseEnabled( ptr.targetObj ) ){
                    return;
                }
                OnBack();
                break;
        }
    }

    /// <summary>
    /// Plays the hide animations before asking the menu layer to close the garage and open the main
    /// menu.
    /// </summary>
    private void OnBack() {
        SoundManager.Instance.PlayMenuButtonSound();

        OnClose();
        CGame.menuLayer.CloseGarageGUI();
        CGame.menuLayer.ShowMainMenuGUI();
    }

    private void OnBtn_Play_Input(ref POINTER_INFO ptr) {
        switch (ptr.evt) {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if( !CGame.IsInputReleaseEnabled( ptr.targetObj ) ){
                    return;
                }
                CGame.Instance.StartCoroutine(OnPlay());
                break;
        }
    }

    /// <summary>
    /// Before leaving for the map, clears the selected weapon to None if the player does not own
    /// it. It is also cleared if its unlock level is above the player's level and the unlock-all
    /// purchase is missing. Because &amp;&amp; binds tighter than ||, a weapon that is not owned is
    /// cleared even when unlock-all is present.
    /// </summary>
    private IEnumerator OnPlay() {
        SoundManager.Instance.PlayMenuButtonSound();

        // sicher gehen dass man nicht mit nem unfreigeschalteten item spielt
        if (!CGame.Instance.player.HasWeapon(CGame.Instance.player.SelectedWeaponID) || (Weapon.weaponParams[CGame.Instance.player.SelectedWeaponID].unlockLevel > CGame.Instance.player.Level) && !CGame.Instance.player.Has_IAP_UnlockedAllItem) {
            CGame.Instance.player.SelectedWeaponID = Weapon.eWeaponID.None;
        }

        TutorialSystem.Complete(Tutorial.eID.play_on_garage);
        OnClose();
        CGame.menuLayer.CloseGarageGUI();
        CGame.popupLayer.ShowMapGUI();

        // All work happens before this yield; the coroutine then ends on the next frame.
        yield return 0;
    }

    private void OnBtn_BuyVehicle_Input(ref POINTER_INFO ptr) {
        switch (ptr.evt) {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if( !CGame.IsInputReleaseEnabled( ptr.targetObj ) ){
                    return;
                }
                OnBuyVehicle();
                break;
        }
    }
    private void OnBuyVehicle() {
        // Any false result from BuyVehicle is shown as the not-enough-money popup. On success,
        // Refresh rebuilds the screen before the share popup opens.
        if (CGame.Instance.player.BuyVehicle(_selectedVehicleParams.ID, Player.eBuyType.normal)) {
            TutorialSystem.Complete(Tutorial.eID.buy_vehicle);
            SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Buy_Cash);
            Refresh();
			// Share types are offset by one from vehicle IDs, so the vehicle with ID 0 maps to
			// share type value 1.
			eFacebookShareType shareVehicleType = (eFacebookShareType)(1 + (int)_selectedVehicleParams.ID);
			// The "{0}" in the title is first wrapped in the yellow and white colour tags, and
			// string.Format then inserts the name. A title "Bought {0}!" becomes "Bought " plus
			// the name in yellow, with white text after it.
			CGame.popupLayer.ShowSharePopupGUI (shareVehicleType , string.Format( Localization.Localize("SHAREPOPUP_vehiclebuy_title").Replace("{0}", Smile.FONT_COLOR_RESULTS_YELLOW + "{0}[#FFFFFF]"), _selectedVehicleParams.Name), Localization.Localize("SHAREPOPUP_vehiclebuy_fbcaption"), string.Format(Localization.Localize("SHAREPOPUP_vehiclebuy_fbmessage"), _selectedVehicleParams.Name));
        }
        else {
            CGame.popupLayer.ShowNotEnoughMoneyGUI();
        }
    }

    private void OnBtn_EarlyUnlockVehicle_Input(ref POINTER_INFO ptr) {
        switch (ptr.evt) {
            // Only a tap triggers the early unlock. A release event alone does nothing here, and
            // no release-enabled check is made.
            case POINTER_INFO.INPUT_EVENT.TAP:
                OnEarlyUnlock();
                break;
        }
    }

    private void OnEarlyUnlock() {
        // Uses the early buy type. Unlike a normal buy, it completes no tutorial and plays no
        // purchase sound before refreshing.
        if (CGame.Instance.player.BuyVehicle(_selectedVehicleParams.ID, Player.eBuyType.early)) {
            Refresh();

			eFacebookShareType shareVehicleType = (eFacebookShareType)(1 + (int)_selectedVehicleParams.ID);
			CGame.popupLayer.ShowSharePopupGUI (shareVehicleType , string.Format( Localization.Localize("SHAREPOPUP_vehiclebuy_title").Replace("{0}", Smile.FONT_COLOR_RESULTS_YELLOW + "{0}[#FFFFFF]"), _selectedVehicleParams.Name), Localization.Localize("SHAREPOPUP_vehiclebuy_fbcaption"), string.Format(Localization.Localize("SHAREPOPUP_vehiclebuy_fbmessage"), _selectedVehicleParams.Name));
        }
        else {
            CGame.popupLayer.ShowNotEnoughMoneyGUI();
        }
    }

    private void OnBtn_Armor_Input(ref POINTER_INFO ptr) {
        switch (ptr.evt) {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if( !CGame.IsInputReleaseEnabled( ptr.targetObj ) ){
                    return;
                }
                OnArmor();
                break;
        }
    }

    /// <summary>
    /// Unowned vehicles get an info popup. Below the maximum level a failed UpgradeVehicle is
    /// reported as not enough money, and at the maximum the maxed popup is shown instead.
    /// Refresh(false) keeps the 3D model as it is.
    /// </summary>
    private void OnArmor() {
        if (!CGame.Instance.player.HasVehicle(_selectedVehicleParams.ID)) {
            CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_upgrade_own"));
        }
        else {
            if (CGame.Instance.player.GetVehicleUpgrade(_selectedVehicleParams.ID, 1) < Vehicle.MAX_VEHICLE_UPGRADE) {
                if (CGame.Instance.player.UpgradeVehicle(_selectedVehicleParams.ID, 1)) {
                    SoundManager.Instance.Play2DSound(SoundManager.eSounds.Menu_Upgrade, SoundManager.Instance.transform, 1.0f, 1, false);
                    Refresh(false);
                }
                else {
                    CGame.popupLayer.ShowNotEnoughMoneyGUI();
                }
            }
            else {
                CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_vehicleupgrade_maxed"));
            }
        }
    }

    private void OnBtn_Fuel_Input(ref POINTER_INFO ptr) {
        switch (ptr.evt) {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if( !CGame.IsInputReleaseEnabled( ptr.targetObj ) ){
                    return;
                }
                OnFuel();
                break;
        }
    }

    /// <summary>
    /// Same flow as OnArmor, but for upgrade slot 2, which the stats panel reads from the fuel
    /// array.
    /// </summary>
    private void OnFuel() {
        if (!CGame.Instance.player.HasVehicle(_selectedVehicleParams.ID)) {
            CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_upgrade_own"));
        }
        else {
            if (CGame.Instance.player.GetVehicleUpgrade(_selectedVehicleParams.ID, 2) < Vehicle.MAX_VEHICLE_UPGRADE) {
                if (CGame.Instance.player.UpgradeVehicle(_selectedVehicleParams.ID, 2)) {
                    SoundManager.Instance.Play2DSound(SoundManager.eSounds.Menu_Upgrade, SoundManager.Instance.transform, 1.0f, 1, false);
                    Refresh(false);
                }
                else {
                    CGame.popupLayer.ShowNotEnoughMoneyGUI();
                }
            }
            else {
                CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_vehicleupgrade_maxed"));
            }
        }
    }

    private void OnBtn_Left_Input(ref POINTER_INFO ptr) {
        switch (ptr.evt) {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                // These arrow buttons check the button's own IsReleaseEnabled flag rather than
                // CGame.IsInputReleaseEnabled, and assume the target is a UIButton.
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) return;
                OnLeft();
                break;
        }
    }

    private void OnLeft() {
        SoundManager.Instance.PlayMenuButtonSound();
        // The previous vehicle is chosen by unlock-level order. InitVehicleInfos() then refreshes
        // the 3D model too, but the cash panel and user stats are not refreshed.
        CGame.Instance.player.SelectedVehicleID = Vehicle.GetPreviousVehicleByUnlockLevel(CGame.Instance.player.SelectedVehicleID);
        InitVehicleInfos();
    }

    private void OnBtn_Right_Input(ref POINTER_INFO ptr) {
        switch (ptr.evt) {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if (!((UIButton)ptr.targetObj).IsReleaseEnabled) return;
                OnRight();
                break;
        }
    }

    private void OnRight() {
        SoundManager.Instance.PlayMenuButtonSound();
        CGame.Instance.player.SelectedVehicleID = Vehicle.GetNextVehicleByUnlockLevel(CGame.Instance.player.SelectedVehicleID);
        InitVehicleInfos();
    }

    private void OnBtn_WeaponSelect_Input(ref POINTER_INFO ptr) {
        switch ( ptr.evt ) {
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
                if( !CGame.IsInputReleaseEnabled( ptr.targetObj ) ){
                    return;
                }
                OnWeaponSelect();
                break;
        }
    }

    /// <summary>
    /// Refreshes the player's unlocked weapons before the popup opens, so the list matches the
    /// current level.
    /// </summary>
    private void OnWeaponSelect() {
        SoundManager.Instance.PlayMenuButtonSound();
        CGame.Instance.player.RefreshUnlockedWeapons();
        CGame.popupLayer.ShowWeaponPopupGUI();
    }
}
