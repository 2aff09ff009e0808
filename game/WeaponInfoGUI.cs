/*
 * Drives one weapon card in the weapon menu: a turning model, stats, a lock, and buy and
 * ammo-upgrade buttons. Init only stores the parameters and hides the card. ReInit shows it and
 * builds the model, labels, delegates and stats. InitWeaponInfos recomputes the lock state, every
 * colour and every visibility from the player's current data. Buying or upgrading calls Refresh,
 * which rebuilds the model if needed and redraws the stats. The unlocked state is not stored: it
 * is read afresh from the player on every use, so each redraw reflects purchases made in between.
 */
using UnityEngine;

public class WeaponInfoGUI : MonoBehaviour
{
	public UIButton btn_bgr;
	
	public UIButton btn_buy_weapon;
	public UIButton btn_ammo_buy;
	
	public SpriteText lbl_upgrade_ammo_price;
	public SpriteText lbl_buy_now_price;
	public SpriteText lbl_weaponname;
	public SpriteText lbl_buy_now_title;
	public SpriteText lbl_upgrade_title;
	
	public GameObject go_weapon_stats;
	public UIButton btn_lock;
	public SpriteText lbl_lock;
	public SpriteText lbl_lock_shadow;
	public SpriteText lbl_maxed;
	
	public UIProgressBar pb_upgrade_ammo_lvl;
	
	public SpriteText lbl_weaponstat_ammo;
	public SpriteText lbl_weaponstat_ammo_value;
	
	public SpriteText lbl_weaponstat_damage;
	public SpriteText lbl_weaponstat_damage_value;
	
	public SpriteText lbl_weaponstat_firerate;
	public SpriteText lbl_weaponstat_firerate_value;
	
	private Weapon.WeaponParams _selectedWeaponParams;
	
	private Weapon weapon;
	
	
	private bool unlockedWeapon	
	{
		get
		{
			// Unlocked when any one of these holds: the level is reached, the all-items purchase
			// is owned, or the weapon is owned. With unlockLevel 5, level 3 and no ownership or
			// purchase, the card is locked.
			return _selectedWeaponParams.unlockLevel <= CGame.Instance.player.Level || CGame.Instance.player.Has_IAP_UnlockedAllItem || CGame.Instance.player.ownedWeapons.ContainsKey(_selectedWeaponParams.ID);
		}
	}
	
	public void Init(Weapon.WeaponParams weaponParams)
	{
		Shader.SetGlobalVector("_QOffset", new Vector4(0, 0, 0, 0));
		
		_selectedWeaponParams = weaponParams;
		
		// Nothing is drawn or wired until ReInit is called.
		gameObject.SetActive(false);
	}
	
	public void ReInit()
	{
		gameObject.SetActive(true);
		
		InitWeapon();
		
		InitLabels();
		InitButtons();
		InitWeaponInfos();
		
		PositionThis();
	}
	
	// Azért lateUpdate, hogy a layout utána módosíthasson rajta!
	void LateUpdate()
	{
		if(weapon != null)
			weapon.transform.Rotate(0, Time.deltaTime * 15, 0);
	}
	
	private void InitLabels()
	{
		lbl_maxed.maxHeight = 100; // Kicsit nagyobb ez a felirat.
		
		lbl_buy_now_price.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_upgrade_title.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_weaponname.borderColor = Smile.FONT_BORDER_COLOR;
		
		lbl_weaponstat_damage.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_weaponstat_damage_value.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_weaponstat_firerate.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_weaponstat_firerate_value.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_weaponstat_ammo.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_weaponstat_ammo_value.borderColor = Smile.FONT_BORDER_COLOR;
		
		lbl_maxed.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_lock.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_upgrade_ammo_price.borderColor = Smile.FONT_BORDER_COLOR;
		
		lbl_buy_now_title.SetText(Localization.Localize("BUTTON_unlock_now"));
		lbl_upgrade_title.SetText(Localization.Localize("BUTTON_upgrade"));
		lbl_maxed.SetText(Localization.Localize("WEAPONS_maxed"));
	}
	
	private void InitButtons()
	{
		// Removing before adding keeps one delegate each when ReInit runs again.
		btn_bgr.RemoveInputDelegate(OnBtn_Bgr_Input);
		btn_buy_weapon.RemoveInputDelegate(OnBtn_BuyWeapon_Input);
		btn_ammo_buy.RemoveInputDelegate(OnBtn_Ammo_Input);
		btn_bgr.AddInputDelegate(OnBtn_Bgr_Input);
		btn_buy_weapon.AddInputDelegate(OnBtn_BuyWeapon_Input);
		btn_ammo_buy.AddInputDelegate(OnBtn_Ammo_Input);
		
		// Assigning OnPressInput replaces any earlier action, so repeated calls do not stack
		// these.
		btn_bgr.OnPressInput = OnSelectWeapon;
		btn_buy_weapon.OnPressInput = OnBuyWeapon;
		btn_ammo_buy.OnPressInput = OnAmmo;
	}
	
