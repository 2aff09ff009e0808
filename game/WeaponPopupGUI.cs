/*
 * Builds the weapon selection popup: it lays out one WeaponInfoGUI card per weapon in a horizontal
 * row, adds the cash display, positions the title, close button and cash display from the screen
 * size, and registers the buttons that can be selected as OK targets. Init's order matters:
 * InitScrollList must fill weaponInfoGUIs, and InitUserCashInfoGUI must create userCashInfoGUI,
 * before PositionThis moves it and InitOkButtons reads its btn_iap. Closing, by tapping the close
 * button or by the back action, plays a sound, requests a fullscreen ad, closes the popup and
 * refreshes the garage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponPopupGUI : GUIPopup
{
	public SpriteText lbl_title;
	public UIButton btn_close;
	
	public WeaponInfoGUI p_WeaponInfoGUI;
	
	public UserCashInfoGUI userCashInfoGUIPrefab;
	private UserCashInfoGUI userCashInfoGUI;
	
	public List<WeaponInfoGUI> weaponInfoGUIs = new List<WeaponInfoGUI>();
	
	public PackedSprite ps_koszPrefab;
	
	public void Init()
	{
		InitLabels();
		InitButtons();
		InitScrollList();
		InitUserCashInfoGUI();
		BlackGUIBehind();
		PositionThis();
		CGame.Instance.StartCoroutine(CGame.menuLayer.ShowFadeGUI(true));
		InitOkButtons();
		InitBackButton(() => OnClose());
	}
	
	private void InitLabels()
	{
		lbl_title.borderColor = Smile.FONT_BORDER_COLOR;
		
		btn_close.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		btn_close.spriteText.SetText(Localization.Localize("BUTTON_garage"));
		
		lbl_title.SetText(Smile.FONT_COLOR_MENU_TITLE + Localization.Localize("WEAPONS_title").ToUpper());			
	}
	
	private void InitButtons()
	{
		btn_close.AddInputDelegate(OnBtn_Close_Input);
	}
	
	public void InitOkButtons()
	{
		btn_close.OnPressInput = OnClose;
		
		// If userCashInfoGUI is missing, a null entry is kept in its slot. The list order is
		// close, IAP, then the ammo-buy and buy-weapon buttons of each card in display order.
		List<UIButton> okButtons = new List<UIButton>()
	    {
			btn_close,
			userCashInfoGUI != null ? userCashInfoGUI.btn_iap : null
	    }; 
		
		foreach (WeaponInfoGUI wig in weaponInfoGUIs)
		{
			okButtons.Add(wig.btn_ammo_buy);
			okButtons.Add(wig.btn_buy_weapon);
		}
		
		// A previously selected OK button index is kept when it is non-negative; otherwise
		// selection starts at index 0, the close button.
		InitOkButtons(okButtons, _selectedOkButton >= 0 ? _selectedOkButton : 0);
	}
	
	private void InitScrollList()
	{
		weaponInfoGUIs.Clear();
		
		// Counts the cards placed so far and sets each card's x offset. For example, the third
		// card has i = 2, so x = -375 + 2 * 250 = 125.
		float i = 0;
		
		List<Weapon.WeaponParams> list = new List<Weapon.WeaponParams>();
		
		foreach (Weapon.WeaponParams wp in Weapon.weaponParams.Values)
		{
			if (wp != null && wp.ID != Weapon.eWeaponID.None)
				list.Add(wp);
		}
		
		// Orders the cards by ascending unlock level. List.Sort is unstable, so weapons with equal
		// unlockLevel may appear in either order.
		list.Sort(delegate(Weapon.WeaponParams wp1, Weapon.WeaponParams wp2)
	           {
	    		return wp1.unlockLevel.CompareTo(wp2.unlockLevel);
	           });
		
		foreach(Weapon.WeaponParams wp in list)
		{
			if (wp != null && wp.ID != Weapon.eWeaponID.None)
			{
				WeaponInfoGUI wig = Instantiate(p_WeaponInfoGUI) as WeaponInfoGUI;
				wig.transform.parent = this.transform;
				wig.transform.localPosition = new Vector3(-375f + i * 250, 50, -3);
				wig.Init(wp);
				weaponInfoGUIs.Add(wig);
				
				i++;
			}
		}
		
		// Started on CGame.Instance rather than on this popup, so the second pass runs on that
		// object.
		CGame.Instance.StartCoroutine(InitScrollList2());
	}
	
	private IEnumerator InitScrollList2()
	{
		// Waits until the end of the current frame, after the freshly instantiated cards have been
		// set up, before ReInit runs on each one.
		yield return new WaitForEndOfFrame();
		
		foreach (WeaponInfoGUI wig in weaponInfoGUIs)
		{
			// Skips entries that are null or whose objects have already been destroyed, since
			// Unity treats destroyed objects as equal to null.
			if (wig != null)
				wig.ReInit();
		}
		
		yield return true;
	}
	
	private void InitUserCashInfoGUI()
	{
		userCashInfoGUI = Instantiate(userCashInfoGUIPrefab) as UserCashInfoGUI;
		userCashInfoGUI.transform.parent = this.transform;
		// This position is temporary; PositionThis moves the cash display to the top-right corner.
		userCashInfoGUI.transform.localPosition = new Vector3(450, 320, -3);
		userCashInfoGUI.Init();
	}
	
	public void RefreshUserCashInfoGUI()
	{
		if (userCashInfoGUI != null)
			userCashInfoGUI.Refresh();
	}
	
	public UserCashInfoGUI GetUserCashInfoGUI()
	{
		return userCashInfoGUI;
	}
	
	private void InitKosz()
	{
		PackedSprite kosz = Instantiate(ps_koszPrefab) as PackedSprite;
		kosz.transform.parent = this.transform;
		kosz.transform.localPosition = new Vector3(0, 0, -2);
		// Makes the sprite two units larger than the screen in each dimension.
		kosz.SetSize(GfxSettings.Instance().GetScreenWidth() + 2, GfxSettings.Instance().GetScreenHeight() + 2);
	}
	
	private void PositionThis()
	{
		// Half extents, because local positions are measured from the screen centre. On a
		// 1280-wide screen w = 640, so the title sits at x = -590.
		float w = GfxSettings.Instance().GetScreenWidth() / 2.0f;
		float h = GfxSettings.Instance().GetScreenHeight() / 2.0f;
		
		lbl_title.transform.localPosition = new Vector3(-w + 50, h - 50, -5);
		
		btn_close.transform.localPosition = new Vector3(-w + 195, -h + 70, -5);
		
		userCashInfoGUI.transform.localPosition = new Vector3(w - 180, h - 50, -5);
	}
	
	private void OnBtn_Close_Input(ref POINTER_INFO ptr)
	{
		switch(ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				// Release events are ignored when CGame does not allow input release for this
				// target.
				if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
				    return;
				OnClose();
				break;
		}
	}
	
	private void OnClose()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		
		// The string names the ad placement that is passed to the ads plugin.
		PluginManager.ads.ShowFullscreenAd("leave_weapon_select");
		
		CGame.popupLayer.CloseWeaponPopupGUI();
		
		CGame.menuLayer.RefreshGarageGUI();
	}
}
