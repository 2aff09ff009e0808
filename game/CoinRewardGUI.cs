/*
 * Shows a reward popup that pays out coins with an animation: Init stores the message and amount,
 * builds the labels, spawns a cash display and a coin particle effect as children, and dims the
 * scene. OK, tap and back all start OnGetIt, which flies particles from the coin label to the cash
 * icon, adds the reward to the player's cash in small steps, waits for the particles and closes
 * the popup.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CoinRewardGUI : GUIPopup 
{
	public PackedSprite ps_bgr;
	
	public UIButton 	btn_ok;
	
	public SpriteText 	lbl_text;
	public SpriteText 	lbl_coins;
	
	public UserCashInfoGUI 		userCashInfoGUIPrefab;
	private UserCashInfoGUI 	userCashInfoGUI;
	
	public ResultsCoinParticles p_coinParticlesScript;	
	private ResultsCoinParticles coinParticlesScript;
	
	string _text;
	int _rewardCoins;
	
	public void Init(string text, int coins) {
		_text = text;
		_rewardCoins = coins;
				
		InitButtons();
		InitLabels();
		InitUserCashInfoGUI();
		InitCoinParticles();
		
		BlackGUIBehind();
		// Must follow InitUserCashInfoGUI because it moves that instance; it replaces the fixed
		// (450, 320) offset with one near the top-right corner, so a 1280x720 screen gives (460,
		// 310, -1).
		PositionThis();
		
		CGame.Instance.StartCoroutine(PlayShowAnim());
		
		SoundManager.Instance.playShowMetalPopupSound();
	}

	private IEnumerator PlayShowAnim() {
		yield return new WaitForSeconds(0.02f);
		ps_bgr.animation.Play("Remeges");

		InitOkButtons();
		InitBackButton(() => 
		{ 
			CGame.Instance.StartCoroutine(OnGetIt());
		});
		
		yield return 0;
	}
	
	private void InitButtons() {
		btn_ok.AddInputDelegate(OnBtn_Ok_Input);
	}
		
	private void InitLabels() {
		lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_coins.borderColor = Smile.FONT_BORDER_COLOR;
		btn_ok.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		
		lbl_text.SetText(_text);
		lbl_coins.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + Util.FormatCash(_rewardCoins));
		btn_ok.spriteText.SetText(Localization.Localize("BUTTON_ok"));
	}
	
	private void InitOkButtons() {
		btn_ok.OnPressInput = () => { CGame.Instance.StartCoroutine(OnGetIt());  };
		// The cash display's IAP button is the second selectable entry, or null when there is no
		// display.
		List<UIButton> buttons = new List<UIButton>() {
			btn_ok,
			userCashInfoGUI != null ? userCashInfoGUI.btn_iap : null,
		};
		InitOkButtons(buttons, _selectedOkButton >= 0 ? _selectedOkButton : 0);
	}
	
	private void InitCoinParticles() {
		coinParticlesScript = Instantiate(p_coinParticlesScript) as ResultsCoinParticles;
		coinParticlesScript.transform.parent = transform;
		coinParticlesScript.transform.localPosition = new Vector3(0,0,-1f);
	}
	
	private void InitUserCashInfoGUI() {
		userCashInfoGUI = Instantiate(userCashInfoGUIPrefab) as UserCashInfoGUI;
		userCashInfoGUI.transform.parent = transform;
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
		float width = GfxSettings.Instance().GetScreenWidth()/2;
		float height = GfxSettings.Instance().GetScreenHeight()/2; 
		userCashInfoGUI.transform.localPosition = new Vector3(width-180,height-50,-1f);
	}

	private void OnBtn_Ok_Input(ref POINTER_INFO ptr) {
		switch(ptr.evt) {
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.TAP:
			if(!CGame.IsInputReleaseEnabled(ptr.targetObj))	{return;}
			CGame.Instance.StartCoroutine(OnGetIt());
			break;
		}
	}
		
	private IEnumerator OnGetIt() {
		// _inputEnabled is cleared on the first trigger, so further presses or back during the
		// payout do nothing.
		if(_inputEnabled) {
			_inputEnabled = false;
			
			SoundManager.Instance.PlayMenuButtonSound();
				
    		// Vector3.back is (0, 0, -1), so the start point is the coin label shifted by (50, 0,
    		// -1705).
    		Vector3 startPos = lbl_coins.transform.position + Vector3.back*5 + Vector3.right*50 + new Vector3(0, 0, -1700); 				
			Vector3 endPos = userCashInfoGUI.btn_cash_icon.transform.position + Vector3.back*5; 
	
			float waitForCoins = coinParticlesScript.Activate(_rewardCoins, startPos, endPos);
			SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Coin_Spin_Up, true);
		
			// Activate returns a duration; adding Time.time plus 0.3 turns it into an absolute
			// deadline.
			waitForCoins += Time.time+0.3f;

			List<int> cashList = Util.CreateIntList(_rewardCoins);
			int lastCash = 0;
			// List values are treated as running totals and only the difference from the previous
			// one is added, so [10, 40, 100] adds 10, 30 and 60, 0.05 seconds apart, for 100 in
			// all.
			foreach( int i in cashList ) {
				CGame.Instance.player.Cash += (i-lastCash);
				lastCash = i;
				yield return new WaitForSeconds(0.05f);
			}			
		
			// Waits out whatever is left of the particle deadline, but at least 0.3 seconds,
			// before stopping the looping coin sound and closing.
			yield return new WaitForSeconds( Mathf.Max(waitForCoins-Time.time, 0.3f) );
			SoundManager.Instance.stopSound(SoundManager.eSounds.Ingame_Coin_Spin_Up);
						
			CGame.popupLayer.CloseCoinRewardGUI();
		}
	}
}
