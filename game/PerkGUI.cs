/*
 * Shows one perk as a selectable tile and lets the player take or return it with cash. Init
 * settles any selection already stored on the player and then calls ReInit. ReInit derives the
 * enabled and selected flags from the player's level, IAP unlock and selected IDs, and the three
 * Init helpers redraw the buttons, labels and perk picture from those flags. Tapping the active
 * button toggles the perk in the player's selected list, moves its cost out of or back into Cash,
 * and asks the menu layer to refresh.
 */
using UnityEngine;

public class PerkGUI : MonoBehaviour
{
	public UIButton btn_bgr;
	public UIButton btn_bgr_inactive;
	public SpriteText lbl_cash;
	public SpriteText lbl_level;
	public PackedSprite ps_cashicon;

	public PackedSprite ps_instant_beast;
	public PackedSprite ps_ammo_boost;
	public PackedSprite ps_morepowerups;
	public PackedSprite ps_rage;
	public PackedSprite ps_keep_combo;

	/// <summary>
	/// Set by ReInit from the player's state; InitButtons reads both flags, so they must be set
	/// before it runs.
	/// </summary>
	bool _enabled;
	bool _selected;
	PerkItem _perkItem;

	//--------------------------------------------------------------------------------------------------------------------

	void Start()
	{
		btn_bgr.AddInputDelegate( OnBtn_Bgr_Input );
		btn_bgr_inactive.AddInputDelegate( OnBtn_BgrInactive_Input );

		btn_bgr.OnPressInput = OnBgr;
	}

	//--------------------------------------------------------------------------------------------------------------------

	public void Init( PerkItem perkItem )
	{
		PluginManager.ads.ShowFullscreenAd( "on_perks_screen" );

		_perkItem = perkItem;

		// A perk already in the selected list is charged again here. It stays selected only with
		// both the required level and enough cash, and the IAP unlock flag plays no part.
		// Otherwise it is dropped without charge: with cost 200 and Cash 150, the ID is removed
		// and Cash stays 150.
		if( CGame.Instance.player.selectedPerkItemIds.Contains(_perkItem.ID) )
		{
			if( CGame.Instance.player.Level >= _perkItem.RequiredLevel &&
			    CGame.Instance.player.Cash >= _perkItem.Cash )
			{
				CGame.Instance.player.Cash -= _perkItem.Cash;
			}
			else
				CGame.Instance.player.selectedPerkItemIds.Remove( _perkItem.ID );
		}

		ReInit();
	}

	//--------------------------------------------------------------------------------------------------------------------

	void InitButtons()
	{
		// Enabled tiles show the clickable button, the cost and the cash icon; tiles below the
		// level show the inactive button and the level label instead.
		btn_bgr.gameObject.SetActive( _enabled );
		ps_cashicon.gameObject.SetActive( _enabled );
		lbl_cash.gameObject.SetActive( _enabled );
		btn_bgr_inactive.gameObject.SetActive( !_enabled );
		lbl_level.gameObject.SetActive( !_enabled );

		// Green marks a perk that is both enabled and selected; every other state resets to white.
		btn_bgr.Color = _enabled && _selected ? new Color(0, 1, 0, 1) : new Color(1,1,1,1);
	}

	//--------------------------------------------------------------------------------------------------------------------

	void InitLabels()
	{
		lbl_cash.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_level.borderColor = Smile.FONT_BORDER_COLOR;

		lbl_cash.SetText( Smile.FONT_COLOR_RESULTS_YELLOW + "" + _perkItem.Cash );
		lbl_level.SetText( string.Format(Localization.Localize("PERKGUI_level"), _perkItem.RequiredLevel) );
	}

	//--------------------------------------------------------------------------------------------------------------------

	void InitPics()
	{
		// All five pictures are hidden first so a reused tile keeps no earlier picture; an ID
		// matching no case leaves all of them hidden.
		ps_instant_beast.gameObject.SetActive( false );
		ps_ammo_boost.gameObject.SetActive( false );
		ps_morepowerups.gameObject.SetActive( false );
		ps_rage.gameObject.SetActive( false );
		ps_keep_combo.gameObject.SetActive( false );

		switch( _perkItem.ID )
		{
		case PerkItem.eID.instant_beast_mode:
			ps_instant_beast.gameObject.SetActive( true );
			break;
		case PerkItem.eID.ammo_boost:
			ps_ammo_boost.gameObject.SetActive( true );
			break;
		case PerkItem.eID.more_powerups:
			ps_morepowerups.gameObject.SetActive( true );
			break;
		case PerkItem.eID.rage:
			ps_rage.gameObject.SetActive( true );
			break;
		case PerkItem.eID.keep_combo:
			ps_keep_combo.gameObject.SetActive( true );
			break;
		}
	}

	//--------------------------------------------------------------------------------------------------------------------

	public void ReInit()
	{
		// Enabled once the level is reached or the all-items IAP is owned; being public, this can
		// be called again to redraw after player state changes.
		_enabled = CGame.Instance.player.Level >= _perkItem.RequiredLevel || CGame.Instance.player.Has_IAP_UnlockedAllItem;
		_selected = CGame.Instance.player.selectedPerkItemIds.Contains( _perkItem.ID );

		InitButtons();
		InitLabels();
		InitPics();
	}

	//--------------------------------------------------------------------------------------------------------------------

	void OnBtn_Bgr_Input( ref POINTER_INFO ptr )
	{
		switch( ptr.evt )
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			if( !CGame.IsInputReleaseEnabled(ptr.targetObj) )
				return;

			OnBgr();

			break;
		}
	}

	//--------------------------------------------------------------------------------------------------------------------

	void OnBgr()
	{
		SoundManager.Instance.PlaySound( SoundManager.eSounds.Menu_Button, false );

		// Works as a toggle with refund. Deselecting returns the cost, selecting charges it when
		// affordable, and otherwise the not-enough-money popup appears with nothing changed. With
		// Cash 500 and cost 200, select leaves 300 and deselect brings back 500.
		if( CGame.Instance.player.selectedPerkItemIds.Contains(_perkItem.ID) )
		{
			CGame.Instance.player.selectedPerkItemIds.Remove( _perkItem.ID );
			CGame.Instance.player.Cash += _perkItem.Cash;
		}
		else
		if( CGame.Instance.player.Cash >= _perkItem.Cash )
		{
			CGame.Instance.player.selectedPerkItemIds.Add( _perkItem.ID );
			CGame.Instance.player.Cash -= _perkItem.Cash;
		}
		else
			CGame.popupLayer.ShowNotEnoughMoneyGUI();

		// Runs in all three branches, including the failed purchase.
		CGame.menuLayer.ReInitStartGameModeGUI();
	}

	//--------------------------------------------------------------------------------------------------------------------

	void OnBtn_BgrInactive_Input( ref POINTER_INFO ptr )
	{
		switch( ptr.evt )
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			break;
		}
	}
}
