/*
 * Shows a reminder popup for either one vehicle or one weapon, with a slowly spinning 3D model of
 * it, a localized description and a price. Init creates the model first, because the labels and
 * the choice of button both depend on whether vehicle or weapon got set. A vehicle wins if both
 * IDs are given. A vehicle shows the Buy button and a weapon shows the Upgrade button, placed to
 * the right of the Later button. Press handlers and the back button are assigned only after the
 * 0.02 s show coroutine. Buy and Upgrade charge the player through Player. On success the popup
 * closes; on failure a not-enough-money popup is shown.
 */
using System.Collections;
using UnityEngine;

public class RemindPopupGUI : GUIPopup
{
    public PackedSprite ps_bgr;
    public UIButton btn_ok;
    public UIButton btn_buy;
    public UIButton btn_upgrade;
    public SpriteText lbl_upgrade_title;
    public SpriteText lbl_upgrade_price;
    public SpriteText lbl_buy_price;
    public SpriteText lbl_text;
    public SpriteText lbl_text2;
    public SpriteText lbl_text3;
    string _text;
	Vehicle.eVehicleID _vehicleId;
	Weapon.eWeaponID _weaponId;
	/// <summary>
	/// Init sets at most one of vehicle and weapon and leaves the other null; that choice drives
	/// the labels, the buttons and LateUpdate.
	/// </summary>
	Vehicle vehicle;
	Weapon weapon;
	/// <summary>
	/// wParams is filled only on the weapon path and is read by the upgrade price and by OnUpgrade.
	/// </summary>
	Weapon.WeaponParams wParams;

