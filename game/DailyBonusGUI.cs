/*
 * Shows a five-day daily reward popup and lets the player claim today's cash. Init stores the
 * DailyBonus and sets up the labels, buttons, coin particles and a cash panel. The claim button,
 * its press handler, today's highlight button and the back action all start the OnGetIt coroutine.
 * OnGetIt uses the inherited _inputEnabled flag so that only the first trigger runs. That run
 * plays the coin animation, adds the cash in small steps, logs the claim and closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class DailyBonusGUI : GUIPopup 
{
	public UIButton 	btn_getIt;
	
	public SpriteText 	lbl_value_1;
	public SpriteText 	lbl_value_2;
	public SpriteText 	lbl_value_3;
	public SpriteText 	lbl_value_4;
	public SpriteText 	lbl_value_5;
	
	public SpriteText 	lbl_day_1;
	public SpriteText 	lbl_day_2;
	public SpriteText 	lbl_day_3;
	public SpriteText 	lbl_day_4;
	public SpriteText 	lbl_day_5;
	
	public UIButton 	ps_day1_selected;
	public UIButton 	ps_day2_selected;
	public UIButton 	ps_day3_selected;
	public UIButton 	ps_day4_selected;
	public UIButton 	ps_day5_selected;
		
	public SpriteText 	lbl_title;
	
	DailyBonus _dailyBonus;
	
	public ResultsCoinParticles p_coinParticlesScript;	
	private ResultsCoinParticles coinParticlesScript;
	
	public UserCashInfoGUI 		userCashInfoGUIPrefab;
	private UserCashInfoGUI 	userCashInfoGUI;
	
	/// <summary>
	/// The labels and highlights assume db.ID is between 1 and 5.
	/// </summary>
	public void Init(DailyBonus db) {
		// Must be set before InitLabels, which reads its ID to pick the highlight.
		_dailyBonus = db;
		
		InitLabels();
		InitButtons();
		InitCoinParticles();
		// Must run before PositionThis and InitOkButtons, because both read userCashInfoGUI and
		// PositionThis does not check it for null.
		InitUserCashInfoGUI();
		BlackGUIBehind();
		PositionThis();
		
		InitOkButtons();
		// The back action also claims the reward, so closing the popup this way still grants the
		// cash.
		InitBackButton(() => 
		{ 
			CGame.Instance.StartCoroutine(OnGetIt());
		});
	}
	
	private void InitLabels() {
		lbl_value_1.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_value_2.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_value_3.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_value_4.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_value_5.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_day_1.borderColor = Smile.FONT_BORDER_COLOR_LIGHT;
		lbl_day_2.borderColor = Smile.FONT_BORDER_COLOR_LIGHT;
		lbl_day_3.borderColor = Smile.FONT_BORDER_COLOR_LIGHT;
		lbl_day_4.borderColor = Smile.FONT_BORDER_COLOR_LIGHT;
		lbl_day_5.borderColor = Smile.FONT_BORDER_COLOR_LIGHT;
		btn_getIt.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_title.borderColor = Smile.FONT_BORDER_COLOR;
		
		// Each value comes from a static per-day lookup rather than from _dailyBonus, so all five
		// rewards show whichever day is today.
		lbl_value_1.SetText(Util.FormatCash(DailyBonus.GetDailyBonusByDay(1).RewardCash));
		lbl_value_2.SetText(Util.FormatCash(DailyBonus.GetDailyBonusByDay(2).RewardCash));
		lbl_value_3.SetText(Util.FormatCash(DailyBonus.GetDailyBonusByDay(3).RewardCash));
		lbl_value_4.SetText(Util.FormatCash(DailyBonus.GetDailyBonusByDay(4).RewardCash));
		lbl_value_5.SetText(Util.FormatCash(DailyBonus.GetDailyBonusByDay(5).RewardCash));
		
		// The localized text is a format string that gets the day number as its single argument.
		lbl_day_1.SetText(String.Format(Localization.Localize("DAILYBONUS_day"),1));
		lbl_day_2.SetText(String.Format(Localization.Localize("DAILYBONUS_day"),2));
		lbl_day_3.SetText(String.Format(Localization.Localize("DAILYBONUS_day"),3));
		lbl_day_4.SetText(String.Format(Localization.Localize("DAILYBONUS_day"),4));
		lbl_day_5.SetText(String.Format(Localization.Localize("DAILYBONUS_day"),5));
						
		// Only the highlight for today's day is shown; every other day is hidden.
		ps_day1_selected.gameObject.SetActive( (_dailyBonus.ID == 1) );
		ps_day2_selected.gameObject.SetActive( (_dailyBonus.ID == 2) );
		ps_day3_selected.gameObject.SetActive( (_dailyBonus.ID == 3) );
		ps_day4_selected.gameObject.SetActive( (_dailyBonus.ID == 4) );
		ps_day5_selected.gameObject.SetActive( (_dailyBonus.ID == 5) );
			
		btn_getIt.spriteText.SetText(Localization.Localize("BUTTON_claim_reward"));
		lbl_title.SetText(Localization.Localize("DAILYREWARDS_title"));
	}

	private void InitButtons() {
		btn_getIt.AddInputDelegate(OnBtn_GetIt_Input);
		// Tapping the highlighted day claims the reward, the same as the claim button.
		ps_day1_selected.AddInputDelegate(OnBtn_GetIt_Input);
		ps_day2_selected.AddInputDelegate(OnBtn_GetIt_Input);
		ps_day3_selected.AddInputDelegate(OnBtn_GetIt_Input);
		ps_day4_selected.AddInputDelegate(OnBtn_GetIt_Input);
		ps_day5_selected.AddInputDelegate(OnBtn_GetIt_Input);
	}
	
	private void InitOkButtons() {
		// This is a second path into OnGetIt alongside the input delegate; the _inputEnabled check
		// in OnGetIt makes repeated starts do nothing.
		btn_getIt.OnPressInput = () => { CGame.Instance.StartCoroutine(OnGetIt());  };
		List<UIButton> buttons = new List<UIButton>() {
			btn_getIt,
			userCashInfoGUI != null ? userCashInfoGUI.btn_iap : null,
		};
		// _selectedOkButton is inherited; a negative value falls back to index 0, the claim
		// button.
		InitOkButtons(buttons, _selectedOkButton >= 0 ? _selectedOkButton : 0);
	}
	
	private void InitCoinParticles() {
		coinParticlesScript = Instantiate(p_coinParticlesScript) as ResultsCoinParticles;
		coinParticlesScript.transform.parent = transform;
		// The negative z places the particles in front of the popup.
		coinParticlesScript.transform.localPosition = new Vector3(0,0,-1f);
	}
	
	/// <summary>
	/// Returns null for an ID outside 1 to 5, and OnGetIt would then fail when building the coin
	/// start position.
	/// </summary>
	private SpriteText GetDayLabel() {
		switch(_dailyBonus.ID)
		{
			case 1: return lbl_value_1;
			case 2: return lbl_value_2;
			case 3: return lbl_value_3;
			case 4: return lbl_value_4;
			case 5: return lbl_value_5;
		}
		return null;
	}
	
	private void InitUserCashInfoGUI() {
		userCashInfoGUI = Instantiate(userCashInfoGUIPrefab) as UserCashInfoGUI;
		userCashInfoGUI.transform.parent = transform;
		// PositionThis overwrites this position later in Init.
		userCashInfoGUI.transform.localPosition = new Vector3(450,320,-1f);
		userCashInfoGUI.Init();
	}
	
	public void RefreshUserCashInfoGUI() {
		if(userCashInfoGUI!=null) {
			userCashInfoGUI.Refresh();
		}
	}
	
	public UserCashInfoGUI GetUserCashInfoGUI() {
		return userCashInfoGUI;
	}
	
	private void PositionThis() {
		// For example, a 1280x720 screen gives half sizes 640 and 360, so the panel lands at (460,
		// 310, -1), near the top-right corner.
		float width = GfxSettings.Instance().GetScreenWidth()/2;
		float height = GfxSettings.Instance().GetScreenHeight()/2; 
		userCashInfoGUI.transform.localPosition = new Vector3(width-180,height-50,-1f);
	}
	
	private void OnBtn_GetIt_Input(ref POINTER_INFO ptr) {
		switch(ptr.evt) {
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.TAP:
			// Both release and tap claim, but only if CGame accepts release input for the touched
			// object.
			if(!CGame.IsInputReleaseEnabled(ptr.targetObj))	{return;}
			CGame.Instance.StartCoroutine(OnGetIt());
			break;
		}
	}
	
	private IEnumerator OnGetIt() {
		// The flag is never reset here, so the popup can grant its reward only once.
		if(_inputEnabled) {
			_inputEnabled = false;
			
			SoundManager.Instance.PlayMenuButtonSound();
			
			// The particles fly to the game-wide cash panel, not to this popup's own panel; if
			// that panel is missing the animation is skipped but cash is still granted.
			UserCashInfoGUI ucig = CGame.Instance.GetUserCashInfoGUI();
			float waitForCoins = 0;
			if(ucig!=null){
	    		// The start sits 50 units right of today's value label, pulled 1705 units toward
	    		// the camera, the same depth offset used for the end point.
	    		Vector3 startPos = GetDayLabel().transform.position + Vector3.back*5 + Vector3.right*50 + new Vector3(0, 0, -1700);
				Vector3 endPos = ucig.btn_cash_icon.transform.position + Vector3.back*5 + new Vector3(0, 0, -1700);
		
				// The return value is treated as a duration in seconds and is turned into an
				// absolute end time below.
				waitForCoins = coinParticlesScript.Activate(_dailyBonus.RewardCash, startPos, endPos);
				SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Coin_Spin_Up, true);
			}
		
			// With no particles this still waits at least 0.3 seconds past the cash steps.
			waitForCoins += Time.time+0.3f;

			List<int> cashList = Util.CreateIntList(_dailyBonus.RewardCash);
			int lastCash = 0;
			// Each entry is treated as a running total, so [100, 250, 500] adds 100, 150 and 250,
			// giving the player the last entry in all.
			foreach( int i in cashList ) {
				CGame.Instance.player.Cash += (i-lastCash);
				lastCash = i;
				yield return new WaitForSeconds(0.05f);
			}			
		
			// For example, with an end time of 12.3 and Time.time at 11 after the steps, this
			// waits 1.3 seconds; if the end time has already passed, it waits 0.3 seconds.
			yield return new WaitForSeconds( Mathf.Max(waitForCoins-Time.time, 0.3f) );
			// This runs even when no looping sound was started above.
			SoundManager.Instance.stopSound(SoundManager.eSounds.Ingame_Coin_Spin_Up);
			
			// Logged only after all the cash has been added, carrying the claimed day number.
			PluginManager.analytics.TrackEvent( eEvent.dailyBonusReceived, new Dictionary<string,string>{{"value", _dailyBonus.ID.ToString()}}, false);
			
			// The popup layer closes the popup, so the claim ends with it gone.
			CGame.popupLayer.CloseDailyBonusGUI();
			
		}
	}
}
