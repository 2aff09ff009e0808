/*
 * Shows a discounted offer for a vehicle or weapon with a spinning 3D model, and buys a vehicle on
 * confirmation. Init records the IDs and buy type and builds the model under go_3Dparent. It then
 * wires the buttons, fills the labels from the built model, and starts a coroutine that plays the
 * background animation and only afterwards sets up the ok-button list and back button. LateUpdate
 * spins whichever model exists. A successful purchase selects the vehicle, closes this popup and
 * opens the share popup for it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpecialOfferPopupGUI : GUIPopup
{

	public PackedSprite ps_bgr;
	public UIButton btn_buynow;
	public UIButton btn_cancel;
	public SpriteText lbl_title;
	public SpriteText lbl_text;
	public GameObject go_3Dparent;
	public SpriteText lbl_value;
	public SpriteText lbl_original_title;
	public SpriteText lbl_original_value;
	public SpriteText lbl_buy_now_title;

	Vehicle.eVehicleID _vehicleId;
	Weapon.eWeaponID _weaponId;
	Vehicle vehicle;
	Weapon weapon;
	Player.eBuyType _buyType;

	//--------------------------------------------------------------------------------------------------------------------

	public void Init( Vehicle.eVehicleID vId, Weapon.eWeaponID wId, Player.eBuyType buyType )
	{
		// Resets the global shader vector _QOffset to zero for every material that reads it.
		Shader.SetGlobalVector( "_QOffset", new Vector4( 0.0f, 0.0f, 0.0f, 0.0f ) );
		_vehicleId = vId;
		_weaponId = wId;
		_buyType = buyType;

		// A vehicle ID wins over a weapon ID. With both None no model is built, and the item text
		// and prices are not set.
		if( vId != Vehicle.eVehicleID.None )
			InitVehicle();
		else
		if( wId != Weapon.eWeaponID.None )
			InitWeapon();

		// Models are built first because InitLabels reads the vehicle field to choose its text.
		InitButtons();
		InitLabels();

		BlackGUIBehind();

		// The coroutine runs on CGame.Instance rather than on this popup, so deactivating this
		// object does not stop it.
		CGame.Instance.StartCoroutine( PlayShowAnim() );

		SoundManager.Instance.playShowMetalPopupSound();
	}

	//--------------------------------------------------------------------------------------------------------------------

	void LateUpdate()
	{
		// Turns 15 degrees per second about Y, independent of frame rate through deltaTime, so a
		// full turn takes 24 seconds.
		if( vehicle != null )
			vehicle.transform.Rotate( 0.0f, Time.deltaTime * 15.0f, 0.0f );

		if( weapon != null )
			weapon.transform.Rotate( 0.0f, Time.deltaTime * 15.0f, 0.0f );
	}

	//--------------------------------------------------------------------------------------------------------------------

	IEnumerator PlayShowAnim()
	{
		// The ok-button list and back button are set up only after this 0.02 second wait and the
		// animation start. The pointer delegates from InitButtons already work before then.
		yield return new WaitForSeconds( 0.02f );
		ps_bgr.animation.Play( "Remeges" );

		InitOkButtons();
		InitBackButton( OnCancel );
		yield return 0;
	}

	//--------------------------------------------------------------------------------------------------------------------

	void InitButtons()
	{
		btn_buynow.AddInputDelegate( OnBtn_BuyNow_Input );
		btn_cancel.AddInputDelegate( OnBtn_Cancel_Input );
	}

	//--------------------------------------------------------------------------------------------------------------------

	void InitLabels()
	{
		lbl_buy_now_title.maxHeight = 90;

		lbl_buy_now_title.borderColor = Smile.FONT_BORDER_COLOR;
		btn_cancel.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_title.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_original_title.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_value.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_original_value.borderColor = Smile.FONT_BORDER_COLOR;

		lbl_buy_now_title.SetText( Localization.Localize("BUTTON_buy_now") );
		btn_cancel.spriteText.SetText( Localization.Localize("BUTTON_cancel") );
		lbl_title.SetText( Localization.Localize("SPECIALOFFER_title") );
		lbl_original_title.SetText( Localization.Localize("SPECIALOFFER_original_title") + ":" );

		if( vehicle != null )
		{
			// The localized {0} is widened to a colour prefix, the name slot and [#FFFFFF].
			// string.Format therefore puts the vehicle name in the highlight colour and switches
			// back to white after it, and the whole line is then upper-cased.
			lbl_text.SetText( string.Format(Localization.Localize("SPECIALOFFER_vehicle_text").Replace("{0}", Smile.FONT_COLOR_RESULTS_YELLOW+"{0}[#FFFFFF]"), vehicle.vParams.Name).ToUpper() );

			// unlock_and_buy quotes twice the list price and buy quotes the list price. Each offer
			// value is that amount times Player.SPECIAL_OFFER_VALUE, truncated to int. A price of
			// 1000 shows an original of 2000 for unlock_and_buy and 1000 for buy. Other buy types
			// leave both value labels unset.
			if( _buyType == Player.eBuyType.special_offer_unlock_and_buy )
			{
				lbl_value.SetText( Smile.FONT_COLOR_RESULTS_YELLOW+Util.FormatCash((int)(Vehicle.vehicleParams[_vehicleId].price*2*Player.SPECIAL_OFFER_VALUE)) );
				lbl_original_value.SetText( Smile.FONT_COLOR_RESULTS_YELLOW+Util.FormatCash(Vehicle.vehicleParams[_vehicleId].price*2) );
			}
			else
			if( _buyType == Player.eBuyType.special_offer_buy )
			{
				lbl_value.SetText( Smile.FONT_COLOR_RESULTS_YELLOW+Util.FormatCash((int)(Vehicle.vehicleParams[_vehicleId].price*Player.SPECIAL_OFFER_VALUE)) );
				lbl_original_value.SetText( Smile.FONT_COLOR_RESULTS_YELLOW+Util.FormatCash(Vehicle.vehicleParams[_vehicleId].price) );
			}
		}
		else
		if( weapon != null )
		{
		}
	}

	//--------------------------------------------------------------------------------------------------------------------

	void InitVehicle()
	{
		vehicle = Instantiate( CGame.Instance.GetVehiclePrefab(_vehicleId) ) as Vehicle;
		// Kinematic, so physics does not move the display model.
		vehicle.rigidbody.isKinematic = true;
		Util.SetLayerRecursive( vehicle.transform, LayerMask.NameToLayer("EZGUI Layer") );

		// Parented before scale and position so both are local to go_3Dparent; eulerAngles is set
		// in world space.
		vehicle.transform.parent = go_3Dparent.transform;
		vehicle.transform.localScale = new Vector3( 65, 65, 65 );
		vehicle.transform.eulerAngles = new Vector3( 0, -90, 15 );
		vehicle.InitInGarage();
		vehicle.transform.localPosition = new Vector3( 0, 35, -200 );
	}

	void InitWeapon()
	{
		weapon = Instantiate( CGame.Instance.GetWeaponPrefab(_weaponId) ) as Weapon;
		Util.SetLayerRecursive( weapon.transform, LayerMask.NameToLayer("EZGUI Layer") );
		
		weapon.transform.parent = go_3Dparent.transform;
		weapon.transform.localPosition = new Vector3( -150, -30, -200 );
		weapon.transform.localScale = new Vector3( 150, 150, 150 );
		weapon.transform.eulerAngles = new Vector3( 0, -90, 15 );
		weapon.Init( 0 );
	}

	//--------------------------------------------------------------------------------------------------------------------

	void InitOkButtons()
	{
		btn_buynow.OnPressInput = OnBuyNow;
		btn_cancel.OnPressInput = OnCancel;
		
		List<UIButton> listOkButtons = new List<UIButton>();
		listOkButtons.Add( btn_buynow );
		listOkButtons.Add( btn_cancel );
		
		// Buy now is index 0 and cancel is 1, so with no earlier choice buy now starts selected.
		InitOkButtons( listOkButtons, _selectedOkButton >= 0 ? _selectedOkButton : 0 );
	}

	//--------------------------------------------------------------------------------------------------------------------

	void OnBtn_BuyNow_Input( ref POINTER_INFO ptr )
	{
		switch( ptr.evt )
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			if( !CGame.IsInputReleaseEnabled(ptr.targetObj) )
				return;
			
			OnBuyNow();

			break;
		}
	}

	//--------------------------------------------------------------------------------------------------------------------

	void OnBuyNow()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		// Buys only when a vehicle ID is set and the player does not already own it. Otherwise
		// only the button sound plays and the popup stays open.
		if( _vehicleId != Vehicle.eVehicleID.None && !CGame.Instance.player.HasVehicle(_vehicleId) )
		{
			if( CGame.Instance.player.BuyVehicle( _vehicleId, _buyType ) )
			{
				CGame.Instance.player.SelectedVehicleID = _vehicleId;
				CGame.popupLayer.CloseSpecialOfferPopupGUI();
				// Share types are offset by one from vehicle IDs: the vehicle whose enum value is
				// 0 maps to share type 1.
				eFacebookShareType fbType = (eFacebookShareType)(1+(int)_vehicleId);
				CGame.popupLayer.ShowSharePopupGUI( fbType,
				                                   string.Format(Localization.Localize("SHAREPOPUP_vehiclebuy_title").Replace("{0}", Smile.FONT_COLOR_RESULTS_YELLOW+"{0}[#FFFFFF]"), Vehicle.vehicleParams[_vehicleId].Name),
				                                   Localization.Localize("SHAREPOPUP_vehiclebuy_fbcaption"),
				                                   string.Format(Localization.Localize("SHAREPOPUP_vehiclebuy_fbmessage"), Vehicle.vehicleParams[_vehicleId].Name) );
			}
			else
			{
				// After a failed BuyVehicle this offer popup stays open.
				CGame.popupLayer.ShowNotEnoughMoneyGUI();
			}
		}
	}

	//--------------------------------------------------------------------------------------------------------------------

	void OnBtn_Cancel_Input( ref POINTER_INFO ptr )
	{
		switch( ptr.evt )
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			if( !CGame.IsInputReleaseEnabled(ptr.targetObj) )
				return;
			
			OnCancel();
			break;
		}
	}

	//--------------------------------------------------------------------------------------------------------------------

	void OnCancel()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.popupLayer.CloseSpecialOfferPopupGUI();
	}
}
