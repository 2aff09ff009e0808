/*
 * Shows the end-of-run results screen with its staged reveal. Init fills the labels from the run's
 * Results and the player's bests, and wires the buttons. It then creates the cash and energy
 * panels, sets a blurred background, positions the corner elements and starts PlayShowAnim on
 * CGame's instance. The coroutine hides everything and reveals the level, the mission panel, the
 * stats, record badges with share buttons, and finally more-games and continue. A mouse-up sets
 * _isSkipAnimation, which drops the remaining timed waits and silences PlayRemeges. Only when the
 * reveal finishes are the OK and back buttons wired; continue hands the same Results on to the
 * next results screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Results1GUI : GUIMenu
{
	public UIButton btn_bgr;

	public Renderer bgr;

	public SpriteText lbl_level;

	public UIButton btn_continue;

	public UIButton btn_moregames;

	public UIButton btn_share_combo;

	public UIButton btn_share_kills;

	public UIButton btn_share_distance;

	public SpriteText lbl_share_combo_coin;

	public SpriteText lbl_share_kills_coin;

	public SpriteText lbl_share_distance_coin;

	public GameObject go_stats;

	public SpriteText lbl_distance;

	public SpriteText lbl_distance_value;

	public SpriteText lbl_distance_value_best;

	public SpriteText lbl_kills;

	public SpriteText lbl_kills_value;

	public SpriteText lbl_kills_value_best;

	public SpriteText lbl_comboMax;

	public SpriteText lbl_comboMax_value;

	public SpriteText lbl_comboMax_value_best;

	public SpriteText lbl_stats_title;

	public SpriteText lbl_best_title;

	public SpriteText lbl_current_title;

	public PackedSprite ps_new_record_distance;

	public PackedSprite ps_new_record_kills;

	public PackedSprite ps_new_record_combo;

	public PackedSprite ps_share_distance_coin;

	public PackedSprite ps_share_kills_coin;

	public PackedSprite ps_share_combo_coin;

	public UserCashInfoGUI userCashInfoGUIPrefab;

	private UserCashInfoGUI userCashInfoGUI;

	public MissionInfoGUI missionInfoGUIPrefab;

	private MissionInfoGUI missionInfoGUI;

	public EnergiePanelGUI p_EnergiePanelGUI;

	private EnergiePanelGUI energiePanelGUI;

	private Results _results;

	/// <summary>
	/// Set by the first mouse-up in Update or at the end of PlayShowAnim; once true, it stays true
	/// for the life of this screen.
	/// </summary>
	private bool _isSkipAnimation;

	/// <summary>
	/// The call order matters: the labels read _results, so it must be assigned first. PositionThis
	/// moves userCashInfoGUI and energiePanelGUI, so those panels must already exist.
	/// </summary>
	public void Init(Results r)
	{
		_results = r;

		InitLabels();
		InitButtons();
		InitUserCashInfoGUI();
		InitEnergiePanelGUI();
		InitBackground();

		PositionThis();

		CGame.Instance.StartCoroutine(PlayShowAnim());
	}

	/// <summary>
	/// Only the first mouse-up before the reveal ends has an effect: it plays one last Remeges
	/// shot, then sets the skip flag so the coroutine stops waiting.
	/// </summary>
	private void Update()
	{
		if (!_isSkipAnimation)
		{
			if (Input.GetMouseButtonUp(0))
			{
				PlayRemeges();
				_isSkipAnimation = true;
			}
		}
	}

	/// <summary>
	/// The whole reveal runs at most once per Init. Each timed wait is checked against the skip
	/// flag at that point, so a tap mid-reveal makes the remaining steps run in the same frame. The
	/// exceptions are the mission panel and its per-frame polling.
	/// </summary>
	private IEnumerator PlayShowAnim()
	{
		// Pre state

		lbl_level.gameObject.SetActive(false);

		btn_continue.gameObject.SetActive(false);

		btn_moregames.gameObject.SetActive(false);

		go_stats.SetActive(false);

		ps_new_record_combo.gameObject.SetActive(false);
		ps_new_record_kills.gameObject.SetActive(false);
		ps_new_record_distance.gameObject.SetActive(false);

		btn_share_combo.gameObject.SetActive(false);
		btn_share_kills.gameObject.SetActive(false);
		btn_share_distance.gameObject.SetActive(false);

		SoundManager.Instance.playEndGameMusic();
		SoundManager.Instance.stopSound(SoundManager.eSounds.Ingame_Combo_Alert);

		if (!_isSkipAnimation)
			yield return new WaitForSeconds(0.05f);

		PlayRemeges();

		lbl_level.gameObject.SetActive(true);

		if (!_isSkipAnimation)
			yield return new WaitForSeconds(0.05f);

		PlayRemeges();

		// The current skip flag is passed to the mission panel, so a tap before this point also
		// shortens its own animations.
		yield return CGame.Instance.StartCoroutine(InitMissionInfoGUI());

		// Polls once per frame until the mission panel reports done; this wait is not skipped by a
		// tap.
		while (!missionInfoGUI.isAllAnimationsCompleted)
		{
			yield return 0;
		}

		PlayRemeges();

		if (!_isSkipAnimation)
			yield return new WaitForSeconds(0.2f);

		PlayRemeges();

		go_stats.SetActive(true);

		// Keeps the last crown sound so that two or three records reached together do not start
		// overlapping copies. A new one starts only when the previous has stopped. When skipped,
		// all records reveal in one frame and only one sound plays.
		AudioSource src = null;

		if (_results.IsDistanceRecord)
		{
			btn_share_distance.gameObject.SetActive(true);
			// The coin badge shows only when server rewards are enabled and this share type is
			// worth more than zero coins; the share button itself shows for every record.
			ps_share_distance_coin.gameObject.SetActive(ServerData.RewardEnabled && Player.GetFacebookShareReward(eFacebookShareType.bestDistance) > 0);

			ps_new_record_distance.gameObject.SetActive(true);
			ps_new_record_distance.animation.Play("ResultsNewRecordAnimDistance");
			src = SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Crown_Effect);

			if (!_isSkipAnimation)
				yield return new WaitForSeconds(0.3f);
		}
		if (_results.IsKillsRecord)
		{
			btn_share_kills.gameObject.SetActive(true);
			ps_share_kills_coin.gameObject.SetActive(ServerData.RewardEnabled && Player.GetFacebookShareReward(eFacebookShareType.bestKill) > 0);

			ps_new_record_kills.gameObject.SetActive(true);
			ps_new_record_kills.animation.Play("ResultsNewRecordAnimKills");
			if (src == null || (src != null && !src.isPlaying))
			{
				src = SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Crown_Effect);
			}

			if (!_isSkipAnimation)
				yield return new WaitForSeconds(0.3f);
		}
		if (_results.IsComboRecord)
		{
			btn_share_combo.gameObject.SetActive(true);
			ps_share_combo_coin.gameObject.SetActive(ServerData.RewardEnabled && Player.GetFacebookShareReward(eFacebookShareType.bestCombo) > 0);

			ps_new_record_combo.gameObject.SetActive(true);
			ps_new_record_combo.animation.Play("ResultsNewRecordAnimCombo");
			if (src == null || (src != null && !src.isPlaying))
			{
				src = SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Crown_Effect);
			}

			if (!_isSkipAnimation)
				yield return new WaitForSeconds(0.3f);
		}

		if (!_isSkipAnimation)
			yield return new WaitForSeconds(0.2f);

		PlayRemeges();

		btn_moregames.gameObject.SetActive(true);
		if (!_isSkipAnimation)
			yield return new WaitForSeconds(0.2f);
		btn_continue.gameObject.SetActive(true);

		// Marks the reveal as done, so later taps in Update and plain PlayRemeges() calls do
		// nothing.
		_isSkipAnimation = true;

		// The keyboard/OK selection and the back action are set only now, so continue cannot be
		// triggered through them before it is visible.
		InitOkButtons();

		InitBackButton(() => { CGame.Instance.StartCoroutine(OnContinue()); });
	}

	public void PlayRemeges()
	{
		PlayRemeges(false);
	}

	/// <summary>
	/// Plays the background's Remeges animation plus a shot sound, unless the reveal was skipped or
	/// finished; force bypasses that check.
	/// </summary>
	public void PlayRemeges(bool force)
	{

		if (!_isSkipAnimation || force)
		{
			btn_bgr.animation.Play("Remeges");

			SoundManager.Instance.Play2DSound(SoundManager.eSounds.Menu_Shot, SoundManager.Instance.transform);
		}
	}

	/// <summary>
	/// Sizes the background quad to fill the orthographic GUI camera's view. For example,
	/// orthographicSize 320 on a 1280x720 screen gives y = 640 and x = 640 * 1.778 ≈ 1138.
	/// </summary>
	private void InitBackground()
	{
		Vector3 scale = new Vector3();
		scale.y = CGame.Instance.GUICamera.orthographicSize * 2;
		scale.x = scale.y * (Screen.width / (float)Screen.height);
		scale.z = 1;
		bgr.transform.localScale = scale;

		// The background shows a blurred render from ZBlur's camera, and the main camera is then
		// turned off, so the screen behind this menu is a still image.
		bgr.sharedMaterial.mainTexture = Util.GetBlurredRender(ZBlur.instance.camera);

		Camera.main.enabled = false;
	}

	private void InitLabels()
	{
		btn_continue.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		btn_moregames.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		btn_share_combo.spriteText.borderColor = Smile.FONT_BORDER_COLOR_FACEBOOK;
		btn_share_distance.spriteText.borderColor = Smile.FONT_BORDER_COLOR_FACEBOOK;
		btn_share_kills.spriteText.borderColor = Smile.FONT_BORDER_COLOR_FACEBOOK;

		lbl_level.borderColor = Smile.FONT_BORDER_COLOR;

		lbl_distance.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_distance_value.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_distance_value_best.borderColor = Smile.FONT_BORDER_COLOR;

		lbl_kills.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_kills_value.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_kills_value_best.borderColor = Smile.FONT_BORDER_COLOR;

		lbl_comboMax.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_comboMax_value.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_comboMax_value_best.borderColor = Smile.FONT_BORDER_COLOR;

		lbl_stats_title.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_best_title.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_current_title.borderColor = Smile.FONT_BORDER_COLOR;

		lbl_share_combo_coin.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_share_distance_coin.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_share_kills_coin.borderColor = Smile.FONT_BORDER_COLOR;

		btn_share_combo.spriteText.SetText(Localization.Localize("BUTTON_fb_share"));
		btn_share_distance.spriteText.SetText(Localization.Localize("BUTTON_fb_share"));
		btn_share_kills.spriteText.SetText(Localization.Localize("BUTTON_fb_share"));

		btn_continue.spriteText.SetText(Localization.Localize("BUTTON_continue"));
		btn_moregames.spriteText.SetText(Localization.Localize("BUTTON_moregames"));

		lbl_level.SetText(string.Format(Localization.Localize("RESULTS1_userlevel"), CGame.Instance.player.Level.ToString()).ToUpper());

		lbl_distance.SetText(Localization.Localize("RESULTS1_distance_title"));
		// Distance is divided by 1000 and shown with two decimals, e.g. 12345 becomes "12.35 km".
		lbl_distance_value.SetText((_results.Distance / 1000f).ToString("0.00") + " km");
		lbl_distance_value_best.SetText((CGame.Instance.player.DistanceRecord / 1000f).ToString("0.00") + " km");

		lbl_kills.SetText(Localization.Localize("RESULTS1_kills_title"));
		// Appending string.Empty turns the integer into its text form.
		lbl_kills_value.SetText(_results.Kills + string.Empty);
		lbl_kills_value_best.SetText(CGame.Instance.player.ZombiesKilledInOneRunMax + string.Empty);

		lbl_comboMax.SetText(Localization.Localize("RESULTS1_combo_title"));
		lbl_comboMax_value.SetText(_results.Combo + string.Empty);
		lbl_comboMax_value_best.SetText(CGame.Instance.player.ComboMax + string.Empty);

		lbl_stats_title.SetText(Localization.Localize("RESULTS1_stats_title"));
		lbl_best_title.SetText(Localization.Localize("RESULTS1_best_title"));
		lbl_current_title.SetText(Localization.Localize("RESULTS1_current_title"));

		// share coin reward

		lbl_share_combo_coin.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + "+" + Player.GetFacebookShareReward(eFacebookShareType.bestCombo));
		// The reward amounts are written for all three share types; whether each badge is visible
		// is decided later in PlayShowAnim.
		lbl_share_distance_coin.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + "+" + Player.GetFacebookShareReward(eFacebookShareType.bestDistance));
		lbl_share_kills_coin.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + "+" + Player.GetFacebookShareReward(eFacebookShareType.bestKill));
	}

	/// <summary>
	/// Input delegates react to TAP and RELEASE events, while InitOkButtons separately sets
	/// OnPressInput. Both paths reach the same actions.
	/// </summary>
	private void InitButtons()
	{
		btn_continue.AddInputDelegate(OnBtn_Continue_Input);
		btn_moregames.AddInputDelegate(OnBtn_MoreGames_Input);
		btn_share_combo.AddInputDelegate(OnBtn_ShareCombo_Input);
		btn_share_distance.AddInputDelegate(OnBtn_ShareDistance_Input);
		btn_share_kills.AddInputDelegate(OnBtn_ShareKills_Input);
	}

	/// <summary>
	/// Rebuilds the OK-selectable button list; the list order is the navigation order. Entries for
	/// panels that do not exist are null. It is called again after each share, and keeps the
	/// previously selected index, or 0 when none is selected yet.
	/// </summary>
	public void InitOkButtons()
	{
		btn_continue.OnPressInput = () => {CGame.Instance.StartCoroutine(OnContinue());};
		btn_moregames.OnPressInput = OnMoreGames;
		btn_share_distance.OnPressInput = OnShareDistance;
		btn_share_kills.OnPressInput = OnShareKills;
		btn_share_combo.OnPressInput = OnShareCombo;

		List<UIButton> buttons = new List<UIButton>{
			this.btn_continue,
			energiePanelGUI != null ? energiePanelGUI.btn_upgrade : null,
			userCashInfoGUI != null ? userCashInfoGUI.btn_iap : null,
			missionInfoGUI != null ? missionInfoGUI.btn_buy_mission_1 : null,
			missionInfoGUI != null ? missionInfoGUI.btn_buy_mission_2 : null,
			missionInfoGUI != null ? missionInfoGUI.btn_buy_mission_3 : null,
			this.btn_share_distance,
			this.btn_share_kills,
			this.btn_share_combo,
			this.btn_moregames
		};

		InitOkButtons(buttons, (_selectedOkButton >= 0 ? _selectedOkButton : 0) );
	}

	/// <summary>
	/// Creates the mission panel under the background button, 100 units above its center, and waits
	/// for the panel's own Init coroutine. An extra half-second pause follows only when not
	/// skipping.
	/// </summary>
	private IEnumerator InitMissionInfoGUI()
	{
		missionInfoGUI = Instantiate(this.missionInfoGUIPrefab) as MissionInfoGUI;
		missionInfoGUI.transform.parent = this.btn_bgr.transform;
		missionInfoGUI.transform.localPosition = new Vector3(0, 100, -1);
		yield return CGame.Instance.StartCoroutine(missionInfoGUI.Init(_isSkipAnimation, false));

		if (!_isSkipAnimation)
		{
			yield return new WaitForSeconds(0.5f);
		}
	}

	private void InitUserCashInfoGUI()
	{
		userCashInfoGUI = Instantiate(this.userCashInfoGUIPrefab) as UserCashInfoGUI;
		userCashInfoGUI.transform.parent = this.btn_bgr.transform;
		// This position is temporary: PositionThis moves the panel to the top-right corner right
		// after.
		userCashInfoGUI.transform.localPosition = new Vector3(450, 320, -1);
		userCashInfoGUI.Init();
	}

	public void RefreshUserCashInfoGUI()
	{
		if (userCashInfoGUI != null)
		{
			userCashInfoGUI.Refresh();
		}
	}

	public UserCashInfoGUI GetUserCashInfoGUI()
	{
		return userCashInfoGUI;
	}

	public void InitEnergiePanelGUI()
	{
		energiePanelGUI = Instantiate(this.p_EnergiePanelGUI) as EnergiePanelGUI;
		energiePanelGUI.transform.parent = this.btn_bgr.transform;
		// Also overwritten by PositionThis, which moves it to the top-left corner.
		energiePanelGUI.transform.localPosition = new Vector3(450, 320, -1);
		energiePanelGUI.Init(false);
	}

	/// <summary>
	/// Re-reads the player's level, so the label can be updated after this screen was built.
	/// </summary>
	public void RefreshLevel()
	{
		lbl_level.SetText(string.Format(Localization.Localize("RESULTS1_userlevel"), CGame.Instance.player.Level.ToString()).ToUpper());
	}

	/// <summary>
	/// Anchors elements to the screen corners as offsets from half the screen size. For 1280x720:
	/// cash panel at (460, 310), continue at (445, -290), more games at (-445, -290), energy panel
	/// at (-530, 260).
	/// </summary>
	private void PositionThis()
	{
		int resolutionScrWidth = GfxSettings.Instance().GetScreenWidth();
		int resolutionScrHeight = GfxSettings.Instance().GetScreenHeight();

		userCashInfoGUI.transform.localPosition = new Vector3(resolutionScrWidth / 2f - 180, resolutionScrHeight / 2f - 50, -1);
		btn_continue.transform.localPosition = new Vector3(resolutionScrWidth / 2f - 195, -resolutionScrHeight / 2f + 70, -1);
		btn_moregames.transform.localPosition = new Vector3(-resolutionScrWidth / 2f + 195, -resolutionScrHeight / 2f + 70, -1);
		energiePanelGUI.transform.localPosition = new Vector3(-resolutionScrWidth / 2f + 110, resolutionScrHeight / 2f - 100, -1);
	}

	private void OnBtn_Continue_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				// Ignores the event when CGame does not allow release input for this target.
				if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
					return;

				CGame.Instance.StartCoroutine(OnContinue());
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Closes this screen before opening the next results screen with the same Results; the single
	/// yield only makes it usable as a coroutine.
	/// </summary>
	private IEnumerator OnContinue()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.menuLayer.CloseResults1GUI();
		CGame.menuLayer.ShowResultsGUI(_results);

		yield return 0;
	}

	private void OnBtn_MoreGames_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
					return;

				OnMoreGames();
				break;
			default:
				break;
		}

	}

	/// <summary>
	/// Without network reachability, a no-internet popup is shown instead of the more-games view.
	/// </summary>
	private void OnMoreGames()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_no_internet"));
		}
		else
		{
			PluginManager.ads.ShowMoreGames();
		}
	}

	private void OnBtn_ShareCombo_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
					return;

				OnShareCombo();
				break;
			default:
				break;
		}
	}

	private void OnShareCombo()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_no_internet"));
		}
		else
		{
			// The share type is stored before the share call, so code reacting to the share can
			// tell which reward it was.
			PluginHelper.LastFacebookCoinType = eFacebookShareType.bestCombo;
			PluginHelper.FacebookShare(eFacebookShareType.bestCombo,
				Localization.Localize("RESULTS_share_combo_fbcaption"),
				string.Format(Localization.Localize("RESULTS_share_combo_fbmessage"), CGame.Instance.player.ComboMax));

			// The button is hidden right after the share call, whatever its outcome, so this
			// record can be shared only once per screen. The OK list is then rebuilt.
			btn_share_combo.gameObject.SetActive(false);
			InitOkButtons();
		}
	}

	private void OnBtn_ShareDistance_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
					return;

				OnShareDistance();
				break;
			default:
				break;
		}
	}

	private void OnShareDistance()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_no_internet"));
		}
		else
		{
			PluginHelper.LastFacebookCoinType = eFacebookShareType.bestDistance;
			PluginHelper.FacebookShare(eFacebookShareType.bestDistance,
				Localization.Localize("RESULTS_share_distance_fbcaption"),
				string.Format(Localization.Localize("RESULTS_share_distance_fbmessage"), (CGame.Instance.player.DistanceRecord / 1000f).ToString("0.00")));

			btn_share_distance.gameObject.SetActive(false);
			InitOkButtons();
		}
	}

	private void OnBtn_ShareKills_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
					return;

				OnShareKills();
				break;
			default:
				break;
		}
	}

	private void OnShareKills()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_no_internet"));
		}
		else
		{
			// Works like the combo share, using the stored best kills in one run.
			PluginHelper.LastFacebookCoinType = eFacebookShareType.bestKill;
			PluginHelper.FacebookShare(eFacebookShareType.bestKill,
				Localization.Localize("RESULTS_share_kills_fbcaption"),
				string.Format(Localization.Localize("RESULTS_share_kills_fbmessage"), CGame.Instance.player.ZombiesKilledInOneRunMax));

			btn_share_kills.gameObject.SetActive(false);
			InitOkButtons();
		}
	}
}
