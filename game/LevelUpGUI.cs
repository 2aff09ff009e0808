/*
 * Shows the level-up popup for the level the player is reaching, which is the stored Level plus
 * one. It wires the close and share buttons and fills the labels. It also creates a coin-particle
 * effect and a cash display as children of the popup, then plays a show animation. Closing the
 * popup flies coins toward the cash icon and credits the level reward in small steps before asking
 * the popup layer to close it. The order matters: Init must build the cash GUI before PositionThis
 * moves it, and the OK-button list is only set up once the show animation has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelUpGUI : GUIPopup
{
	public UIButton btn_close;
	public UIButton btn_share;
	
	public PackedSprite ps_bgr;
	public SpriteText lbl_level_nbr;
	public SpriteText lbl_scoremultiplier_nbr;
	public SpriteText lbl_scoremultiplier_nbr_shadow;
	public SpriteText lbl_reward_cash_value;
	public SpriteText lbl_reward_cash_value_shadow;
	public SpriteText lbl_keys;
	public SpriteText lbl_continue;
	public SpriteText lbl_levelup;
	public SpriteText lbl_level_score_bonus;
	public SpriteText lbl_level_reward;
	public SpriteText lbl_share_levelup_coin;
	public PackedSprite ps_share_levelup_coin;

	public Animation anim;
	
	// particles
    public ResultsCoinParticles p_coinParticlesScript;
    /// <summary>
    /// The live copy cloned from p_coinParticlesScript in InitCoinParticles; OnClose drives it.
    /// </summary>
    ResultsCoinParticles coinParticlesScript;

	public UserCashInfoGUI userCashInfoGUIPrefab;
	private UserCashInfoGUI userCashInfoGUI;

    /// <summary>
    /// True only while OnClose is crediting coins and waiting for the particles.
    /// </summary>
    public bool isCoinParticle;
	
	public void Init()
	{
		InitButtons();
		InitLabels();
		InitCoinParticles();
		InitUserCashInfoGUI();
		PositionThis();
		BlackGUIBehind();
		// The coroutine runs on CGame.Instance, so it keeps running even if this popup is
		// destroyed.
		CGame.Instance.StartCoroutine(PlayAnim());
		SoundManager.Instance.PauseIngameMusic();
		if(CGame.Instance.player.IsVoiceEnabled)
			audio.Play();
		// The review prompt is requested on every level-up once the stored Level exceeds 2.
		if (CGame.Instance.player.Level > 2)
			PluginManager.core.AskForReview(0, 0f, 1f, Localization.Localize("RATENOW_TITLE"), Localization.Localize("RATENOW_MESSAGE"));
		// Reports the new level: stored Level 4 sends "5".
		PluginManager.analytics.TrackEvent(eEvent.LevelUp, new Dictionary<string, string>() { { "value", (CGame.Instance.player.Level+1).ToString() } }, false);
		
		// The music restarts after 4 seconds, whether or not the popup is still open.
		Util.CallWithDelay(4f, () => 
		{
			SoundManager.Instance.PlayMusics(Application.loadedLevel);
		});
	}
	
    private IEnumerator PlayAnim()
    {
		anim.Play("LevelUpGUIShow");
        yield return new WaitForSeconds(0.5f);
		// After the half-second wait the popup may already be gone, so the animation is rechecked.
		if (anim != null)
			anim.Play("LevelUpGUI");

        // OK buttons and the back action are bound only after the intro, so they cannot trigger a
        // close mid-animation.
        InitOkButtons();

		InitBackButton(() =>
   		{
			CGame.Instance.StartCoroutine(OnClose());				
	   	});
    }
	
	private void InitButtons()
	{
		btn_close.AddInputDelegate(OnBtn_Close_Input);
		btn_share.AddInputDelegate(OnBtn_Share_Input);
		
		// The coin badge beside the share button shows only when sharing pays a reward above zero.
		ps_share_levelup_coin.gameObject.SetActive(Player.GetFacebookShareReward(eFacebookShareType.levelUp) > 0);
	}
	
	private void InitLabels()
	{
		lbl_keys.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_continue.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_level_nbr.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_scoremultiplier_nbr.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_reward_cash_value.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_share_levelup_coin.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_levelup.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_level_score_bonus.borderColor = Smile.FONT_BORDER_COLOR_LIGHT;
		lbl_level_reward.borderColor = Smile.FONT_BORDER_COLOR_LIGHT;
		btn_share.spriteText.borderColor = Smile.FONT_BORDER_COLOR_FACEBOOK;
		
		lbl_keys.SetText("[#FFFF00]" + Localization.Localize("LEVELUP_keys"));
		lbl_continue.SetText(Localization.Localize("LEVELUP_continue"));
		lbl_level_nbr.SetText("" + (CGame.Instance.player.Level + 1));
		// Multiplication binds before string concatenation, so the product is printed. With stored
		// Level 4, it shows "+" then 5 × SCORE_MULTIPLIER then "%".
		lbl_scoremultiplier_nbr.SetText("+" + (CGame.Instance.player.Level + 1) * Player.SCORE_MULTIPLIER + "%");
		lbl_reward_cash_value.SetText(Util.FormatCash(Player.GetRewardCoinOnLevel(CGame.Instance.player.Level + 1)));
		lbl_share_levelup_coin.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + "+" + Player.GetFacebookShareReward(eFacebookShareType.levelUp));
		lbl_levelup.SetText(Localization.Localize("LEVELUP_title"));
		lbl_level_score_bonus.SetText(Localization.Localize("LEVELUP_scoremultiplier"));
		lbl_level_reward.SetText(Localization.Localize("LEVELUP_reward"));
		btn_share.spriteText.SetText(Localization.Localize("BUTTON_fb_share"));
		
		if(!CGame.HasEnergySystem)
			lbl_keys.gameObject.SetActive(false);
	}
	
	private void InitOkButtons()
	{
		btn_close.OnPressInput = () => {CGame.Instance.StartCoroutine(OnClose());};
		btn_share.OnPressInput = OnShare;
		
		List<UIButton> oKbuttonList = new List<UIButton>()
			{
				btn_close, 
				btn_share,
				userCashInfoGUI != null ? userCashInfoGUI.btn_iap : null
			};
			
		// A negative saved selection falls back to the first button.
		InitOkButtons(oKbuttonList, _selectedOkButton >= 0 ? _selectedOkButton : 0);
	}
	
    private void InitCoinParticles()
    {
        coinParticlesScript = Instantiate(p_coinParticlesScript) as ResultsCoinParticles;
        coinParticlesScript.transform.parent = this.transform;
        coinParticlesScript.transform.localPosition = new Vector3(0, 0, -1);
        
    }
    
	// user cash info GUI
	private void InitUserCashInfoGUI()
	{
		userCashInfoGUI = Instantiate(userCashInfoGUIPrefab) as UserCashInfoGUI;
		userCashInfoGUI.transform.parent = this.transform;
		userCashInfoGUI.transform.localPosition = new Vector3(450, 320, -1);
		userCashInfoGUI.Init();
	}
	
	public void RefreshUserCashInfoGUI()
	{
		if(userCashInfoGUI != null)
		{
			userCashInfoGUI.Refresh();
		}
	}
	
	public UserCashInfoGUI GetUserCashInfoGUI()
	{
		return userCashInfoGUI;
	}
	
	private void PositionThis()
	{
		float width = GfxSettings.Instance().GetScreenWidth() / 2f;
		float height = GfxSettings.Instance().GetScreenHeight() / 2f;
		
		// Anchors the cash display near the top-right, replacing the position set during creation.
		// With a 1280×720 screen, the halves are 640 and 360, giving local (460, 310).
		userCashInfoGUI.transform.localPosition = new Vector3(width - 180 , height - 50, -1);
	}

	private void OnBtn_Share_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP :
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				if(!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
				OnShare();
				break;
		}
	}
	
	private void OnShare()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		if(Application.internetReachability == NetworkReachability.NotReachable)
			CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_no_internet"));
		else
		{
			PluginHelper.LastFacebookCoinType = eFacebookShareType.levelUp;			
			PluginHelper.FacebookShare(eFacebookShareType.levelUp,Localization.Localize("LEVELUP_share_caption"), string.Format(Localization.Localize("LEVELUP_share_message"), CGame.Instance.player.Level + 1));
			// Hiding the button after a share attempt lets each popup share at most once.
			btn_share.gameObject.SetActive(false);
		}
	}
	
	private void OnBtn_Close_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP :
			case POINTER_INFO.INPUT_EVENT.RELEASE:			
				CGame.Instance.StartCoroutine(OnClose());			
				break;
		}
	}

    IEnumerator OnClose()
	{
		// The first close clears _inputEnabled, so repeated taps or back presses skip the whole
		// body.
		if(_inputEnabled)
		{	
			_inputEnabled = false;	
            isCoinParticle = true;                       
            // Coins fly toward the game-wide cash GUI from CGame, not the popup's own copy.
            UserCashInfoGUI ucig = CGame.Instance.GetUserCashInfoGUI();			
            float waitForCoins = 0;    
            if (ucig != null)
			{
                Vector3 startPos = lbl_reward_cash_value.transform.position + Vector3.back * 5 + Vector3.right * 50 + new Vector3(0f, 0f, -1700);
				Vector3 endPos = ucig.btn_cash_icon.transform.position + Vector3.back * 5 + new Vector3(0f,0f,-1700);
				// Activate returns a duration; if there is no cash GUI, it stays 0.
				waitForCoins = coinParticlesScript.Activate(Player.GetRewardCoinOnLevel(CGame.Instance.player.Level+1), startPos, endPos);
				SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Coin_Spin_Up, true);
            }
            // Converts the duration into an absolute deadline, 0.3 seconds past the particle time.
            waitForCoins += Time.time + 0.3f;

            // Cash is added as differences between successive list values, so the total credited
            // equals the last value. For example, [10, 25, 40] adds 10, 15 and 15 in steps 0.05
            // seconds apart.
            List<int> cashList = Util.CreateIntList(Player.GetRewardCoinOnLevel(CGame.Instance.player.Level + 1));
            int lastCash = 0;
            foreach(int i in cashList)
            {
                CGame.Instance.player.Cash += (i - lastCash);
                lastCash = i;
                yield return new WaitForSeconds(0.05f);
            }

			// Waits only for whatever particle time is still left after the crediting loop, never
			// a negative time.
			yield return new WaitForSeconds(Mathf.Max(waitForCoins - Time.time, 0f));

            SoundManager.Instance.stopSound(SoundManager.eSounds.Ingame_Coin_Spin_Up);	
            isCoinParticle = false;
            CGame.popupLayer.CloseLevelUpGUI();
        }
    }
}
