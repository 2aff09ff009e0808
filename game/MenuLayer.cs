/*
 * Creates and destroys the menu screens and the in-game HUD, and forwards calls to whichever of
 * them is open. Each Show method first closes any earlier instance of the same screen, so this
 * layer tracks at most one of each. Each Close method destroys the screen, clears its field and
 * unloads unused assets a frame later. The static mainCamera is shared by all screens: Show
 * methods store Camera.main and several of them disable it, while Close methods enable it again.
 * The forwarding methods do nothing when their screen is not open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MenuLayer : MonoBehaviour
{
	/// <summary>
	/// The main menu and garage prefabs are loaded through Resources on every access, while the
	/// others come from serialized fields. The delayed UnloadUnusedAssets in the Close methods can
	/// therefore release the assets loaded this way once their screen is gone.
	/// </summary>
	public MainMenuGUI p_mainMenuGUI{get{return Resources.Load<MainMenuGUI>("MainMenuGUI");}}
	public StartGameModeGUI p_startGameModeGUI_p;
	public StartGameModeGUI p_startGameModeGUI{get{return p_startGameModeGUI_p;}}
	public GarageGUI p_garageGUI{get{return Resources.Load<GarageGUI>("GarageGUI");}}
	public ResultsGUI p_resultsGUI_p;
	public ResultsGUI p_resultsGUI{get{return p_resultsGUI_p;}}
	public Results1GUI p_results1GUI_p;
	public Results1GUI p_results1GUI{get{return p_results1GUI_p;}}
	public HUD p_HUD_p;
	public HUD p_HUD{get{return p_HUD_p;}}
	public GameLoadingGUI p_gameLoadingGUI_p;
	public GameLoadingGUI p_gameLoadingGUI{get{return p_gameLoadingGUI_p;}}
	public FadeGUI p_fadeGUI_p;
	public FadeGUI p_fadeGUI{get{return p_fadeGUI_p;}}
	
	/// <summary>
	/// Static, so every screen and EnableMainCamera share the one camera stored by the Show
	/// methods; it stays null until a Show method stores Camera.main.
	/// </summary>
	public static Camera mainCamera;
	private MainMenuGUI mainMenuGUI;
	private StartGameModeGUI startGameModeGUI;
	private GarageGUI garageGUI;
	private ResultsGUI resultsGUI;
	private Results1GUI results1GUI;
	[NonSerialized]
	public HUD hud;
	private GameLoadingGUI gameLoadingGUI;
	private FadeGUI fadeGUI;
	
	public void ShowMainMenuGUI()
	{
		// Camera.main is null while the menu is already open (its camera is disabled), so the
		// stored camera is kept then.
		if (Camera.main != null)
			mainCamera = Camera.main;
		
		// CGame.lastGarageMenu is set to 0 here and to 1 by both ShowGarageGUI overloads.
		CGame.lastGarageMenu = 0;
		
		// CloseMainMenuGUI enables the camera and its rotation, so the two lines at the end must
		// stay after it to switch them off again. Both dereference mainCamera, which must have
		// been stored by an earlier call if Camera.main is null now.
		CloseMainMenuGUI();
		mainMenuGUI = Instantiate(p_mainMenuGUI) as MainMenuGUI;
		mainMenuGUI.transform.parent = this.transform;
		mainMenuGUI.Init();
		
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.stopSounds();
		}
		
		mainCamera.gameObject.GetComponent<GarageCamera>().Rotate = false;
		mainCamera.enabled = false;
	}
	
	public void CloseMainMenuGUI()
	{
		if (mainMenuGUI != null)
		{
			Destroy(mainMenuGUI.gameObject);
			mainMenuGUI = null;

			// Destroy takes effect at the end of the frame, so the unload waits one frame, until
			// the screen no longer holds its assets.
			Util.CallWithOneFrameDelay(() =>
			{
				Resources.UnloadUnusedAssets();
			});
		}
		
		mainCamera.enabled = true;
		mainCamera.gameObject.GetComponent<GarageCamera>().Rotate = true;
	}
	
	public void ShowStartGameModeGUI()
	{
		// Closing first re-enables the stored camera, so Camera.main can find it again (when it is
		// tagged as the main camera) before it is stored and disabled.
		CloseStartGameModeGUI();
		
		if (Camera.main != null)
		{
			mainCamera = Camera.main;
			mainCamera.enabled = false;
		}
		
		startGameModeGUI = Instantiate(p_startGameModeGUI) as StartGameModeGUI;
		startGameModeGUI.transform.parent = this.transform;
		startGameModeGUI.Init();
	}
	
	public void RefreshStartGameModeGUIOkButtons()
	{
		if (startGameModeGUI != null)
			startGameModeGUI.InitOkButtons();
	}
	
	/// <summary>
	/// ReInit runs first, so the ok-button lists built next point at the new buttons; each step is
	/// skipped when its screen is not open.
	/// </summary>
	public void ReInitStartGameModeGUI()
	{
		if (startGameModeGUI != null)
			startGameModeGUI.ReInit();
		
		// auch button input neu setzen, da neue buttons
		RefreshStartGameModeGUIOkButtons();
		
		// auch für ResultsGUI
		RefreshResults1OkButtons();
	}
	
	public void CloseStartGameModeGUI()
	{
		// The camera is enabled before the null check, so calling this with no start-mode screen
		// open still enables it.
		if (mainCamera != null)
			mainCamera.enabled = true;
		
		if (startGameModeGUI != null)
		{
			Destroy(startGameModeGUI.gameObject);
			startGameModeGUI = null;
			
			// close all active tutorials
			TutorialSystem.RemoveTutorials();

			Util.CallWithOneFrameDelay(() =>
			{
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	/// <summary>
	/// Behaves as ShowGarageGUI(true).
	/// </summary>
	public void ShowGarageGUI()
	{
		CGame.lastGarageMenu = 1;
		
		CloseGarageGUI();
		garageGUI = Instantiate(p_garageGUI) as GarageGUI;
		garageGUI.transform.parent = this.transform;
		garageGUI.Init(true);
		
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.stopSounds();
		}
	}
	
	public void ShowGarageGUI(bool animateCam)
	{
		CGame.lastGarageMenu = 1;
		
		CloseGarageGUI();
		garageGUI = Instantiate(p_garageGUI) as GarageGUI;
		garageGUI.transform.parent = this.transform;
		garageGUI.Init(animateCam);
		
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.stopSounds();
		}
	}
	
	public void RefreshGarageGUI()
	{
		if (garageGUI != null)
		{
			garageGUI.Refresh();
		}
	}
	
	public void RefreshGarageGUI_EnergiePanel()
	{
		if (garageGUI != null)
		{
			garageGUI.RefreshEnergiePanelGUI();
		}
	}
	
	public void ReInitGarageGUIVehicleInfo()
	{
		
		if (garageGUI != null)
		{
			garageGUI.InitVehicleInfos();
		}
	}
	
	public void CloseGarageGUI()
	{
		if (garageGUI != null)
		{
			Destroy(garageGUI.gameObject);
			garageGUI = null;
			
			// close all active tutorials
			TutorialSystem.RemoveTutorials();

			Util.CallWithOneFrameDelay(() =>
			{
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	public void ShowResultsGUI(Results results)
	{
		CloseResultsGUI();
		
		// Unlike the other Show methods, this stores Camera.main without a null check, so a main
		// camera must be enabled when it is called.
		mainCamera = Camera.main;
		mainCamera.enabled = false;
		
		resultsGUI = Instantiate(p_resultsGUI) as ResultsGUI;
		resultsGUI.transform.parent = this.transform;
		resultsGUI.Init(results);
	}
	
	public void RefreshResultsGUI_GameCenterButton()
	{
		if (resultsGUI != null)
		{
			resultsGUI.RefreshGameCenterButton();
		}
	}
	
	public void RefreshResultsGUI_GameCenterFriends()
	{
		if (resultsGUI != null)
		{
			resultsGUI.RefreshGameCenterFriends();
		}
	}
	
	public void RefreshResultsGUILevel()
	{
		if (resultsGUI != null)
		{
			resultsGUI.RefreshLevel();
		}
	}
	
	public void PlayResultsRemeges()
	{
		if (resultsGUI != null)
		{
			resultsGUI.PlayRemeges(true);
		}
	}
	
	public void CloseResultsGUI()
	{
		if (resultsGUI != null)
		{
			Destroy(resultsGUI.gameObject);
			resultsGUI = null;
			
			// close all active tutorials
			TutorialSystem.RemoveTutorials();

			Util.CallWithOneFrameDelay(() =>
			{
				Resources.UnloadUnusedAssets();
			});
		}
		
		if (mainCamera != null)
			mainCamera.enabled = true;
	}
	
	public void ShowResults1GUI(Results results)
	{
		CloseResults1GUI();
		
		// This screen leaves the camera running; only CloseResults1GUI touches it, and only to
		// enable it.
		if (Camera.main != null)
			mainCamera = Camera.main;
		
		results1GUI = Instantiate(p_results1GUI) as Results1GUI;
		results1GUI.transform.parent = this.transform;
		results1GUI.Init(results);
	}
	
	public bool IsResults1GUIOpen()
	{
		return results1GUI != null;
	}
	
	public void RefreshResults1GUILevel()
	{
		if (results1GUI != null)
		{
			results1GUI.RefreshLevel();
		}
	}
	
	public void PlayResults1Remeges()
	{
		if (results1GUI != null)
		{
			results1GUI.PlayRemeges(true);
		}
	}
	
	public void RefreshResults1OkButtons()
	{
		if (results1GUI != null)
		{
			results1GUI.InitOkButtons();
		}
	}
	
	public void CloseResults1GUI()
	{
		if (results1GUI != null)
		{
			Destroy(results1GUI.gameObject);
			results1GUI = null;

			Util.CallWithOneFrameDelay(() =>
			{
				Resources.UnloadUnusedAssets();
			});
		}
		
		if (mainCamera != null)
			mainCamera.enabled = true;
	}
	
	// hud
	public void ShowHUD()
	{
		// Unlike the menu screens, the HUD is not parented to this transform.
		CloseHUD();
		hud = Instantiate(p_HUD) as HUD;
		hud.Init();
	}
	
	public void SetHUDEnabled(bool enabled)
	{
		if (hud != null)
		{
			hud.gameObject.SetActive(enabled);
		}
	}

	public void HUD_OnVideoEnded()
	{
		if (hud != null)
			hud.OnVideoEnded();
	}
	public void SetHUDStartGame()
	{
		if (hud != null)
		{
			hud.SetStartGame();
		}
	}
	
	public void SetDamageTaken(int val)
	{
		if (hud != null)
		{
			// SetDamageTaken is a coroutine run on CGame.Instance, so this call returns before it
			// finishes.
			CGame.Instance.StartCoroutine(hud.SetDamageTaken(val));
		}
	}
	
	public void SetHUDCombo(int comboVal)
	{
		if (hud != null)
		{
			hud.SetCombo(comboVal);
		}
	}
	
	public void SetHUDComboLost(int score)
	{
		if (hud != null)
		{
			hud.SetComboLost(score);
		}
	}
	
	public void SetHUDComboProgress(float actual, float max)
	{
		if (hud != null)
		{
			hud.SetComboProgress(actual, max);
		}
	}
	
	public void SetHUDScore(int score)
	{
		if (hud != null)
		{
			hud.SetScore(score);
		}
	}
	
	public void SetHUDDistance(int distance)
	{
		if (hud != null)
		{
			hud.SetDistance(distance);
		}
	}
	
	public void AddHUDScore(int score)
	{
		if (hud != null)
		{
			hud.AddScore(score);
		}
	}
	
	public void SetHUDPlusScore(int plusscore, string reason)
	{
		if (hud != null)
		{
			hud.SetPlusScore(plusscore, reason);
		}
	}
	
	public void HideReviveGUI()
	{
		if (hud != null)
		{
			hud.ResetDeathType();
			hud.hideReviveGUI();
		}
	}
	
	public void AddIngameMessage(IngameMessage message)
	{
		if (hud != null)
		{
			hud.AddIngameMessage(message);
		}
	}
	
	public void CloseHUD()
	{
		if (hud != null)
		{
			Destroy(hud.gameObject);
			hud = null;

			Util.CallWithOneFrameDelay(() =>
			{
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	// game loading
	public IEnumerator ShowGameLoadingGUI()
	{
		// The coroutine yields until GameLoadingGUI.Init finishes, which lets a caller such as
		// MapItemGUI.OnPlay change scenes only afterwards.
		CloseGameLoadingGUI();
		gameLoadingGUI = Instantiate(p_gameLoadingGUI) as GameLoadingGUI;
		gameLoadingGUI.transform.parent = this.transform;
		gameLoadingGUI.transform.localPosition = new Vector3(0f, 0f, -100f);
		
		yield return CGame.Instance.StartCoroutine(gameLoadingGUI.Init());
	}
	
	public void CloseGameLoadingGUI()
	{
		if (gameLoadingGUI != null)
		{
			Destroy(gameLoadingGUI.gameObject);
			gameLoadingGUI = null;

			Util.CallWithOneFrameDelay(() =>
			{
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	// fade
	public IEnumerator ShowFadeGUI(bool show)
	{
		CloseFadeGUI();
		fadeGUI = Instantiate(p_fadeGUI) as FadeGUI;
		fadeGUI.transform.parent = this.transform;
		// The fade layer sits at local z -1500 and the loading screen at -100, both set after
		// parenting, so the values are relative to this layer.
		fadeGUI.transform.localPosition = new Vector3(0f, 0f, -1500f);
		
		// A new FadeGUI replaces any old one whether it shows or hides, and it stays until
		// CloseFadeGUI destroys it.
		if (show)
		{
			yield return CGame.Instance.StartCoroutine(fadeGUI.Show());
		}
		else
		{
			yield return CGame.Instance.StartCoroutine(fadeGUI.Hide());
		}
	}
	
	public void CloseFadeGUI()
	{
		if (fadeGUI != null)
		{
			Destroy(fadeGUI.gameObject);
			fadeGUI = null;

			Util.CallWithOneFrameDelay(() =>
			{
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	
	
	
	/// <summary>
	/// Only the main menu is refreshed; other open screens keep their text.
	/// </summary>
	public void RefreshLocalization()
	{
		if (mainMenuGUI != null)
		{
			mainMenuGUI.RefreshLocalization();
		}
	}
	
	// usercashinfogui
	public void RefreshUserCashInfoGUI()
	{
		// Every open screen that carries a cash widget is refreshed, not just the first one found.
		if (garageGUI != null)
		{
			garageGUI.RefreshUserCashInfoGUI();
		}
		if (resultsGUI != null)
		{
			resultsGUI.RefreshUserCashInfoGUI();
		}
		if (results1GUI != null)
		{
			results1GUI.RefreshUserCashInfoGUI();
		}
		if (startGameModeGUI != null)
		{
			startGameModeGUI.RefreshUserCashInfoGUI();
		}
	}
	
	public UserCashInfoGUI GetUserCashInfoGUI()
	{
		// When several screens are open, the first in the order garage, results, results1,
		// start-mode wins; the result is null when none is open.
		if (garageGUI != null)
		{
			return garageGUI.GetUserCashInfoGUI();
		}
		else if (resultsGUI != null)
		{
			return resultsGUI.GetUserCashInfoGUI();
		}
		else if (results1GUI != null)
		{
			return results1GUI.GetUserCashInfoGUI();
		}
		else if (startGameModeGUI != null)
		{
			return startGameModeGUI.GetUserCashInfoGUI();
		}
		return null;
	}
	
	/// <summary>
	/// Enables the stored camera without touching GarageCamera rotation, unlike CloseMainMenuGUI.
	/// </summary>
	public void EnableMainCamera()
	{
		if (MenuLayer.mainCamera != null)
			MenuLayer.mainCamera.enabled = true;
	}
}