    public void Init(Vehicle.eVehicleID vId, Weapon.eWeaponID wId)
    {
        // The global shader vector _QOffset is set to zero before any model is created here.
        Shader.SetGlobalVector("_QOffset", new Vector4(0, 0, 0, 0));

        _vehicleId = vId;
        _weaponId = wId;

        if (vId != Vehicle.eVehicleID.None)
        {
            this.InitVehicle();
        }
        else if (wId != Weapon.eWeaponID.None)
        {
            this.InitWeapon();
        }
        this.InitLabels();
        btn_ok.AddInputDelegate(OnBtn_OK_Input);
        btn_buy.AddInputDelegate(OnBtn_Buy_Input);
        btn_upgrade.AddInputDelegate(OnBtn_Upgrade_Input);

        if (vehicle != null)
        {
            // A vehicle whose unlock level is above the player's level is locked, and its shown
            // price is doubled. For example, price 1000 with unlock level 5 at player level 3
            // shows 2000.
            bool locked = vehicle.vParams.unlockLevel > CGame.Instance.player.Level;
            btn_buy.gameObject.SetActive(true);
            btn_upgrade.gameObject.SetActive(false);
            lbl_buy_price.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + "" + Util.FormatCash(locked ? vehicle.vParams.price *2 : vehicle.vParams.price));
            btn_ok.transform.localPosition = new Vector3(-157, -170, -2);
            btn_buy.transform.localPosition = new Vector3(157, -170, -2);
        }
        else if(weapon != null)
        {
            btn_buy.gameObject.SetActive(false);
            btn_upgrade.gameObject.SetActive(true);
            // The upgrade price is magazinePrices indexed by the player's current upgrade level
            // for this weapon; at level 1 it reads magazinePrices[1].
            lbl_upgrade_price.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + "" + Util.FormatCash(wParams.magazinePrices[CGame.Instance.player.GetWeaponUpgrade(wParams.ID)]));
            btn_ok.transform.localPosition = new Vector3(-157, -170, -2);
            btn_upgrade.transform.localPosition = new Vector3(157, -170, -2);
        }

        this.BlackGUIBehind();
        CGame.Instance.StartCoroutine(PlayShowAnim());
		
        SoundManager.Instance.playShowMetalPopupSound();
    }

    void InitOkButtons()
    {
        btn_ok.OnPressInput = OnOk;
        btn_buy.OnPressInput = OnBuy;
		btn_upgrade.OnPressInput = OnUpgrade;

        var buttons = new System.Collections.Generic.List<UIButton> { btn_ok, btn_buy, btn_upgrade };
        InitOkButtons(buttons, _selectedOkButton >= 0 ? _selectedOkButton : 0);
    }

    void LateUpdate()
    {
        if (vehicle != null)
		{            
			// The model turns 15 degrees per second about Y, scaled by frame time. At 60 fps that
			// is about 0.25 degrees a frame and a full turn every 24 s.
			vehicle.transform.Rotate(0, Time.deltaTime * 15, 0);
		}

        if (weapon != null)
        {
            weapon.transform.Rotate(0, Time.deltaTime * 15, 0);
        }
    }

    IEnumerator PlayShowAnim()
    {
        yield return new WaitForSeconds(0.02f);
        ps_bgr.animation.Play("Remeges");

        this.InitOkButtons();
        // The back button behaves like Later: it closes without buying anything.
        this.InitBackButton(OnOk);
        yield return 0;
    }

    void InitLabels()
    {
        this.lbl_upgrade_title.borderColor = Smile.FONT_BORDER_COLOR;
        this.btn_ok.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        this.btn_buy.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        this.lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
        this.lbl_text3.borderColor = Smile.FONT_BORDER_COLOR;
        this.lbl_text2.borderColor = Smile.FONT_BORDER_COLOR;
        this.lbl_upgrade_price.borderColor = Smile.FONT_BORDER_COLOR;
        this.lbl_buy_price.borderColor = Smile.FONT_BORDER_COLOR;
        
        this.lbl_upgrade_title.SetText(Localization.Localize("BUTTON_upgrade"));
        this.btn_ok.spriteText.SetText(Localization.Localize("BUTTON_later"));
        this.btn_buy.spriteText.SetText(Localization.Localize("BUTTON_buy_now"));
        this.lbl_text.SetText(Localization.Localize("REMIND_title"));
        // lbl_text3 starts empty and stays empty for vehicles and for weapons already at their
        // last magazine level.
        lbl_text3.SetText("");

        if (vehicle != null)
        {
            // The {0} placeholder is wrapped in the yellow color tag and a white reset tag before
            // Format inserts the name, so only the name is colored; the whole result is then
            // uppercased.
            lbl_text2.SetText(string.Format(Localization.Localize("REMIND_vehicle_text").Replace("{0}", Smile.FONT_COLOR_RESULTS_YELLOW + "{0}[#FFFFFF]"), vehicle.vParams.Name).ToUpper());
        }
        else if (weapon != null)
        {
            lbl_text2.SetText(string.Format(Localization.Localize("REMIND_weapon_text").Replace("{0}", Smile.FONT_COLOR_RESULTS_YELLOW + "{0}[#FFFFFF]"), weapon.Name).ToUpper());

            int currentLevel = CGame.Instance.player.GetWeaponUpgrade(weapon.ID);
            float ammo = weapon.WParams.magazines[currentLevel];
            // The ammo gain is shown only when a next level exists. For example, magazines {30,
            // 40} at level 0 shows ammo 30 and (+10).
            if (weapon.WParams.magazines.Length > currentLevel + 1)
            {
                lbl_text3.SetText("[#FF9600]" + Localization.Localize("WEAPONS_ammo_title") + ": " + ammo + "[#FFFF00] (+" + (weapon.WParams.magazines[currentLevel + 1] - ammo) + ")");
            }
        }
    }

    void InitVehicle()
    {
        vehicle = Instantiate(CGame.Instance.GetVehiclePrefab(_vehicleId)) as Vehicle;
        // The whole model hierarchy is moved onto the EZGUI Layer and parented to the popup. Its
        // position and scale below are therefore in the popup's local units.
        vehicle.transform.SetLayerRecursive(LayerMask.NameToLayer("EZGUI Layer"));
        vehicle.transform.parent = this.transform;
        vehicle.transform.localPosition = new Vector3(0, -70, -200);
        vehicle.transform.localScale = new Vector3(65, 65, 65);
        vehicle.transform.eulerAngles = new Vector3(0, -90, 15);
        // Made kinematic so that physics does not move the displayed model.
        vehicle.rigidbody.isKinematic = true;
    }

    void InitWeapon()
    {
        weapon = Instantiate(CGame.Instance.GetWeaponPrefab(_weaponId)) as Weapon;
        weapon.transform.SetLayerRecursive(LayerMask.NameToLayer("EZGUI Layer"));
        weapon.transform.parent = this.transform;
        weapon.transform.localPosition = new Vector3(0, -50, -200);
        weapon.transform.localScale = new Vector3(180, 180, 180);
        weapon.transform.eulerAngles = new Vector3(0, -90, 15);
        weapon.Init(0);
		// Weapon.weaponParams is indexed by _weaponId, so that ID needs an entry there.
		wParams = Weapon.weaponParams[_weaponId];
    }

    void OnBtn_OK_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                    return;
                this.OnOk();
                break;
        }
    }
    void OnOk()
    {
        SoundManager.Instance.PlayMenuButtonSound();
        CGame.popupLayer.CloseRemindPopupGUI();
    }

    void OnBtn_Buy_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                    return;
                this.OnBuy();
                break;
        }
    }
	
	void OnBuy()
	{
		SoundManager.Instance.PlayMenuButtonSound();
        // The lock state is recomputed at press time. A locked vehicle is bought early (at the
        // doubled price shown) and an unlocked one at its normal price.
        bool locked = vehicle.vParams.unlockLevel > CGame.Instance.player.Level;
        Player.eBuyType btype = locked ? Player.eBuyType.early : Player.eBuyType.normal;
        // True from BuyVehicle means the purchase went through. The popup then closes, the vehicle
        // becomes selected, and the current game mode, if any, reloads its vehicle.
        if (CGame.Instance.player.BuyVehicle(vehicle.vParams.ID, btype))
        {
            CGame.popupLayer.CloseRemindPopupGUI();
            CGame.Instance.player.SelectedVehicleID = vehicle.vParams.ID;
            if (Gamelogic.GameMode() != null)
                Gamelogic.GameMode().InitVehicle();

            // The share type is the vehicle ID's integer value plus one; an ID with value 2 gives
            // share type 3.
            eFacebookShareType shareType = (eFacebookShareType)(1 + (int)vehicle.vParams.ID);
            CGame.popupLayer.ShowSharePopupGUI(shareType, string.Format(Localization.Localize("SHAREPOPUP_vehiclebuy_title").Replace("{0}", Smile.FONT_COLOR_RESULTS_YELLOW + "{0}[#FFFFFF]"), vehicle.vParams.Name),
               Localization.Localize("SHAREPOPUP_vehiclebuy_fbcaption"),
               string.Format(Localization.Localize("SHAREPOPUP_vehiclebuy_fbmessage"), vehicle.vParams.Name));
        }
        else
        {         
            CGame.popupLayer.ShowNotEnoughMoneyGUI();
        }
    }

    void OnBtn_Upgrade_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                    return;
                this.OnUpgrade();
                break;
        }
    }

    void OnUpgrade()
    {
		SoundManager.Instance.PlayMenuButtonSound();
        // On success the popup closes; on failure it stays open and the not-enough-money popup is
        // shown.
        if (CGame.Instance.player.UpgradeWeapon(wParams.ID))
        {
            CGame.popupLayer.CloseRemindPopupGUI();
        }
        else
        {
            CGame.popupLayer.ShowNotEnoughMoneyGUI();
        }                
    }

    IEnumerator OnClose()
    {
        this.ps_bgr.animation.Play("HideAnimTop");
        yield return new WaitForSeconds(0.2f);
        CGame.popupLayer.CloseRemindPopupGUI();
    }
}