	public void InitWeaponInfos()
	{
		// Locked cards use grey tags and a disabled background button; unlocked cards use white,
		// orange and yellow tags.
		btn_bgr.SetControlState(unlockedWeapon ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
		
		lbl_weaponname.SetText((unlockedWeapon ? Smile.FONT_COLOR_RESULTS_YELLOW : "[#aaaaaa]") + "" + _selectedWeaponParams.Name);

		lbl_weaponstat_damage.SetText((unlockedWeapon ? "[#FFFFFF]" : "[#aaaaaa]") + Localization.Localize("WEAPONS_damage_title").ToUpper());
		lbl_weaponstat_damage_value.SetText((unlockedWeapon ? "[#FF9600]" : "[#CCCCCC]") + _selectedWeaponParams.damage);
		
		lbl_weaponstat_firerate.SetText((unlockedWeapon ? "[#FFFFFF]" : "[#aaaaaa]") + Localization.Localize("WEAPONS_firerate_title").ToUpper());
		
		string firerate;
		// The FlameThrower shows a localized "instant" text instead of a time in seconds.
		if(_selectedWeaponParams.ID == Weapon.eWeaponID.FlameThrower)
			firerate = Localization.Localize("WEAPONS_firerate_instant").ToUpper();
		else
			firerate = _selectedWeaponParams.fireRate + "s";
		
		lbl_weaponstat_firerate_value.SetText((unlockedWeapon ? "[#FF9600]" : "[#CCCCCC]") + firerate);
		
		
		int upgradeLevel = CGame.Instance.player.GetWeaponUpgrade(_selectedWeaponParams.ID); // 0, ha csak le volt oltve
		
		float baseMagazineSize = _selectedWeaponParams.magazines[0]; // de elvileg 0 az alap.
		// base + magazineSize equals magazines[upgradeLevel]. The array needs an entry for every
		// upgrade level, with index 0 as the base.
		float magazineSize = _selectedWeaponParams.magazines[upgradeLevel] - baseMagazineSize;
		
		lbl_weaponstat_ammo.SetText((unlockedWeapon ? "[#FFFFFF]" : "[#aaaaaa]") + Localization.Localize("WEAPONS_ammo_title").ToUpper());
		// The "(+N)" preview appears only when a next entry exists and the player owns the weapon.
		// With magazines {0, 10, 25} and level 1, it reads "10 (+15)"; at level 2 it reads "25".
		if(_selectedWeaponParams.magazines.Length > upgradeLevel + 1 && CGame.Instance.player.HasWeapon(_selectedWeaponParams.ID)) // +1 továbbfejleség van!
		{
			lbl_weaponstat_ammo_value.SetText(unlockedWeapon ? "[#FF9600]" + (baseMagazineSize + magazineSize) + " [#FFFF00](+" + (_selectedWeaponParams.magazines[upgradeLevel + 1] - _selectedWeaponParams.magazines[upgradeLevel]) + ")" : "[#CCCCCC]" + (baseMagazineSize + magazineSize));
		}
		else
		{
			lbl_weaponstat_ammo_value.SetText((unlockedWeapon ? "[#FF9600]" : "[#CCCCCC]") + (baseMagazineSize + magazineSize) + "" + (""));
		}
		
		// Buy weapon button
		btn_buy_weapon.gameObject.SetActive(!unlockedWeapon);

		// lbl_buy_now_price may be left unassigned, so it is checked before use.
		if(lbl_buy_now_price != null)
			lbl_buy_now_price.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + "" + Util.FormatCash(_selectedWeaponParams.price));
		
		lbl_lock.SetText(string.Format(Localization.Localize("WEAPONS_required_level"), _selectedWeaponParams.unlockLevel).ToUpper());
		
		// Upgrade szint
		int weaponUpgrade = CGame.Instance.player.GetWeaponUpgrade(_selectedWeaponParams.ID);
		pb_upgrade_ammo_lvl.Value = weaponUpgrade / Weapon.MAX_WEAPON_UPGRADE;
		
		// The "maxed" label appears only when the level equals the maximum exactly.
		lbl_maxed.gameObject.SetActive(weaponUpgrade == Weapon.MAX_WEAPON_UPGRADE);
		
		// "No weapon" shows nothing about upgrades.
		if(_selectedWeaponParams.ID == Weapon.eWeaponID.None)
		{
			go_weapon_stats.SetActive(false);
			btn_ammo_buy.gameObject.SetActive(false);
			btn_lock.gameObject.SetActive(false);
			pb_upgrade_ammo_lvl.gameObject.SetActive(false);
		}
		else // fine akkor megmutatja
		{
			go_weapon_stats.SetActive(true);
			btn_ammo_buy.gameObject.SetActive(unlockedWeapon);
			btn_lock.gameObject.SetActive(!unlockedWeapon);
			pb_upgrade_ammo_lvl.gameObject.SetActive(unlockedWeapon && weaponUpgrade != Weapon.MAX_WEAPON_UPGRADE);
		}
		
		// Runs after the "no weapon" branch above and can hide the ammo button again when the maximum
		// level is reached; it keeps it hidden for "no weapon".
		InitUpgradePriceComponents();
		
		// Az ok gombok miatt kell, hasznalni csak itt szabad!
		CGame.popupLayer.RefreshWeaponPopupOkButtons();
	}
	
