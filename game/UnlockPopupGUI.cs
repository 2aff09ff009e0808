/*
 * Shows a popup for a newly unlocked vehicle, weapon or perk, with a slowly turning 3D model or a
 * perk card, and a buy button for vehicles. Init stores the text and the three IDs, builds only
 * the first item whose ID is not None, fills the labels from it, lays out the buttons and starts
 * the show animation. The vehicle, weapon and perkItem fields are shared state: LateUpdate spins
 * the model, InitLabels takes the name from the item and OnBuy reads the vehicle's price and ID.
 * OK and Back close the popup, and a successful buy also selects the vehicle and opens a share
 * popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnlockPopupGUI : GUIPopup
{
	public PackedSprite ps_bgr;
	
	public UIButton btn_ok;
	public UIButton btn_buy;
	
	public SpriteText lbl_text;
	public SpriteText lbl_text2;
	public SpriteText lbl_buy_now_title;
	public SpriteText lbl_buy_now_price;

	
	/// <summary>
	/// Prefab cloned by InitPerk; the clone is kept in perkGUI and parented under the background
	/// sprite.
	/// </summary>
	public PerkGUI p_PerkGUI;
	private PerkGUI perkGUI;
		
	private string _text;
	private Vehicle.eVehicleID _vehicleId;
	private Weapon.eWeaponID _weaponId;
	private PerkItem.eID _perkId;
	
	
	
	/// <summary>
	/// Init sets at most one of vehicle, weapon and perkItem; the others stay null, and the null
	/// checks in Init, LateUpdate, InitLabels and the button layout depend on that.
	/// </summary>
	private Vehicle vehicle;
	private Weapon weapon;
	
	private PerkItem perkItem;
	
	public void Init(string text, Vehicle.eVehicleID vId, Weapon.eWeaponID wId, PerkItem.eID pId)
	{
		// Sets the global shader value _QOffset to zero before any model is created for this
		// popup.
		Shader.SetGlobalVector("_QOffset", new Vector4(0, 0, 0, 0));
		
		// text must not be null, because ToUpper is called on it; the upper-cased result goes into
		// lbl_text.
		_text = text.ToUpper();
		_vehicleId = vId;
		_weaponId = wId;
		_perkId = pId;
		
		
		
		// Only one item is shown, picked in this order; None means "no item" of that kind.
		if(vId != Vehicle.eVehicleID.None)
			InitVehicle();
		else if(wId != Weapon.eWeaponID.None)
			InitWeapon();
		else if(pId != PerkItem.eID.none)
			InitPerk();
		
		// InitLabels has to run after the item is built, because it reads the item fields for the
		// name line.
		InitLabels();
		
		btn_ok.AddInputDelegate(OnBtn_OK_Input);
		btn_buy.AddInputDelegate(OnBtn_Buy_Input);
		
		// Only a vehicle can be bought here. With a vehicle, OK and Buy sit side by side at x =
		// -157 and x = 157. Otherwise OK is centred and Buy is hidden.
		if(vehicle != null)
		{
			lbl_buy_now_price.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + "" + Util.FormatCash(vehicle.vParams.price));
			
			btn_ok.transform.localPosition = new Vector3(-157, -170, -2);
			btn_buy.transform.localPosition = new Vector3(157, -170, -2);
		}
		else
		{
			btn_ok.transform.localPosition = new Vector3(0, -170, -2);
			btn_buy.gameObject.SetActive(false);
		}
		
		
		
		BlackGUIBehind();
		// The coroutine runs on CGame's instance rather than on this popup, and it wires the OK
		// and Back actions only after its short delay.
		CGame.Instance.StartCoroutine(PlayShowAnim());
		SoundManager.Instance.playShowMetalPopupSound();
	}
	
	
	void LateUpdate()
	{
		// Models turn about their local Y axis at 15 degrees per second, one full turn every 24
		// seconds; LateUpdate runs after all Update calls of the frame.
		if(vehicle != null)
			vehicle.transform.Rotate(0, Time.deltaTime * 15, 0);
		
		if(weapon != null)
			weapon.transform.Rotate(0, Time.deltaTime * 15, 0);
	}
	
	IEnumerator PlayShowAnim()
	{
		yield return new WaitForSeconds(0.02f);
		ps_bgr.animation.Play("Remeges");
		
		InitOkButtons();
		
		InitBackButton(OnClose);
		yield return 0;
	}
	
	private void InitLabels()
	{
		lbl_buy_now_title.maxHeight = 90; // Kicsit nagyobb ez a felirat.
		
		lbl_buy_now_price.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_buy_now_title.borderColor = Smile.FONT_BORDER_COLOR;
		
		lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_text2.borderColor = Smile.FONT_BORDER_COLOR;
		
		btn_ok.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		
		
		
		lbl_buy_now_title.SetText(Localization.Localize("BUTTON_buy_now"));
		btn_ok.spriteText.SetText(Localization.Localize("BUTTON_ok"));
		
		
		lbl_text.SetText(_text);
		
		// Stays empty when no item was built, so the second line is blank.
		string text2 = "";
		
		if(vehicle != null)
			text2 = vehicle.vParams.Name;
		
		if(weapon != null)
			text2 = weapon.Name;
		
		if(perkItem != null)
			text2 = perkItem.Name;
		
		lbl_text2.SetText(text2.ToUpper());
		// Long names get a smaller font: a 21-character name uses size 40 and a 20-character name
		// uses 50.
		lbl_text2.SetCharacterSize(lbl_text2.GetText().Length > 20 ? 40 : 50);
	}
	
	private void InitVehicle()
	{
		vehicle = Instantiate(CGame.Instance.GetVehiclePrefab(_vehicleId)) as Vehicle;
		// Puts the whole model hierarchy on the layer named EZGUI Layer instead of the prefab's
		// own layers.
		Util.SetLayerRecursive(vehicle.transform, LayerMask.NameToLayer("EZGUI Layer"));
		
		// Because the model is parented to the popup, it moves with the popup and is destroyed
		// along with it.
		vehicle.transform.parent = transform;
		vehicle.transform.localPosition = new Vector3(0, -70, -200);
		vehicle.transform.localScale = new Vector3(65, 65, 65);
		vehicle.transform.eulerAngles = new Vector3(0, -90, 15);
		
		// A kinematic body is not moved by physics, so the model keeps this pose while LateUpdate
		// turns it.
		vehicle.rigidbody.isKinematic = true;
	}
	
	private void InitWeapon()
	{
		weapon = Instantiate(CGame.Instance.GetWeaponPrefab(_weaponId)) as Weapon;
		Util.SetLayerRecursive(weapon.transform, LayerMask.NameToLayer("EZGUI Layer"));
		
		weapon.transform.parent = transform;
		weapon.transform.localPosition = new Vector3(0, -50, -200);
		weapon.transform.localScale = new Vector3(180, 180, 180);
		weapon.transform.eulerAngles = new Vector3(0, -90, 15);
		
		weapon.Init(0);
	}
	
	private void InitPerk()
	{
		// The perk card is not turned by LateUpdate; it sits under ps_bgr, 10 units in front, at
		// 90% scale.
		perkItem = PerkItem.GetPerkItem(_perkId);
		
		perkGUI = Instantiate(p_PerkGUI) as PerkGUI;
		perkGUI.transform.parent = ps_bgr.transform;
		perkGUI.transform.localPosition = new Vector3(0, -10, -10);
		perkGUI.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		perkGUI.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		
		perkGUI.Init(perkItem);
	}
	
	private void InitOkButtons()
	{
		// The same close and buy actions are set as press actions for the base InitOkButtons list,
		// in addition to the pointer delegates added in Init.
		btn_buy.OnPressInput = OnBuy;
		btn_ok.OnPressInput = OnClose;
		
		// A negative _selectedOkButton falls back to index 0, the first entry in the list.
		InitOkButtons(new List<UIButton>{ btn_buy, btn_ok}, _selectedOkButton >= 0 ? _selectedOkButton : 0);
	}
	
	private void OnBtn_OK_Input(ref POINTER_INFO ptr)
	{
		// Only RELEASE and TAP close the popup; every other pointer event is ignored, as is a
		// release that CGame does not enable.
		switch (ptr.evt) {
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
				return;

			OnClose();
			break;
		}
	}
	
	private void OnClose()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.popupLayer.CloseUnlockPopupGUI();
	}
	
	private void OnBtn_Buy_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt) {
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
				return;

			OnBuy();
			break;
		}
	}
	
	
	private void OnBuy()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		// When BuyVehicle returns false, the not-enough-money popup is shown and this popup stays
		// open.
		if(CGame.Instance.player.BuyVehicle(vehicle.vParams.ID, Player.eBuyType.normal))
		{
			CGame.popupLayer.CloseUnlockPopupGUI();
			
			
			// The bought vehicle becomes the selected one, and a running game mode, if any,
			// rebuilds its vehicle.
			CGame.Instance.player.SelectedVehicleID = vehicle.vParams.ID;
			if(Gamelogic.GameMode() != null)
				Gamelogic.GameMode().InitVehicle();
		
			
			// Facebook share.
			eFacebookShareType shareType = eFacebookShareType.BoughtCar + (int) vehicle.vParams.ID;
			
			// The share type is offset from BoughtCar by the vehicle ID's numeric value, so ID
			// value 3 gives BoughtCar + 3. The title wraps the name in the yellow colour tag and
			// switches back to white after it.
			CGame.popupLayer.ShowSharePopupGUI(shareType,
					string.Format(Localization.Localize("SHAREPOPUP_vehiclebuy_title").Replace("{0}", Smile.FONT_COLOR_RESULTS_YELLOW + "{0}[#FFFFFF]"), vehicle.vParams.Name),
					Localization.Localize("SHAREPOPUP_vehiclebuy_fbcaption"),
					string.Format(Localization.Localize("SHAREPOPUP_vehiclebuy_fbmessage"), vehicle.vParams.Name));
		}
		else
		{
			CGame.popupLayer.ShowNotEnoughMoneyGUI();
			// Nem volt elég pénze!
		}
	}

	
	
}
