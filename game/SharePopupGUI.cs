/*
 * Shows a popup offering a Facebook share, with the coin reward for the share type. Init stores
 * the type and texts, fills the labels, wires the pointer delegates and the ok-button list, and
 * maps the back button to OnCancel. Share first checks for internet, then hands the type and texts
 * to PluginHelper and closes the popup; cancel only closes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SharePopupGUI : GUIPopup
{

	public UIButton btn_cancel;
	public UIButton btn_share;
	public SpriteText lbl_text;
	public SpriteText lbl_share_coin;
	public PackedSprite ps_share_coin;

	eFacebookShareType _type;
	string _text;
	string _fbCaption;
	string _fbMessage;

	//--------------------------------------------------------------------------------------------------------------------

	public void Init( eFacebookShareType type, string text, string fbCaption, string fbMessage )
	{
		// Stored before InitLabels, which reads _text and _type.
		_type = type;
		_text = text;
		_fbCaption = fbCaption;
		_fbMessage = fbMessage;

		InitLabels();
		InitButtons();

		BlackGUIBehind();

		SoundManager.Instance.playShowMetalPopupSound();

		InitOkButtons();
		InitBackButton( OnCancel );
	}

	//--------------------------------------------------------------------------------------------------------------------

	void InitLabels()
	{
		btn_cancel.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		btn_share.spriteText.borderColor = Smile.FONT_BORDER_COLOR_FACEBOOK;
		lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_share_coin.borderColor = Smile.FONT_BORDER_COLOR;

		btn_cancel.spriteText.SetText( Localization.Localize("BUTTON_ok") );
		btn_share.spriteText.SetText( Localization.Localize("BUTTON_fb_share") );
		lbl_text.SetText( _text );

		// The reward amount is always written into the label. The coin icon shows only when
		// ServerData.RewardEnabled is true and this type's reward is above zero.
		lbl_share_coin.SetText( Smile.FONT_COLOR_RESULTS_YELLOW + "+" + Player.GetFacebookShareReward(_type) );
		ps_share_coin.gameObject.SetActive( ServerData.RewardEnabled && Player.GetFacebookShareReward(_type) > 0 );
	}

	//--------------------------------------------------------------------------------------------------------------------

	void InitButtons()
	{
		btn_share.AddInputDelegate( OnBtn_Share_Input );
		btn_cancel.AddInputDelegate( OnBtn_Cancel_Input );
	}

	//--------------------------------------------------------------------------------------------------------------------

	void InitOkButtons()
	{
		btn_share.OnPressInput = OnShare;
		btn_cancel.OnPressInput = OnCancel;

		// List order sets the ok-button indices: 0 is share and 1 is cancel. With no earlier
		// choice (_selectedOkButton below 0), share starts selected.
		List<UIButton> listOkButtons = new List<UIButton>();
		listOkButtons.Add( btn_share );
		listOkButtons.Add( btn_cancel );

		InitOkButtons( listOkButtons, _selectedOkButton >= 0 ? _selectedOkButton : 0 );
	}

	//--------------------------------------------------------------------------------------------------------------------

	void OnBtn_Cancel_Input( ref POINTER_INFO ptr )
	{
		switch( ptr.evt )
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			// Pointer RELEASE and TAP both count as a press, unless CGame.IsInputReleaseEnabled
			// rejects the target object.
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
		CGame.popupLayer.CloseSharePopupGUI();
	}

	//--------------------------------------------------------------------------------------------------------------------

	void OnBtn_Share_Input( ref POINTER_INFO ptr )
	{
		switch( ptr.evt )
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			if( !CGame.IsInputReleaseEnabled(ptr.targetObj) )
				return;
			
			OnShare();
			break;
		}
	}

	//--------------------------------------------------------------------------------------------------------------------

	void OnShare()
	{
		SoundManager.Instance.PlayMenuButtonSound();

		// Without internet an info popup appears and this popup stays open.
		if( Application.internetReachability == NetworkReachability.NotReachable )
			CGame.popupLayer.ShowInfoPopupGUI( Localization.Localize("POPUP_no_internet") );
		else
		{
			// The share type is recorded on PluginHelper before the share call. The popup closes
			// as soon as that call returns.
			PluginHelper.LastFacebookCoinType = _type;
			PluginHelper.FacebookShare( _type, _fbCaption, _fbMessage );
			CGame.popupLayer.CloseSharePopupGUI();
		}
	}
}