	private void InitUpgradePriceComponents()
	{
		// Reads the current level again, so the price always belongs to the next step.
		int weaponUpgrade = CGame.Instance.player.GetWeaponUpgrade(_selectedWeaponParams.ID);
		
		if(weaponUpgrade >= Weapon.MAX_WEAPON_UPGRADE)	
		{
			btn_ammo_buy.gameObject.SetActive(false);
		}
		else
		{
			btn_ammo_buy.gameObject.SetActive(unlockedWeapon && _selectedWeaponParams.ID != Weapon.eWeaponID.None);
			// magazinePrices[weaponUpgrade] is the price of the next step. It is read only below
			// the maximum, so it needs one entry per level below MAX_WEAPON_UPGRADE.
			lbl_upgrade_ammo_price.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + "" + Util.FormatCash(_selectedWeaponParams.magazinePrices[weaponUpgrade]));
		}
	}
	
	public void InitWeapon()
	{
		// Locked weapons get no model; once a purchase unlocks the weapon, the next Refresh
		// creates it.
		if(!unlockedWeapon)
			return;
		
		// The model is created only once, so repeated Refresh calls never duplicate it.
		if(weapon == null)
		{
			weapon = Instantiate(CGame.Instance.GetWeaponPrefab(_selectedWeaponParams.ID)) as Weapon;
			Util.SetLayerRecursive(weapon.transform, LayerMask.NameToLayer("EZGUI Layer"));
			
			weapon.transform.parent = transform;
			weapon.transform.localPosition = new Vector3(0, 30.0f, -100);
			weapon.transform.localScale = new Vector3(130, 130, 130);
			weapon.transform.eulerAngles = new Vector3(0, -90, 15);
			
			weapon.Init(0);
		}
	}
	
	// Hogy nyugodtan tudja frissíteni a menüt :)
	public void Refresh()
	{
		// Refresh skips InitLabels and InitButtons, so it changes no text setup and no delegates.
		InitWeapon();
		InitWeaponInfos();
	}
	
	
	private void PositionThis()
	{
	}
			
	private void OnBtn_Bgr_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:

			if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
				return;
			
			OnSelectWeapon();
			break;
		}
	}
	
	// The card's weapon is the one mounted on the car in the next run.
	private void OnSelectWeapon()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.Instance.player.SelectedWeaponID = _selectedWeaponParams.ID;
	}
	
	private void OnBtn_BuyWeapon_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:

			if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
				return;
			
			OnBuyWeapon();
			break;
		}
	}
	
	
	private void OnBuyWeapon()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		// On success the card is redrawn as unlocked; when BuyWeapon returns false, the
		// not-enough-money popup is shown.
		if(CGame.Instance.player.BuyWeapon(_selectedWeaponParams.ID))
			Refresh();
		else
		{
			CGame.popupLayer.ShowNotEnoughMoneyGUI();
		}
	}
	
	
	private void OnBtn_Ammo_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:

			if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
				return;
			
			OnAmmo();
			break;
		}
	}
	
	private void OnAmmo()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		// The maximum is checked before UpgradeWeapon is called, so at the maximum level only an
		// info popup appears and no purchase is attempted.
		if(CGame.Instance.player.GetWeaponUpgrade(_selectedWeaponParams.ID) < Weapon.MAX_WEAPON_UPGRADE)
		{
			if(CGame.Instance.player.UpgradeWeapon(_selectedWeaponParams.ID))
			{
				// After a paid upgrade, Refresh updates the ammo value, the progress bar, the
				// price and the "maxed" state.
				Refresh();
			}
			else
			{
				CGame.popupLayer.ShowNotEnoughMoneyGUI();
			}
		}
		else
		{
			// Már max a szint!
			CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_weaponupgrade_maxed"));
		}
	}
}
