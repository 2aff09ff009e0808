/*
 * Drives the in-game HUD on top of GUIMenu: score, distance, fuel, armor, ammo, combo and nitro
 * gauges, mission-completed banners and the revive offer shown after death. Init must run first,
 * because it creates the mission queue that MissionHandler polls and that mission completions
 * feed. Most setters cache the last value and only touch the widgets when it changes. The death
 * flow goes from SetEndGame to ShowRevive, which stores the death type and price. The refuel,
 * repair and free-video paths then revive through the game mode, and OnVideoEnded finishes the
 * free one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HUD : GUIMenu
{
	public GameObject go_top_comps;
	public GameObject go_bottom_comps;
	public GameObject go_left_comps;
	public GameObject go_right_comps;
	
	public PackedSprite ps_pause_comp;
	public UIButton btn_pause;
	
	public UIButton btn_ammo_3;
	public SpriteText lbl_ammo_3;
	
	public PackedSprite ps_fuelbar;
	public PackedSprite ps_fuelArrow;
	public UIProgressBar pb_combo;
	public GameObject go_comboRank;
	public SpriteText lbl_armor_value;	
	public SpriteText lbl_plusscore;
	public SpriteText lbl_plusscore_anim;
	public SpriteText lbl_score;
	public Transform ps_score;
	public SpriteText lbl_distance;
	public SpriteText lbl_combo_val;
	public UIProgressBar pb_nitro;	
	public ParticleSystem fx_nitro;
	
	public GameObject go_speed_comp;
	public GameObject go_score_comp;
	public GameObject go_combo_comp;
	public GameObject go_consumables_comp;
	public GameObject go_mission_completed_comp;
	public GameObject go_revive_comps;
	public GameObject go_beastMode_blur;
	
	public SpriteText lbl_mission_name;
	public SpriteText lbl_mission_completed;
	
	public Animation anim_mission_completed;
	public Animation anim_combo;
	
	public SpriteText lbl_damagetaken;

	public GameObject go_armor_pic_active;
			
	public SpriteText lbl_outoffuel;
	public SpriteText lbl_lowfuel;
	
	public SpriteText lbl_revive;
	public UIButton btn_revive_repair;
	public UIButton btn_revive_refuel;
	public UIButton btn_revive_free;
	public SpriteText lbl_revive_repair_value;
	public SpriteText lbl_revive_refuel_value;
	
	public UIProgressBar pb_revive_refuel;
	public UIProgressBar pb_revive_repair;
	public ParticleSystem fx_revive;
	
	public IngameMessageSystem ingameMessageSystem;
	
	/// <summary>
	/// The score, distance and ammo caches start at -1, so the first SetScore(0) and SetAmmo(0)
	/// from Init differ from the cache and really write their labels. Armor, fuel, nitro and combo
	/// start at 0, so a first call with 0 changes nothing.
	/// </summary>
	private int lastScore = -1;			
	private int lastDistance = -1;
	private int lastPlusScore = 0;	
	private float lastAmmo = -1f;
	private float lastArmor = 0;
	private float lastFuel = 0;
	private float lastNitro = 0;
	private float lastCombo = 0;
	/// <summary>
	/// A negative value means no countdown is running; Update counts _scorePlusTime down once
	/// SetPlusScore sets it.
	/// </summary>
	private float _comboTime = -1;
	private float _scorePlusTime = -1;
	
	/// <summary>
	/// Shared by ShowRevive and ResetDeathType; the cleared value is a marker that ShowRevive
	/// checks after its delay, and the revive handlers pass the stored type on to Revive.
	/// </summary>
	private GameMode.eDeathType _deathType = GameMode.eDeathType.none;
	private int _reviveValue;
		
	bool needComboAnim;
	bool isComboAlert;
	
	public void Init()
	{
		InitButtons();
		InitLabels();
		// The queue has to exist before MissionHandler starts below and before the
		// OnMissionCompleted subscription can enqueue into it.
		missionQueue = new Queue<string>();
		
		go_mission_completed_comp.SetActive(false);
		
		SetScore(0);
		SetCombo(0);
		SetAmmo(0);
		// With 0 the coroutine takes its else branch and finishes at once, just clearing the
		// damage label and armor highlight.
		StartCoroutine(SetDamageTaken(0));
		
		PositionThis();

		if (go_beastMode_blur != null)
			go_beastMode_blur.transform.localScale = new Vector3(GfxSettings.Instance().GetScreenWidth() + 2, GfxSettings.Instance().GetScreenHeight() + 2, 1.0f);
		
		StartCoroutine(MissionHandler());
		Missions.OnMissionCompleted += MissionCompleted;
		
		// Running this on CGame's coroutine host means the show animation does not depend on this
		// HUD object staying active.
		CGame.Instance.StartCoroutine(PlayShowAnim());
	}
	void Update()
	{
		// This is the plus-score timer: 5 seconds after the last positive SetPlusScore, the bonus
		// label is hidden and the score plays its Remeges animation.
		if (_scorePlusTime >= 0)
		{
			_scorePlusTime -= Time.deltaTime;
			if (_scorePlusTime < 0)
			{
				SetPlusScore(0, string.Empty);
				ps_score.animation.Play("Remeges");
			}
		}
	}
	IEnumerator PlayShowAnim()
	{
		go_top_comps.animation.Play("ShowAnimTop");
		go_bottom_comps.animation.Play("ShowAnimBottom");
		go_left_comps.animation.Play("ShowAnimLeft");
		go_right_comps.animation.Play("ShowAnimRight");
		go_revive_comps.SetActive(false);
		
		// Both the back and pause inputs end up in OnPause.
		InitBackButton(OnBack);
		InitPauseButton(OnPause);
		
		yield return new WaitForSeconds(0.5f);
	}
	
	private void InitButtons()
	{		
		btn_revive_refuel.spriteText.borderColor= Smile.FONT_BORDER_COLOR;
		btn_revive_repair.spriteText.borderColor= Smile.FONT_BORDER_COLOR;
		btn_revive_free.spriteText.borderColor= Smile.FONT_BORDER_COLOR;
		
		//Pause
		btn_pause.AddInputDelegate(OnBtn_Pause_Input);

		//Revive
		SpriteTextExtensions.SetText(btn_revive_refuel.spriteText, Localization.Localize("HUD_revive_refuel"));
		SpriteTextExtensions.SetText(btn_revive_repair.spriteText, Localization.Localize("HUD_revive_repair"));
		btn_revive_refuel.AddInputDelegate(OnBtn_ReviveRefuel_Input);
		btn_revive_repair.AddInputDelegate(OnBtn_ReviveRepair_Input);
		btn_revive_free.AddInputDelegate(OnBtn_FreeVideo_Input);
		
		// The pause button stays hidden until SetStartGame; OnPause checks this visibility.
		btn_pause.gameObject.SetActive(false);
	}
	
	private void InitLabels()
	{
		lbl_outoffuel.borderColor = Smile.FONT_BORDER_COLOR_LIGHT;
		lbl_lowfuel.borderColor = Smile.FONT_BORDER_COLOR_LIGHT;
		lbl_revive_refuel_value.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_revive_repair_value.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_revive.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_mission_name.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_mission_completed.borderColor = Smile.FONT_BORDER_COLOR;
		
		lbl_plusscore.Text = string.Empty;
		lbl_plusscore_anim.Text = string.Empty;
		lbl_combo_val.Text = string.Empty;
		lbl_ammo_3.Text = "0";
		SpriteTextExtensions.SetText(lbl_mission_name, string.Empty);
		SpriteTextExtensions.SetText(lbl_mission_completed, string.Empty);
		
		SpriteTextExtensions.SetText(lbl_revive, Localization.Localize("HUD_revive").ToUpper());
		SpriteTextExtensions.SetText(lbl_lowfuel, Localization.Localize("HUD_low_fuel").ToUpper());
		SpriteTextExtensions.SetText(lbl_outoffuel, Localization.Localize("HUD_out_of_fuel").ToUpper());
	}

	/// <summary>
	/// Rebinds the three revive buttons' press handlers and hands them to the base menu's OK-button
	/// navigation. The previous selection index is kept when it is non-negative, otherwise the
	/// first button (refuel) is chosen. It runs after every change to the revive panel.
	/// </summary>
	public void InitOkButtons()
	{
		btn_revive_refuel.OnPressInput = OnRefuel;
		btn_revive_repair.OnPressInput = OnRepair;
		btn_revive_free.OnPressInput = OnFreeVideo;
		InitOkButtons(new List<UIButton>(){btn_revive_refuel, btn_revive_repair, btn_revive_free }, this._selectedOkButton >= 0 ? this._selectedOkButton : 0);
		
	}
	
	public void SetStartGame()
	{
		btn_pause.gameObject.SetActive(true);
	}
		
	public void ResetDeathType()
	{
		// The cleared marker only has an effect while ShowRevive is in its 0.75 s wait, where it
		// cancels the offer.
		_deathType = GameMode.eDeathType.cleared;
	}

	public Vector3 GetComboPosition()
	{
		return pb_combo.transform.position;
	}
	
	public Vector3 GetArmorPosition()
	{
		return lbl_armor_value.transform.position;
	}
	
	public Vector3 GetBeastPosition()
	{
		return pb_nitro.transform.position;
	}
	
	public void SetCombo(int comboVal)
	{
		// A combo of zero or less hides the combo panel and silences the combo alert.
		if (comboVal <= 0)
		{
			go_combo_comp.SetActive(false);
			lastPlusScore = 0;
		
			isComboAlert = false;
			_comboTime = -1.0f;
			SoundManager.Instance.stopSound(SoundManager.eSounds.Ingame_Combo_Alert);
		}
		else
		{
			// The pop-in animation plays only when the panel was hidden before this call, not on
			// every combo increase.
			needComboAnim = !go_combo_comp.activeSelf;
			go_combo_comp.SetActive(true);
			if (needComboAnim)
			{
				anim_combo.Play();
			}
			
			lbl_combo_val.Text = "X" + comboVal;
			
			_comboTime = 5f;
					
			// The rank texture is stepped in 1/16 rows and changes every 20 combo points through
			// integer division. For example, combo 45 gives 45/20 = 2, so the offset is 1 -
			// 0.0625*4 = 0.75. From combo 280 on, the cap of 14 gives offset 0.
			go_comboRank.renderer.material.mainTextureOffset = new Vector2(0, 1 - 0.0625f * (2 + Mathf.Min(comboVal / 20, 14)));
			isComboAlert = false;
			SoundManager.Instance.stopSound(SoundManager.eSounds.Ingame_Combo_Alert);
		}
		// The combo progress bar is hidden in both branches.
		pb_combo.gameObject.SetActive(false);
	}
	
	public void SetComboLost(int score)
	{
		lbl_plusscore_anim.Text = Util.FormatCash(score);
		// The text is set anyway, but the animation starts only when this object is active, since
		// Unity will not start a coroutine on an inactive object.
		if (this.gameObject.activeSelf)
		{
			StartCoroutine(AnimComboScoreOnLost());
		}
	}
	
	/// <summary>
	/// Animates the lost-combo score in three phases, all interpolated with Util.Berp. It grows
	/// from the plus-score font size to the score font size, shrinks back, pauses 0.1 s, then rises
	/// to the score label's height while growing again. At the end it is reset to its start and
	/// hidden.
	/// </summary>
	IEnumerator AnimComboScoreOnLost()
	{
		lbl_plusscore_anim.gameObject.SetActive(true);

		float y0 = lbl_plusscore.transform.position.y;
		float y1 = lbl_score.transform.position.y;
		float size0 = lbl_plusscore.characterSize;
		float size1 = lbl_score.characterSize;
			
		float t = 0;
		while (t < 1)
		{
			lbl_plusscore_anim.SetCharacterSize(Util.Berp(size0, size1, t));
			// Advancing t by 6 per second makes this phase last about 1/6 s; the later phases use
			// 2 per second, about 0.5 s each.
			t += Time.deltaTime * 6;
			yield return new WaitForEndOfFrame();
		}
		t = 0;
		while (t < 1)
		{
			lbl_plusscore_anim.SetCharacterSize(Util.Berp(size1, size0, t));
			t += Time.deltaTime * 2;
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.1f);
		
		t = 0;
		while (t < 1)
		{
			lbl_plusscore_anim.transform.position = new Vector3(lbl_plusscore_anim.transform.position.x, Util.Berp(y0, y1, t), lbl_plusscore_anim.transform.position.z);
			lbl_plusscore_anim.SetCharacterSize(Util.Berp(size0, size1, t));
			t += Time.deltaTime * 2;
			yield return new WaitForEndOfFrame();
		}
		// Putting back the starting height and size lets the next run start from the plus-score
		// position.
		lbl_plusscore_anim.transform.position = new Vector3(lbl_plusscore_anim.transform.position.x, y0, lbl_plusscore_anim.transform.position.z);
		lbl_plusscore_anim.characterSize = size0;
		lbl_plusscore_anim.gameObject.SetActive(false);
	}
	
	public IEnumerator SetDamageTaken(int val)
	{
		// A positive value shows "-val", restarts the label animation and lights the armor picture
		// for one second.
		if (val > 0)
		{			
			lbl_damagetaken.Text = "-"+val;
			lbl_damagetaken.animation.Stop();
			lbl_damagetaken.animation.Play();
			
			go_armor_pic_active.SetActive(true);
			
			yield return new WaitForSeconds(1.0f);
			
			// The object may have been destroyed during the one-second wait, so it is checked
			// again before use.
			if(go_armor_pic_active != null)
			{
				go_armor_pic_active.SetActive(false);
			}
		}
		else
		{
			lbl_damagetaken.Text = string.Empty;
			go_armor_pic_active.SetActive(false);
		}
	}
	
	public void SetPlusScore(int plusscore, string reason)
	{
		// A positive bonus shows "+amount" and restarts the 5 s timer that Update counts down;
		// zero or less hides the label at once.
		if (plusscore > 0)
		{
			lastPlusScore = plusscore;
			lbl_plusscore.gameObject.SetActive(true);
			lbl_plusscore.Text = "+" + Util.FormatCash(lastPlusScore);
			lbl_plusscore.animation.Play("Remeges");
			_scorePlusTime = 5.0f;
		}
		else
		{
			lbl_plusscore.gameObject.SetActive(false);
			lastPlusScore = 0;
		}
	}
	
	public void AddScore(float addScore)
	{
		// Adds to the cached integer score; SetScore truncates the sum each call, so 10 + 0.6
		// stays 10.
		SetScore(((float)lastScore) + addScore);
	}
	
	public void SetScore(float newScore)
	{
		// Truncated values are compared, and negatives are clamped to 0 before they are stored and
		// shown.
		if (lastScore != (int)newScore)
		{
			if (newScore < 0)
			{
				newScore = 0;
			}
			lastScore = (int)newScore;
			lbl_score.Text = Util.FormatCash(lastScore);
		}
	}
	
	public void SetDistance(int newDistance)
	{
		if (lastDistance != newDistance)
		{
			if (newDistance < 0)
			{
				newDistance = 0;
			}
			lastDistance = newDistance;
			// Distance arrives in metres and is shown in km with two decimals, for example 1234
			// becomes "1.23 km".
			lbl_distance.Text = (lastDistance / 1000f).ToString("0.00") + " km";
		}
	}
	
	public void SetSpeed(float newSpeed)
	{
	}
		
	public void SetArmor(int actual, int max)
	{
		if (lastArmor != actual)
		{			
			lastArmor = actual;
			// Negative armor is shown as 0; max plays no part in the label.
			lbl_armor_value.Text = string.Empty + Mathf.Max(0, actual);
		}
	}
	
	public void SetFuel(float actual, float max)
	{
		if (lastFuel != actual)
		{
			lastFuel = actual;
			// The arrow slides from x -158 (empty) to 166 (full). Half a tank gives -158 + 324*0.5
			// = 4, and Mathf.Lerp clamps overfull or negative ratios to the ends.
			ps_fuelArrow.transform.localPosition=new Vector3(Mathf.Lerp(-158, 166, actual / max),-15,-1);
			// The two warnings never show together: out of fuel at 0.01 or below, low fuel above
			// that while under 10% of max.
			lbl_outoffuel.gameObject.SetActive(actual <= 0.01f);
			lbl_lowfuel.gameObject.SetActive(actual > 0.01f && actual / max < 0.1f);
		}
	}
	
	public void SetComboProgress(float actual, float max)
	{
		if (lastCombo != actual)
		{
			lastCombo = actual;
			
			pb_combo.Value = actual / max;
		}
	}
	
	public void SetNitro(float actual, float max, bool isInNitro)
	{
		// All nitro visuals, the camera message and the blur sit inside this change check, so a
		// switch of isInNitro only shows up on a call where actual also changes.
		if (lastNitro != actual)
		{
			float val = actual / max;
			lastNitro = actual;			
			pb_nitro.Value = val;
		    
			if (isInNitro)
			{
				if (!fx_nitro.isPlaying)
				{
					fx_nitro.Play(true);
				}
				if (!go_speed_comp.animation.isPlaying)
				{
					go_speed_comp.animation.Play();
				}
				
				// Particle output follows the fill ratio: empty gives speed 30, rate 2 and
				// lifetime 0.5, while full gives 190, 22 and 2.0.
				fx_nitro.startSpeed = 30 + 160 * val;
				fx_nitro.emissionRate = 2 + val * 20;
				fx_nitro.startLifetime = 0.5f + val * 1.5f;
			}
			else
			{
				if (fx_nitro.isPlaying)
				{
					fx_nitro.Stop();
				}
				if (go_speed_comp.animation.isPlaying)
				{
					go_speed_comp.animation.Stop();
					// Stopping the speed animation mid-play would leave the panel where it
					// stopped, so its resting position is set again.
					go_speed_comp.transform.localPosition = new Vector3(0, -10, -1);
				}
			}
			
			if (Camera.main != null)
			{
				Camera.main.SendMessage("SetBeastMode", isInNitro);
			}
			else
			{
				// Without a main camera the message goes to the menu camera if there is one,
				// otherwise to the popup camera, which is enabled first.
				Camera cam = null;
				if (PopupLayer.mainCamera != null)
					cam = PopupLayer.mainCamera;
				if (MenuLayer.mainCamera != null)
					cam = MenuLayer.mainCamera;
				
				if (cam != null)
				{
					cam.enabled = true;
					cam.SendMessage("SetBeastMode", isInNitro);
				}
			}
			
			if (go_beastMode_blur != null)
			{
				go_beastMode_blur.SetActive(isInNitro);
			}
		}
	}
	
	public void SetAmmo(int newAmmo)
	{
		if (lastAmmo != newAmmo)
		{
			lastAmmo = newAmmo;
			// The bracketed hex value is a colour tag put in front of the label text: orange with
			// ammo, grey without.
			string color = lastAmmo > 0 ? "[#FF9700]" : "[#777777]";
			btn_ammo_3.SetControlState(lastAmmo > 0 ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
			lbl_ammo_3.Text = color + lastAmmo.ToString();
			// With no ammo left the label is cleared and the game mode is told to stop firing.
			if (lastAmmo <= 0)
			{
				lbl_ammo_3.Text = string.Empty;
				Gamelogic.GameMode().StopShootWeapon();
			}
		}
	}
	
	public void AddIngameMessage(IngameMessage message)
	{
		ingameMessageSystem.Add(message);
	}
		
	/// <summary>
	/// MissionHandler shows one queued mission for 3 seconds at a time, so missions completed
	/// together appear one after another.
	/// </summary>
	Queue<string> missionQueue;
	public void MissionCompleted(Missions.Mission mission)
	{
		missionQueue.Enqueue(mission.info);
	}
	IEnumerator MissionHandler()
	{
		while (true)
		{
			if (missionQueue.Count > 0)
			{
				go_mission_completed_comp.gameObject.SetActive(true);
				SpriteTextExtensions.SetText(lbl_mission_name, missionQueue.Dequeue());
				SpriteTextExtensions.SetText(lbl_mission_completed, Localization.Localize("HUD_mission_completed"));
				// The font size follows the text length: over 50 characters gives 22, 31 to 50
				// gives 24, and anything shorter gives 33; a 40-character name therefore gets 24.
				if (SpriteTextExtensions.GetText(lbl_mission_name).Length > 50)
				{
					lbl_mission_name.SetCharacterSize(22);
				}
				else if (SpriteTextExtensions.GetText(lbl_mission_name).Length > 30)
				{
					lbl_mission_name.SetCharacterSize(24);
				}
				else
				{
					lbl_mission_name.SetCharacterSize(33);
				}
				
				anim_mission_completed.Play();
				SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Mission_Completed2, false);
				yield return new WaitForSeconds(3.0f);
				go_mission_completed_comp.gameObject.SetActive(false);
			}
			// The loop polls every frame for as long as this coroutine lives.
			yield return null;
		}
	}
	
	public void SetEndGame(GameMode.eDeathType deathType)
	{
		btn_pause.gameObject.SetActive(false);
		go_consumables_comp.SetActive(false);
		go_speed_comp.SetActive(false);
		// The revive price doubles with each revive already used: 500, then 1000, then 2000.
		int val = (int)(500f * Mathf.Pow(2f,(float)Gamelogic.GameMode().reviveCount));
		// ShowRevive runs on CGame's coroutine host rather than this HUD.
		CGame.Instance.StartCoroutine(ShowRevive(deathType, val));
	}

	public void SetInGame()
	{
		btn_pause.gameObject.SetActive(true);
		go_consumables_comp.SetActive(true);
		StartCoroutine(SetDamageTaken(0));
		go_speed_comp.SetActive(true);
	}
	
	private void PositionThis()
	{
		float halfWidth = GfxSettings.Instance().GetScreenWidth() / 2f;
		float halfHeight = GfxSettings.Instance().GetScreenHeight() / 2f;
		// Widgets are anchored to the screen edges around the centre. On a 1024x768 screen the
		// score sits at (412, 256), the mission banner at (312, 104), the consumables at (0, -324)
		// and pause at (-492, 364).
		go_score_comp.transform.localPosition = new Vector3(halfWidth - 100, halfHeight - 128, -1);
		go_mission_completed_comp.transform.localPosition = new Vector3(halfWidth - 200, halfHeight - 280, -1);
		go_consumables_comp.transform.localPosition = new Vector3(0, -halfHeight + 60, -1);
		ps_pause_comp.transform.localPosition = new Vector3(-halfWidth + 20, halfHeight - 20, -1);
	}
	
	void OnBtn_Pause_Input(ref POINTER_INFO ptr)
	{
		// RELEASE and TAP both act, but only when CGame allows a release on the target; the break
		// inside the if leaves the switch without acting.
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.TAP:
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
			break;
			
			OnPause();
			break;
		}
	}
	
	void OnPause()
	{
		// This does nothing while the pause button is hidden, so back or pause before SetStartGame
		// or after SetEndGame is ignored.
		if (btn_pause.gameObject.activeInHierarchy)
        {	
			SoundManager.Instance.PlayMenuButtonSound();
			Gamelogic.GameMode().ChangeState(GameMode.eState.paused);	
			CGame.popupLayer.ShowPauseGUI();
        }
	}
		
	public void hideReviveGUI()
	{
		if (go_revive_comps != null)
		{
			go_revive_comps.SetActive(false);
		}
		InitOkButtons();
	}
	
	/// <summary>
	/// Uses the same release/tap gating as the pause handler, leading to OnRefuel.
	/// </summary>
	void OnBtn_ReviveRefuel_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.TAP:
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
			break;
			
			OnRefuel();
			break;
		}
	}
	void OnRefuel()
	{	
		SoundManager.Instance.PlayMenuButtonSound();
		
		// The price comes from _reviveValue set by ShowRevive. On success the cash is deducted and
		// the game mode revives with the stored death type.
		if (_reviveValue <= CGame.Instance.player.Cash)
		{
			CGame.Instance.player.Cash = CGame.Instance.player.Cash - _reviveValue;
			go_revive_comps.SetActive(false);
			btn_revive_refuel.gameObject.SetActive(false);
			btn_revive_repair.gameObject.SetActive(false);
			SoundManager.Instance.stopSound(SoundManager.eSounds.Ingame_Revive_Counter);
			Gamelogic.GameMode().Revive(_deathType, false);
			Missions.OnEvent(Missions.eMissionType.RefuelAfterDeath, 1.0f);
			PluginManager.analytics.TrackEvent(eEvent.Repairing_Refueling, false);
			StartCoroutine(PlayReviveEffect());
			InitOkButtons();
		}
		else
		{
			// Without enough cash the HUD is disabled and time is frozen for the popup. Since
			// ShowRevive counts with scaled time, its countdown also stands still meanwhile.
			CGame.menuLayer.SetHUDEnabled(false);
			Time.timeScale = 0;
			CGame.popupLayer.ShowNotEnoughMoneyGUI();
		}
	}
	/// <summary>
	/// Uses the same release/tap gating as the pause handler, leading to OnRepair.
	/// </summary>
	void OnBtn_ReviveRepair_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.TAP:
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
			break;
			
			OnRepair();
			break;
		}
	}
	
	/// <summary>
	/// Works like OnRefuel, but it also stops the end-game music, leaves the individual buttons as
	/// they are and reports RepairAfterDeath.
	/// </summary>
	void OnRepair()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		
		if (_reviveValue <= CGame.Instance.player.Cash)
		{
			CGame.Instance.player.Cash = CGame.Instance.player.Cash - _reviveValue;
			go_revive_comps.SetActive(false);
			SoundManager.Instance.stopSound(SoundManager.eSounds.Ingame_Revive_Counter);
			SoundManager.Instance.stopEndGameMusic();
			Gamelogic.GameMode().Revive(_deathType, false);
			Missions.OnEvent(Missions.eMissionType.RepairAfterDeath, 1.0f);
			PluginManager.analytics.TrackEvent(eEvent.Repairing_Refueling, false);
			StartCoroutine(PlayReviveEffect());
			InitOkButtons();
		}
		else
		{
			CGame.menuLayer.SetHUDEnabled(false);
			Time.timeScale = 0;
			CGame.popupLayer.ShowNotEnoughMoneyGUI();
		} 
	}

	IEnumerator PlayReviveEffect()
	{
		// In-game music is paused for the 2-second revive effect and resumed when it ends.
		SoundManager.Instance.PauseIngameMusic();
		
		fx_revive.gameObject.SetActive(true);
		fx_revive.Play(true);
		fx_revive.animation.Play();

		SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Revive_Effect, false);
		
		yield return new WaitForSeconds(2.0f);
		SoundManager.Instance.PlayIngameMusic();
		fx_revive.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Takes the death type at once, then waits 0.75 s before showing the revive offer. If
	/// ResetDeathType has cleared the state in the meantime, it switches to none and hides the GUI
	/// instead. After that the offer stays open for 2.5 s.
	/// </summary>
	public IEnumerator ShowRevive(GameMode.eDeathType deathType, int pValue)
	{
		_deathType = deathType;
		yield return new WaitForSeconds(0.75f);
		
		// A restart after running out of fuel (ResetDeathType) cancels the pending offer.
		if (_deathType == GameMode.eDeathType.cleared)
		{
			_deathType = GameMode.eDeathType.none;
			this.hideReviveGUI();
			yield break;
		}
		
		// Writing the passed type again means ShowRevive's own argument, not any value stored
		// during the wait, drives the panel below.
		_deathType = deathType;
		
		_reviveValue = pValue;
		
		go_revive_comps.SetActive(true);
		// Only the paid button that matches the death type is shown; any other death type hides
		// both.
		btn_revive_refuel.gameObject.SetActive(_deathType == GameMode.eDeathType.out_of_fuel);
		btn_revive_repair.gameObject.SetActive(_deathType == GameMode.eDeathType.out_of_life);
		
		if (_deathType == GameMode.eDeathType.out_of_fuel)
			SpriteTextExtensions.SetText(btn_revive_free.spriteText, Localization.Localize("BUTTON_free") + " " + Localization.Localize("HUD_revive_refuel"));
		else
		if (_deathType == GameMode.eDeathType.out_of_life)
			SpriteTextExtensions.SetText(btn_revive_free.spriteText, Localization.Localize("BUTTON_free") + " " + Localization.Localize("HUD_revive_repair"));
		
		// The free-video revive is offered only with a network connection, a ready video ad, an
		// existing game mode and no revive used yet.
		btn_revive_free.gameObject.SetActive( Application.internetReachability != NetworkReachability.NotReachable && PluginManager.ads.IsVideoAdAvailable() && Gamelogic.GameMode() != null && Gamelogic.GameMode().reviveCount <= 0 );
		
		pb_revive_refuel.gameObject.SetActive(_deathType == GameMode.eDeathType.out_of_fuel);
		pb_revive_repair.gameObject.SetActive(_deathType == GameMode.eDeathType.out_of_life);
				
		SpriteTextExtensions.SetText(lbl_revive_refuel_value, Smile.FONT_COLOR_RESULTS_YELLOW + string.Empty + Util.FormatCash(pValue));
		SpriteTextExtensions.SetText(lbl_revive_repair_value, Smile.FONT_COLOR_RESULTS_YELLOW + string.Empty + Util.FormatCash(pValue));
		
		InitOkButtons();
						
		SoundManager.Instance.Play2DSound(SoundManager.eSounds.Ingame_Revive_Counter, SoundManager.Instance.Sound2dSource.transform, 1.0f, 1.0f, true);
		
		float actualReviveTime = Time.time;
		float startReviveTime = Time.time;
		float duration = 2.5f;
		while (actualReviveTime < startReviveTime + duration)
		{
			actualReviveTime = Time.time;
			// Both bars drain from 1 to 0 over the window; after 1 s the value is 1 - 1/2.5 = 0.6,
			// and Mathf.Min keeps it from going below 0.
			if (pb_revive_repair != null) pb_revive_repair.Value=1.0f - Mathf.Min(duration, actualReviveTime - startReviveTime)/duration;
			if (pb_revive_refuel != null) pb_revive_refuel.Value=1.0f - Mathf.Min(duration, actualReviveTime - startReviveTime)/duration;
			yield return new WaitForSeconds(0.01f);
		}
		
		// Once the window ends the counter sound stops and the panel hides, whether or not the
		// player chose anything.
		SoundManager.Instance.stopSound(SoundManager.eSounds.Ingame_Revive_Counter);
		if (go_revive_comps != null)
		{
			go_revive_comps.SetActive(false);
		}
		InitOkButtons();
	}
	
	/// <summary>
	/// Uses the same release/tap gating as the pause handler, leading to OnFreeVideo.
	/// </summary>
	void OnBtn_FreeVideo_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.TAP:
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
			break;
			
			OnFreeVideo();
			break;
		}		
	}
	
	void OnFreeVideo()
	{
		// Time is frozen and freeReviveCount counted before the ad plays; OnVideoEnded restores
		// time scale 1 and performs the revive.
		if (PluginManager.ads.IsVideoAdAvailable())
		{
			SoundManager.Instance.PlayMenuButtonSound();
			Time.timeScale = 0;
			if (Gamelogic.GameMode() != null)
			{
				Gamelogic.GameMode().freeReviveCount++;
			}
			CGame.LastVideoState = 0;
			PluginManager.ads.ShowVideoAd();
		}
	}
	
	public void OnVideoEnded()
	{
		Time.timeScale = 1;
		go_revive_comps.SetActive(false);
		SoundManager.Instance.stopSound(SoundManager.eSounds.Ingame_Revive_Counter);
		SoundManager.Instance.stopEndGameMusic();
		Gamelogic.GameMode().Revive(_deathType, true);
		// Out of life maps to the repair mission event; any other stored death type counts as
		// refuel.
		Missions.eMissionType missionType = _deathType == GameMode.eDeathType.out_of_life ? Missions.eMissionType.RepairAfterDeath : Missions.eMissionType.RefuelAfterDeath;
		Missions.OnEvent(missionType, 1.0f);
		PluginManager.analytics.TrackEvent(eEvent.Repairing_Refueling, false);
		StartCoroutine(PlayReviveEffect());
		InitOkButtons();
	}
	
	/// <summary>
	/// The back input behaves exactly like the pause button.
	/// </summary>
	void OnBack()
	{
		OnPause();		
	}
}
