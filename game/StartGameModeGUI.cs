/*
 * Runs the pre-race start menu. Init builds child panels (mission info, one button per perk, cash
 * info, energy panel) under the top, left and right anchor groups, sets labels and buttons, then
 * snaps key widgets to the screen edges. The start path checks energy, plays hide animations,
 * sends an analytics event for the loaded level and starts the game mode. The garage path adds
 * each selected perk's Cash to the player and loads the garage scene. The static show counter lets
 * the background coroutine treat the first showing after a scene load differently.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Priririo.EZGUIExtension;
using P31RestKit;

public class StartGameModeGUI : GUIMenu 
{
	public GameObject go_top_comps;
	public GameObject go_bottom_comps;
	public GameObject go_left_comps;
	public GameObject go_right_comps;
	public Renderer bgr;
	public UIButton btn_garage;
	public UIButton btn_start;
	public SpriteText lbl_level;
	public SpriteText lbl_perk_description;

	public UserCashInfoGUI userCashInfoGUIPrefab;
	private UserCashInfoGUI userCashInfoGUI;

	public MissionInfoGUI missionInfoGUIPrefab;
	private MissionInfoGUI missionInfoGUI;

	public EnergiePanelGUI p_EnergiePanelGUI;
	private EnergiePanelGUI energiePanelGUI;

	public PackedSprite ps_koszPrefab;
	public PackedSprite ps_logo;

	public PerkGUI perkGUIPrefab;
	/// <summary>
	/// Rebuilt by InitPerks; also read by ReInit and InitOkButtons.
	/// </summary>
	private List<PerkGUI> perkGUIs = new List<PerkGUI>();

	/// <summary>
	/// Incremented at the end of Init. Because BgrCo runs up to its first yield inside Init's
	/// StartCoroutine call, it sees the count from before the current showing, so the first showing
	/// reads 0.
	/// </summary>
	public static int timesShownSinceSceneLoad = 0;

	public void Init()
	{
		StartCoroutine(BgrCo());

		InitLabels();
		InitButtons();
		InitMissionInfoGUI();
		InitPerks();
		InitUserCashInfoGUI();
		InitEnergiePanelGUI();
		// Must follow InitPerks, since it calls ReInit on every entry in perkGUIs.
		ReInit();
		// Needs userCashInfoGUI and energiePanelGUI to exist already, and replaces the positions
		// their Init methods set.
		PositionThis();

		// Runs on CGame's coroutine host, so the coroutine is not tied to this object's lifetime.
		CGame.Instance.StartCoroutine(PlayShowAnim());

		++timesShownSinceSceneLoad;
		Debug.Log(timesShownSinceSceneLoad);
	}

	void OnApplicationQuit()
	{
		// Same loop as OnGarage: adds each selected perk's Cash to the player; ids with no
		// PerkItem are skipped.
		foreach(PerkItem.eID pId in CGame.Instance.player.selectedPerkItemIds)
		{
			PerkItem pi = PerkItem.GetPerkItem(pId);
			if(pi != null){
				CGame.Instance.player.Cash += pi.Cash;
			}
		}
	}

	/// <summary>
	/// All work happens synchronously when the coroutine starts; the back button is wired to the
	/// garage path.
	/// </summary>
	private IEnumerator PlayShowAnim()
	{
		TutorialSystem.Show(Tutorial.eID.play_on_startgamemode, this, new List<GameObject>() { btn_start.gameObject} );
		InitOkButtons();
		InitBackButton(()=>{ CGame.Instance.StartCoroutine(OnGarage()); });
		yield return 0;
	}

	private IEnumerator BgrCo()
	{
		// First showing: capture the blurred background once. Later showings re-capture every
		// frame until 0.3 s of scaled time have passed.
		if(timesShownSinceSceneLoad == 0)
		{
			InitBackground();
			yield return 0;
			yield break;
		}

		var desiredScale = new Vector3();
		desiredScale.y = CGame.Instance.GUICamera.orthographicSize * 2;
		desiredScale.x = desiredScale.y * (float) Screen.width / Screen.height;
		desiredScale.z = 1;
		
		bgr.transform.localScale = desiredScale;
		float timeElapsed = 0;
		while(timeElapsed < 0.3f)
		{
			InitBackground();
			yield return 0;
			timeElapsed += Time.deltaTime;
		}
	}
	
	void InitBackground()
	{
		Vector3 desiredScale = new Vector3();
		// The quad fills the orthographic GUI view. For example, orthographicSize 384 gives height
		// 768; on a 1920x1080 screen the width is 768*1920/1080 ≈ 1365.3.
		desiredScale.y = CGame.Instance.GUICamera.orthographicSize * 2;
		desiredScale.x = desiredScale.y * (float) Screen.width / Screen.height;
		desiredScale.z = 1;

		bgr.transform.localScale = desiredScale;
		// Writes to sharedMaterial, so the texture changes for every renderer that uses this
		// material. The blur camera is disabled once its render has been taken.
		bgr.sharedMaterial.mainTexture = Util.GetBlurredRender(ZBlur.instance.camera);
		ZBlur.instance.camera.enabled = false;
	}

	private void InitLabels()
	{
		lbl_level.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_perk_description.borderColor = Smile.FONT_BORDER_COLOR;
		btn_start.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		btn_garage.spriteText.borderColor = Smile.FONT_BORDER_COLOR;

		btn_start.spriteText.SetText(Localization.Localize("BUTTON_drive"));
		btn_garage.spriteText.SetText(Localization.Localize("BUTTON_garage"));
		// Inserts the player's Level into the localized format string and uppercases the result.
		lbl_level.SetText(string.Format(Localization.Localize("STARTGAMEMODE_userlevel"), CGame.Instance.player.Level).ToUpper());
	}

	private void InitButtons()
	{
	    // Raw pointer handlers. InitOkButtons separately assigns OnPressInput, so a button can be
	    // triggered either way.
	    btn_start.AddInputDelegate(this.OnBtn_Start_Input);
		btn_garage.AddInputDelegate(this.OnBtn_Garage_Input);
		// The badge count on the garage button is the player's weapon upgrade count.
		btn_garage.GetComponent<ZButton>().SetNotification(CGame.Instance.player.GetWeaponUpgradeCount());
	}

	public void InitOkButtons()
	{
		this.btn_garage.OnPressInput = () => {CGame.Instance.StartCoroutine(OnGarage());};
		this.btn_start.OnPressInput = this.OnStart;

		// List order fixes the selection indices: 0 garage, 1 start, then energy, IAP and three
		// mission buttons. Entries are null when their panel was not created.
		var okButtons = new List<UIButton>()
		{
			this.btn_garage,
			this.btn_start,
			this.energiePanelGUI != null ? this.energiePanelGUI.btn_upgrade : null,
			this.userCashInfoGUI != null ? this.userCashInfoGUI.btn_iap : null,
			this.missionInfoGUI != null ? this.missionInfoGUI.btn_buy_mission_1 : null,
			this.missionInfoGUI != null ? this.missionInfoGUI.btn_buy_mission_2 : null,
			this.missionInfoGUI != null ? this.missionInfoGUI.btn_buy_mission_3 : null
		};

		// Perk buttons follow the seven fixed entries, so perk k has index 7+k.
		foreach(var perk in this.perkGUIs)
			okButtons.Add(perk.btn_bgr);

		// With no prior selection (a negative value), selection defaults to index 1, the start
		// button.
		this.InitOkButtons(okButtons, this._selectedOkButton >= 0 ? this._selectedOkButton : 1);
	}

	private void InitKosz()
	{
		PackedSprite kosz = Instantiate(ps_koszPrefab) as PackedSprite;
		kosz.transform.parent = transform;
		kosz.transform.localPosition = new Vector3(0f, 0f, 1f);
		kosz.SetSize(GfxSettings.Instance().GetScreenWidth() + 2, GfxSettings.Instance().GetScreenHeight() + 2);
	}

	private void InitMissionInfoGUI()
	{
		missionInfoGUI = Instantiate(missionInfoGUIPrefab) as MissionInfoGUI;
		missionInfoGUI.transform.parent = go_top_comps.transform;
		missionInfoGUI.transform.localPosition = new Vector3(0, 180, -1);
		CGame.Instance.StartCoroutine(missionInfoGUI.Init(true, false));
	}

	private void InitPerks()
	{
		// Destroys perk GUIs from an earlier call so repeated calls do not stack duplicates.
		foreach(PerkGUI p in perkGUIs)
		{
			Destroy(p.gameObject);
		}
		perkGUIs.Clear();

		// x = -340 + i*170 gives -340, -170, 0, 170, 340… The first three perks (i ≤ 2) go under
		// the left group and the rest under the right, so each x is local to its own parent.
		float xPos = -340;
		float xDist = 170;
		int i = 0;
		foreach(PerkItem pItem in PerkItem.PerkItems)
		{
			PerkGUI pGui = Instantiate(perkGUIPrefab) as PerkGUI;
			pGui.transform.parent = i <= 2 ? go_left_comps.transform : go_right_comps.transform;
			pGui.transform.localPosition = new Vector3(xPos + i * xDist, -50, -1);
			pGui.Init(pItem);
			perkGUIs.Add(pGui);
			i++;
		}
	}

	private void InitUserCashInfoGUI()
	{
		userCashInfoGUI = Instantiate(userCashInfoGUIPrefab) as UserCashInfoGUI;
		userCashInfoGUI.transform.parent = go_top_comps.transform;
		// Temporary position; PositionThis moves it later. The energy panel starts at the same
		// spot.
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

	public void InitEnergiePanelGUI()
	{
		energiePanelGUI = Instantiate(p_EnergiePanelGUI) as EnergiePanelGUI;
		energiePanelGUI.transform.parent = go_top_comps.transform;
		energiePanelGUI.transform.localPosition = new Vector3(450, 320, -1);
		energiePanelGUI.Init(false);
	}

	private void PositionThis()
	{
		// Half the screen extents, so offsets are measured from the centre. For example, width
		// 1024 gives sWidth 512, and the start button lands at x = 317.
		var sWidth = GfxSettings.Instance().GetScreenWidth() / 2f;
		var sHeight = GfxSettings.Instance().GetScreenHeight() / 2f;
		this.userCashInfoGUI.transform.localPosition = new Vector3(sWidth - 180, sHeight - 50, -1);
		this.btn_start.transform.localPosition = new Vector3(sWidth - 195, -sHeight + 70, -1);
		this.btn_garage.transform.localPosition = new Vector3(-sWidth + 195, -sHeight + 70, -1);
		this.ps_logo.transform.localPosition = new Vector3(-sWidth + 150, sHeight - 90, -1);
		this.energiePanelGUI.transform.localPosition = new Vector3(-sWidth + 110, sHeight - 100, -1);
	}

	public void ReInit()
	{
		foreach(PerkGUI p in perkGUIs)
		{
			p.ReInit();
		}
		
		PerkItem perkItem = null;
		// Shows the description of the most recently selected perk, the last id in the list. If no
		// perk is selected or the id has no PerkItem, a localized prompt is shown instead.
		if(CGame.Instance.player.selectedPerkItemIds.Count > 0)
		{
			perkItem = PerkItem.GetPerkItem(CGame.Instance.player.selectedPerkItemIds[CGame.Instance.player.selectedPerkItemIds.Count - 1]);
		}
		if(perkItem != null)
		{
			lbl_perk_description.SetText(perkItem.Description);
		}
		else
		{
			lbl_perk_description.SetText(Localization.Localize("STARTGAMEMODE_select_perk"));
		}
		// Re-applies label colours and texts, including the current player level.
		InitLabels();
	}

	/// <summary>
	/// Hides all four groups at once, waits 0.2 s of scaled time, then deactivates only the left
	/// and right groups.
	/// </summary>
	private IEnumerator OnClose()
	{
		go_top_comps.animation.Play("HideAnimTop");
		go_bottom_comps.animation.Play("HideAnimBottom");
		go_left_comps.animation.Play("HideAnimLeft");
		go_right_comps.animation.Play("HideAnimRight");
		yield return new WaitForSeconds(0.2f);

		if(go_left_comps != null)
		{
			go_left_comps.SetActive(false);
		}
		if(go_right_comps != null)
		{
			go_right_comps.SetActive(false);
		}
	}

	private void OnBtn_Start_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.RELEASE :
			case POINTER_INFO.INPUT_EVENT.TAP :
				// RELEASE and TAP act only when CGame allows input release for the target.
				if(!CGame.IsInputReleaseEnabled(ptr.targetObj))
					return;
				this.OnStart();
				break;
		}
	}

	private void OnStart()
	{
		// The check applies only when the energy system is on. If the player's energy is below the
		// current vehicle's energyConsume, the energy-buy popup opens and nothing else changes.
		if(CGame.Instance.player.GetEnergy() < Gamelogic.Instance.gameMode.vehicle.vParams.energyConsume && CGame.HasEnergySystem)
		{
			CGame.popupLayer.ShowEnergieBuyGUI();
			return;
		}

		// Day advances only after the energy check has passed.
		CGame.Instance.player.Day++;
		TutorialSystem.Complete(Tutorial.eID.play_on_startgamemode);
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.Instance.StartCoroutine(OnPlay());
	}

	IEnumerator OnPlay()
	{
		yield return CGame.Instance.StartCoroutine(OnClose());
		// Only the desert, city and winter levels send an event; any other level sends none.
		switch(Application.loadedLevel)
		{
			case (int)CGame.eApplicationLevels.game_desert:
				PluginManager.analytics.TrackEvent(eEvent.START_GAMEMODE, new Dictionary<string, string>() { { "value", "Wasteland" } }, false);
				break;
			case (int)CGame.eApplicationLevels.game_city:
				PluginManager.analytics.TrackEvent(eEvent.START_GAMEMODE, new Dictionary<string, string>() { { "value", "Metropolis" } }, false);
				break;
			case (int)CGame.eApplicationLevels.game_winter:
				PluginManager.analytics.TrackEvent(eEvent.START_GAMEMODE, new Dictionary<string, string>() { { "value", "Tundra" } }, false);
				break;
		}


		CGame.menuLayer.CloseStartGameModeGUI();
		CGame.menuLayer.ShowHUD();
		Gamelogic.Instance.StartGameMode();
		SoundManager.Instance.stopEndGameMusic();
		SoundManager.Instance.PlayIngameMusic();

		// Set after StartGameMode, and only when a generator instance exists.
		if(RoadObjectGenerator.instance != null)
			RoadObjectGenerator.instance.hasExtraChancePowerups = 
				CGame.Instance.player.selectedPerkItemIds.Contains(PerkItem.eID.more_powerups);
	}

	private void OnBtn_Garage_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.RELEASE :
			case POINTER_INFO.INPUT_EVENT.TAP :
				if(!CGame.IsInputReleaseEnabled(ptr.targetObj))
					return;
				CGame.Instance.StartCoroutine(OnGarage());
				break;
		}
	}

	private IEnumerator OnGarage()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		// Records which garage menu to return to. The perk cash is added before the hide animation
		// runs.
		CGame.lastGarageMenu = 1;
		
		foreach(PerkItem.eID pId in CGame.Instance.player.selectedPerkItemIds)
		{
			PerkItem pi = PerkItem.GetPerkItem(pId);
			if(pi != null){
				CGame.Instance.player.Cash += pi.Cash;
			}
		}
		
		yield return CGame.Instance.StartCoroutine(OnClose());
		CGame.menuLayer.CloseStartGameModeGUI();
		// The loading GUI coroutine finishes before the scene change is requested.
		yield return CGame.Instance.StartCoroutine(CGame.menuLayer.ShowGameLoadingGUI());
		CGame.Instance.ChangeScene(CGame.eApplicationLevels.garage);
	}
}
