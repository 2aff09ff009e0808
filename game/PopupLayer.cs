/*
 * Opens and closes the game's modal popups and stacks them so that only the newest one is visible.
 * Most Show methods close an earlier instance of the same popup and hide the menu layer. They then
 * instantiate a prefab, either from an inspector field or from Resources, move the shared static
 * depth ACTIVE_Z back by DISTANCE_Z, call the popup's Init and push it onto the static popups
 * list, which deactivates the popups below it. The Close methods reverse this: they pop the popup,
 * restore ACTIVE_Z and destroy the object, show the menu again once ACTIVE_Z is back at zero, and
 * unload unused assets one frame later. HasPopup reads only ACTIVE_Z, so every Show must be
 * matched by its Close for the menu to come back.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PopupLayer : MonoBehaviour {
	/// <summary>
	/// Prefabs for the popups created straight from fields; as public MonoBehaviour fields they are
	/// set in the Unity inspector. The other popup types are loaded from Resources through their
	/// properties instead.
	/// </summary>
	public PauseGUI p_pauseGUI_p;
	public InfoPopupGUI p_infoPopupGUI_p;
	public LevelUpGUI p_levelUpGUI_p;
	public PopupOkCancelGUI p_popupOkCancelGUI_p;
	public RateNowPopupGUI p_RateNowPopupGUI_p;
	public NotEnoughMoneyGUI p_notEnoughMoneyGUI_p;
	public UnlockPopupGUI p_UnlockPopupGUI_p;
	public WeaponPopupGUI p_WeaponPopupGUI_p;

	public EnergieBuyGUI p_EnergieBuyGUI_p;
	public EnergieUpgradeGUI p_EnergieUpgradeGUI_p;

	public RemindPopupGUI p_RemindPopupGUI_p;

	public CoinRewardGUI p_CoinRewardGUI_p;

	public SharePopupGUI p_SharePopupGUI_p;

	public IAPScreenGUI p_iapScreenGUI_p;



	// Variables
	public static Camera mainCamera = null;

	/// <summary>
	/// Depth of the topmost popup, shared by every PopupLayer because it is static. It starts at 0
	/// and drops by DISTANCE_Z for each open popup, so with two popups open it is -1000.
	/// </summary>
	static float _activeZ = 0f;
	public static float ACTIVE_Z {
		set { _activeZ = value;}
		get { return _activeZ;}
	}

	/// <summary>
	/// Depth step between stacked popups. Show subtracts it and Close adds it back. Example:
	/// opening pause and then info gives -500 and then -1000. Closing info returns to -500, so the
	/// menu stays hidden; closing pause returns to 0 and brings the menu back.
	/// </summary>
	public static float DISTANCE_Z = 500f;

	/// <summary>
	/// Live instance of each popup type, null while that popup is closed. The Has* methods and the
	/// null guards in the Close methods test these references, and each Close resets its reference
	/// to null so the depth is restored only once.
	/// </summary>
	PauseGUI pauseGUI = null;

	InfoPopupGUI infoPopupGUI = null;

	LevelUpGUI levelUpGUI = null;

	PopupOkCancelGUI popupOkCancelGUI = null;

	RateNowPopupGUI rateNowPopupGUI = null;

	NotEnoughMoneyGUI notEnoughMoneyGUI = null;

	OptionsGUI optionsGUI = null;

	DailyBonusGUI dailyBonusGUI = null;

	MapGUI mapGUI = null;

	Check18GUI check18GUI = null;

	CheckCloudGUI checkCloudGUI = null;

	UnlockPopupGUI unlockPopupGUI = null;

	WeaponPopupGUI weaponPopupGUI = null;

	TutorialGUI tutorialGUI = null;

	EnergieBuyGUI energieBuyGUI = null;
	EnergieUpgradeGUI energieUpgradeGUI = null;

	SpecialOfferPopupGUI specialOfferPopupGUI = null;

	OfferDoubleCashGUI offerDoubleCashGUI = null;

	OfferGoPremiumGUI offerGoPremiumGUI = null;

	RemindPopupGUI remindPopupGUI = null;

	GameCreditsGUI gameCreditsGUI = null;

	UserStatisticGUI userStatisticGUI = null;

	CoinRewardGUI coinRewardGUI = null;

	OfferFacebookLikeGUI offerFacebookLikeGUI = null;

	QuitPopupGUI quitPopupGUI = null;

	SharePopupGUI sharePopupGUI = null;

	WhatsNewGUI whatsNewGUI = null;

	IAPScreenGUI iapScreenGUI = null;
	
	// Properties
	public PauseGUI p_pauseGUI {
		// Plain getter for an inspector prefab; the matching Show method instantiates from it.
		get { return p_pauseGUI_p;}
	}

	public InfoPopupGUI p_infoPopupGUI {
		get { return p_infoPopupGUI_p;}
	}

	public LevelUpGUI p_levelUpGUI {
		get { return p_levelUpGUI_p;}
	}

	public PopupOkCancelGUI p_popupOkCancelGUI {
		get { return p_popupOkCancelGUI_p;}
	}

	public RateNowPopupGUI p_RateNowPopupGUI {
		get { return p_RateNowPopupGUI_p;}
	}

	public NotEnoughMoneyGUI p_notEnoughMoneyGUI {
		get { return p_notEnoughMoneyGUI_p;}
	}

	/// <summary>
	/// Calls Resources.Load on every read and caches nothing. Each Show reads it once, so the
	/// prefab must sit in a Resources folder under exactly this path.
	/// </summary>
	public OptionsGUI p_optionsGUI {
		get { return Resources.Load<OptionsGUI>("OptionsGUI");}
	}
	
	public DailyBonusGUI p_DailyBonusGUI {
		get { return Resources.Load<DailyBonusGUI>("DailyBonusGUI");}
	}

	public MapGUI p_MapGUI {
		get { return Resources.Load<MapGUI>("MapGUI");}
	}

	public Check18GUI p_Check18GUI {
		get { return Resources.Load<Check18GUI>("Check18GUI");}
	}

	public CheckCloudGUI p_CheckCloudGUI {
		get { return Resources.Load<CheckCloudGUI>("CloudCheckGUI");}
	}

	

	public UnlockPopupGUI p_UnlockPopupGUI {
		get { return p_UnlockPopupGUI_p;}
	}

	public WeaponPopupGUI p_WeaponPopupGUI {
		get { return p_WeaponPopupGUI_p;}
	}

	public EnergieBuyGUI p_EnergieBuyGUI {
		get { return p_EnergieBuyGUI_p;}
	}

	public EnergieUpgradeGUI p_EnergieUpgradeGUI {
		get { return p_EnergieUpgradeGUI_p;}
	}

	public SpecialOfferPopupGUI p_SpecialOfferPopupGUI {
		get { return Resources.Load<SpecialOfferPopupGUI>("SpecialOfferPopupGUI");}
	}

	public OfferDoubleCashGUI p_OfferDoubleCashGUI {
		get { return Resources.Load<OfferDoubleCashGUI>("OfferDoubleCashGUI");}
	}

	public OfferGoPremiumGUI p_OfferGoPremiumGUI {
		get { return Resources.Load<OfferGoPremiumGUI>("OfferGoPremiumGUI");}
	}

	public TutorialGUI p_TutorialGUI {
		get { return Resources.Load<TutorialGUI>("TutorialGUI");}
	}

	public RemindPopupGUI p_RemindPopupGUI {
		get { return p_RemindPopupGUI_p;}
	}

	public GameCreditsGUI p_GameCreditsGUI {
		get { return Resources.Load<GameCreditsGUI>("GameCreditsGUI");}
	}

	public CoinRewardGUI p_CoinRewardGUI {
		get { return p_CoinRewardGUI_p;}
	}

	public OfferFacebookLikeGUI p_OfferFacebookLikeGUI {
		get { return Resources.Load<OfferFacebookLikeGUI>("OfferFacebookLikeGUI");}
	}

	public QuitPopupGUI p_QuitPopupGUI {
		get { return Resources.Load<QuitPopupGUI>("QuitPopupGUI");}
	}

	public SharePopupGUI p_SharePopupGUI {
		get { return p_SharePopupGUI_p;}
	}

	public WhatsNewGUI p_WhatsNewGUI {
		get { return Resources.Load<WhatsNewGUI>("WhatsNewGUI");}
	}

	public IAPScreenGUI p_iapScreenGUI {
		get { return p_iapScreenGUI_p;}
	}

	public UserStatisticGUI p_UserStatisticGUI {
		get { return Resources.Load<UserStatisticGUI>("UserStatisticGUI");}
	}




	// Functions
	public void ShowPauseGUI () {
		// Closing first means a second call replaces the open pause popup instead of stacking a
		// copy. The close adds DISTANCE_Z back before this method subtracts it again, so ACTIVE_Z
		// stays balanced.
		ClosePauseGUI();

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);

		// show popup
		pauseGUI = Instantiate(p_pauseGUI) as PauseGUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		// The popup is instantiated without a parent, so its local position is also its world
		// position. Setting z to ACTIVE_Z puts each newer popup 500 units further along -z than
		// the one below it.
		pauseGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);

		// Init runs before AddPopup, so the popups underneath are still active while the new one
		// sets itself up.
		pauseGUI.Init();

		// Pushes the popup onto the static stack and deactivates every popup already in it,
		// leaving only this one visible.
		AddPopup(pauseGUI);
	}

	public bool HasPausePopup () {
		return pauseGUI != null;
	}

	public void PauseGUI_OnResume () {
		if (pauseGUI != null) {
			// The coroutine is hosted on CGame.Instance rather than on this layer. Its run
			// therefore does not depend on this layer's GameObject staying active, because Unity
			// stops a coroutine when its host object is deactivated.
			CGame.Instance.StartCoroutine(pauseGUI.OnResume());
		}
	}

	public void ReInitPauseGUI () {
		if (pauseGUI != null) {
			pauseGUI.ReInit();
		}
	}

	public void ClosePauseGUI () {
		if (pauseGUI != null) {
			// Popping from the stack reactivates whatever popup is now on top. With pause opened
			// over the map, closing pause makes the map visible again.
			RemovePopup(pauseGUI);

			// Undoes the depth shift made by Show. The null guard above and the reset to null
			// below make sure this runs once per shown popup.
			ACTIVE_Z += DISTANCE_Z;
			// Destroy takes effect at the end of the current frame, not immediately.
			GameObject.Destroy(pauseGUI.gameObject);
			pauseGUI = null;

			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}

			// Delayed by one frame so the object destroyed above is really gone, and its assets
			// count as unused when Resources.UnloadUnusedAssets scans.
			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	public void ShowInfoPopupGUI (string text) {
		CloseInfoPopupGUI();

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);

		// show help
		infoPopupGUI = Instantiate(p_infoPopupGUI) as InfoPopupGUI;

		// set help to pole position
		ACTIVE_Z -= DISTANCE_Z;
		infoPopupGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		// Tilts the popup 3 degrees around z. Some popups here use 3, some 0, and some keep the
		// prefab's own rotation.
		infoPopupGUI.transform.localEulerAngles = new Vector3(0f, 0f, 3f);

		infoPopupGUI.Init(text);

		AddPopup(infoPopupGUI);
	}

	public bool HasActiveInfoPopup () {
		return infoPopupGUI != null;
	}

	public void CloseInfoPopupGUI () {
		if (infoPopupGUI != null) {
			RemovePopup(infoPopupGUI);

			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(infoPopupGUI.gameObject);
			infoPopupGUI = null;

			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}

			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	/// <summary>
	/// Coroutine that shows the level-up popup and does not finish until that popup is closed, so a
	/// caller that yields on it waits for the player.
	/// </summary>
	public IEnumerator ShowLevelUpGUI () {
		CloseLevelUpGUI();

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);

		// show popup
		levelUpGUI = Instantiate(p_levelUpGUI) as LevelUpGUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		levelUpGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);

		levelUpGUI.Init();

		AddPopup(levelUpGUI);

		// Polls every 0.5 s, so the coroutine may end up to half a second after CloseLevelUpGUI
		// runs.
		while (levelUpGUI != null) {
			yield return new WaitForSeconds(0.5f);
		}
	}

	public bool IsLevelUpCoinParticle () {
		// False whenever the level-up popup is closed; otherwise it reports the popup's coin
		// particle flag.
		return levelUpGUI != null && levelUpGUI.isCoinParticle;
	}

	public void CloseLevelUpGUI () {
		if (levelUpGUI != null) {
			RemovePopup(levelUpGUI);

			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(levelUpGUI.gameObject);
			levelUpGUI = null;

			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}

			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	/// <summary>
	/// onClick is handed to the popup's Init; this layer never invokes it itself.
	/// </summary>
	public void ShowPopupOkCancelGUI (string text, Action onClick) {
		ClosePopupOkCancelGUI();

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);

		// show popup
		popupOkCancelGUI = Instantiate(p_popupOkCancelGUI) as PopupOkCancelGUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		popupOkCancelGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		popupOkCancelGUI.transform.localEulerAngles = new Vector3(0f, 0f, 3f);

		popupOkCancelGUI.Init(text, onClick);

		AddPopup(popupOkCancelGUI);
	}
	
	public void ClosePopupOkCancelGUI () {
		if (popupOkCancelGUI != null) {
			RemovePopup(popupOkCancelGUI);

			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(popupOkCancelGUI.gameObject);
			popupOkCancelGUI = null;

			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}

			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	public void ShowRateNowPopupGUI (string title, string text, Action onClickRate, Action onClickLater, Action onClickNever) {
		CloseRateNowPopupGUI();

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);

		// show popup
		rateNowPopupGUI = Instantiate(p_RateNowPopupGUI) as RateNowPopupGUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		rateNowPopupGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		rateNowPopupGUI.transform.localEulerAngles = new Vector3(0f, 0f, 3f);

		rateNowPopupGUI.Init(title, text, onClickRate, onClickNever, onClickLater);

		AddPopup(rateNowPopupGUI);
	}

	public void CloseRateNowPopupGUI () {
		if (rateNowPopupGUI != null) {
			RemovePopup(rateNowPopupGUI);

			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(rateNowPopupGUI.gameObject);
			rateNowPopupGUI = null;

			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}

			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	public void ShowNotEnoughMoneyGUI () {
		CloseNotEnoughMoneyGUI();

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);

		// show popup
		notEnoughMoneyGUI = Instantiate(p_notEnoughMoneyGUI) as NotEnoughMoneyGUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		notEnoughMoneyGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		notEnoughMoneyGUI.transform.localEulerAngles = new Vector3(0f, 0f, 3f);

		notEnoughMoneyGUI.Init();

		AddPopup(notEnoughMoneyGUI);
	}

	public void CloseNotEnoughMoneyGUI () {
		if (notEnoughMoneyGUI != null) {
			RemovePopup(notEnoughMoneyGUI);

			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(notEnoughMoneyGUI.gameObject);
			notEnoughMoneyGUI = null;

			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}

			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	public void ShowOptionsGUI () {
		// Overload that opens options with instant set to false.
		ShowOptionsGUI(false);
	}

	/// <summary>
	/// Unlike most Show methods, this one leaves the menu layer active. CloseOptionsGUI still shows
	/// the menu once the depth returns to zero.
	/// </summary>
	public void ShowOptionsGUI (bool instant) {
		CloseOptionsGUI();

		// show popup
		optionsGUI = Instantiate(p_optionsGUI) as OptionsGUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		optionsGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);

		optionsGUI.Init(instant);

		AddPopup(optionsGUI);
	}
	
	public void CloseOptionsGUI () {
		if (optionsGUI != null) {
			RemovePopup(optionsGUI);

			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(optionsGUI.gameObject);
			optionsGUI = null;

			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}

			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	public void ShowDailyBonusGUI (DailyBonus db) {
		CloseDailyBonusGUI();

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);

		// show popup
		dailyBonusGUI = Instantiate(p_DailyBonusGUI) as DailyBonusGUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		dailyBonusGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);

		dailyBonusGUI.Init(db);

		AddPopup(dailyBonusGUI);
	}
	
	public void CloseDailyBonusGUI () {
		if (dailyBonusGUI != null) {
			RemovePopup(dailyBonusGUI);

			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(dailyBonusGUI.gameObject);
			dailyBonusGUI = null;

			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}

			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	public void ShowMapGUI () {
		CloseMapGUI();

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);

		// show popup
		mapGUI = Instantiate(p_MapGUI) as MapGUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		mapGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);

		mapGUI.Init();

		AddPopup(mapGUI);
	}

	/// <summary>
	/// Does nothing while the map popup is closed.
	/// </summary>
	public void RefreshMapGUI () {
		if (mapGUI != null) {
			mapGUI.Refresh();
		}
	}
	
	public void CloseMapGUI () {
		if (mapGUI != null) {
			// Besides the usual teardown, closing the map also calls
			// TutorialSystem.RemoveTutorials, which no other Close method here does.
			RemovePopup(mapGUI);

			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(mapGUI.gameObject);
			mapGUI = null;

			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}

			// reset tutorials
			TutorialSystem.RemoveTutorials();

			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	/// <summary>
	/// Coroutine that waits until the cloud check popup is closed before showing the age check, so
	/// the two are not shown together. ShowCheckCloudGUI waits the same way for this one.
	/// </summary>
	public IEnumerator ShowCheck18GUI () {
		CloseCheck18GUI();

		// Polls every 0.5 s; if no cloud check is open, the popup is shown in the same call that
		// starts the coroutine.
		while (checkCloudGUI != null) {
			yield return new WaitForSeconds(0.5f);
		}

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);

		// show popup
		check18GUI = Instantiate(p_Check18GUI) as Check18GUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		check18GUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		check18GUI.transform.localEulerAngles = new Vector3(0f, 0f, 3f);

		check18GUI.Init();

		AddPopup(check18GUI);
	}

	public bool HasCheck18GUI () {
		return check18GUI != null;
	}
	
	public void CloseCheck18GUI () {
		if (check18GUI != null) {
			RemovePopup(check18GUI);

			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(check18GUI.gameObject);
			check18GUI = null;
			
			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}

			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}

	/// <summary>
	/// Mirror of ShowCheck18GUI. It waits out an open age check first and then waits for storage to
	/// exist.
	/// </summary>
	public IEnumerator ShowCheckCloudGUI () {
		CloseCheckCloudGUI();

		// wait if other popup is open
		while (check18GUI != null) {
			yield return new WaitForSeconds(0.5f);
		}

		// yield return 0 resumes on the next frame, so this checks every frame until
		// Storage.Instance is set, and only then shows the popup.
		while (Storage.Instance == null) {
			yield return 0;
		}

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);

		// show popup
		checkCloudGUI = Instantiate(p_CheckCloudGUI) as CheckCloudGUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		checkCloudGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		checkCloudGUI.transform.localEulerAngles = new Vector3(0f, 0f, 3f);

		checkCloudGUI.Init();

		AddPopup(checkCloudGUI);
	}
	
	public bool HasCheckCloudGUI () {
		return checkCloudGUI != null;
	}

	public void CloseCheckCloudGUI () {
		if (checkCloudGUI != null) {
			RemovePopup(checkCloudGUI);

			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(checkCloudGUI.gameObject);
			checkCloudGUI = null;
			
			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}

			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}

	/// <summary>
	/// The unlock ids and the text go through to Init unchanged.
	/// </summary>
	public void ShowUnlockPopupGUI (string text, Vehicle.eVehicleID vId, Weapon.eWeaponID wId, PerkItem.eID pId) {
		CloseUnlockPopupGUI();

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);

		// show popup
		unlockPopupGUI = Instantiate(p_UnlockPopupGUI) as UnlockPopupGUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		unlockPopupGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		unlockPopupGUI.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

		unlockPopupGUI.Init(text, vId, wId, pId);

		AddPopup(unlockPopupGUI);
	}

	public bool HasActiveUnlockPopupGUI () {
		return unlockPopupGUI != null;
	}

	public void CloseUnlockPopupGUI () {
		if (unlockPopupGUI != null) {
			RemovePopup(unlockPopupGUI);

			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(unlockPopupGUI.gameObject);
			unlockPopupGUI = null;
			
			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}

			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	public void ShowWeaponPopupGUI () {
		CloseWeaponPopupGUI();

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);

		// show popup
		weaponPopupGUI = Instantiate(p_WeaponPopupGUI) as WeaponPopupGUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		weaponPopupGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);

		weaponPopupGUI.Init();

		AddPopup(weaponPopupGUI);

		// Disables the main camera while the weapon popup is open and keeps it in the static
		// mainCamera. Camera.main only finds enabled cameras tagged MainCamera, so the kept
		// reference is needed to turn it back on.
		if (Camera.main != null) {
			mainCamera = Camera.main;
			mainCamera.enabled = false;
		}
	}

	/// <summary>
	/// Rebuilds the open weapon popup's OK buttons; has no effect when it is closed.
	/// </summary>
	public void RefreshWeaponPopupOkButtons () {
		if (weaponPopupGUI != null) {
			weaponPopupGUI.InitOkButtons();
		}
	}

	public void CloseWeaponPopupGUI () {
		if (weaponPopupGUI != null) {
			RemovePopup(weaponPopupGUI);

			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(weaponPopupGUI.gameObject);
			weaponPopupGUI = null;
			
			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}

			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}

		// Runs outside the null guard, so the stored camera is re-enabled even if no weapon popup
		// was open. mainCamera is shared with the IAP screen, so closing either of the two turns
		// the camera back on.
		if (mainCamera != null) {
			mainCamera.enabled = true;
		}
	}
	
	/// <summary>
	/// The tutorial works differently from the other popups. It does not hide the menu and is never
	/// pushed onto the popups stack, so AddPopup never deactivates it when other popups open. It
	/// still shifts ACTIVE_Z, so while it is open HasPopup is true and closing other popups does
	/// not bring the menu back.
	/// </summary>
	public void ShowTutorialGUI (Tutorial.eIngameID index, string title, string text) {
		CloseTutorialGUI();

		// show popup
		tutorialGUI = Instantiate(p_TutorialGUI) as TutorialGUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		// Parented before the position is set, so the z value is relative to this layer rather
		// than to world space.
		tutorialGUI.transform.parent = transform;
		tutorialGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);

		tutorialGUI.Init(index, title, text);
	}
	
	public bool HasTutorialGUI () {
		return tutorialGUI != null;
	}

	/// <summary>
	/// Only restores the depth and destroys the object. It neither touches the popup stack nor
	/// reactivates the menu, even when it was the last thing open.
	/// </summary>
	public void CloseTutorialGUI () {
		if (tutorialGUI != null) {
			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(tutorialGUI.gameObject);
			tutorialGUI = null;
			
			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	public void ShowEnergieBuyGUI () {
		CloseEnergieBuyGUI();

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);

		// show popup
		energieBuyGUI = Instantiate(p_EnergieBuyGUI) as EnergieBuyGUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		energieBuyGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);

		energieBuyGUI.Init();

		AddPopup(energieBuyGUI);
	}

	public void CloseEnergieBuyGUI () {
		if (energieBuyGUI != null) {
			RemovePopup(energieBuyGUI);

			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(energieBuyGUI.gameObject);
			energieBuyGUI = null;

			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}
			
			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	public void ShowEnergieUpgradeGUI () {
		CloseEnergieUpgradeGUI();

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);

		// show popup
		energieUpgradeGUI = Instantiate(p_EnergieUpgradeGUI) as EnergieUpgradeGUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		energieUpgradeGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);

		energieUpgradeGUI.Init();

		AddPopup(energieUpgradeGUI);
	}

	public void CloseEnergieUpgradeGUI () {
		if (energieUpgradeGUI != null) {
			RemovePopup(energieUpgradeGUI);

			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(energieUpgradeGUI.gameObject);
			energieUpgradeGUI = null;

			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}
			
			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	/// <summary>
	/// The vehicle id, weapon id and buy type go through to Init unchanged.
	/// </summary>
	public void ShowSpecialOfferPopupGUI (Vehicle.eVehicleID vId, Weapon.eWeaponID wId, Player.eBuyType buyType) {
		CloseSpecialOfferPopupGUI();

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);

		// show popup
		specialOfferPopupGUI = Instantiate(p_SpecialOfferPopupGUI) as SpecialOfferPopupGUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		specialOfferPopupGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		specialOfferPopupGUI.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

		specialOfferPopupGUI.Init(vId, wId, buyType);

		AddPopup(specialOfferPopupGUI);
	}

	public void CloseSpecialOfferPopupGUI () {
		if (specialOfferPopupGUI != null) {
			RemovePopup(specialOfferPopupGUI);

			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(specialOfferPopupGUI.gameObject);
			specialOfferPopupGUI = null;
			
			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}
			
			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}

	public void ShowOfferDoubleCashGUI () {
		CloseOfferDoubleCashGUI();
		
		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);
		
		// show popup
		offerDoubleCashGUI = Instantiate(p_OfferDoubleCashGUI) as OfferDoubleCashGUI;
		
		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		offerDoubleCashGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		offerDoubleCashGUI.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		
		offerDoubleCashGUI.Init();
		
		AddPopup(offerDoubleCashGUI);
	}
	
	public void CloseOfferDoubleCashGUI () {
		if (offerDoubleCashGUI != null) {
			RemovePopup(offerDoubleCashGUI);
			
			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(offerDoubleCashGUI.gameObject);
			offerDoubleCashGUI = null;
			
			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}
			
			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	public void ShowOfferGoPremiumGUI () {
		CloseOfferGoPremiumGUI();
		
		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);
		
		// show popup
		offerGoPremiumGUI = Instantiate(p_OfferGoPremiumGUI) as OfferGoPremiumGUI;
		
		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		offerGoPremiumGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		offerGoPremiumGUI.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		
		offerGoPremiumGUI.Init();
		
		AddPopup(offerGoPremiumGUI);
	}
	
	public void CloseOfferGoPremiumGUI () {
		if (offerGoPremiumGUI != null) {
			RemovePopup(offerGoPremiumGUI);
			
			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(offerGoPremiumGUI.gameObject);
			offerGoPremiumGUI = null;
			
			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}
			
			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	public void ShowRemindPopupGUI (Vehicle.eVehicleID vId, Weapon.eWeaponID wId) {
		CloseRemindPopupGUI();

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);

		// show popup
		remindPopupGUI = Instantiate(p_RemindPopupGUI) as RemindPopupGUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		remindPopupGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		remindPopupGUI.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

		remindPopupGUI.Init(vId, wId);

		AddPopup(remindPopupGUI);
	}

	public void CloseRemindPopupGUI () {
		if (remindPopupGUI != null) {
			RemovePopup(remindPopupGUI);

			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(remindPopupGUI.gameObject);
			remindPopupGUI = null;

			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}
			
			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	public void ShowGameCreditsGUI () {
		CloseGameCreditsGUI();
		
		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);
		
		// show popup
		gameCreditsGUI = Instantiate(p_GameCreditsGUI) as GameCreditsGUI;
		
		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		gameCreditsGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		gameCreditsGUI.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		
		gameCreditsGUI.Init();
		
		AddPopup(gameCreditsGUI);
	}

	public void CloseGameCreditsGUI () {
		if (gameCreditsGUI != null) {
			RemovePopup(gameCreditsGUI);
			
			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(gameCreditsGUI.gameObject);
			gameCreditsGUI = null;
			
			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}
			
			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}

	public void ShowUserStatisticGUI () {
		CloseUserStatisticGUI();
		
		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);
		
		// show popup
		userStatisticGUI = Instantiate(p_UserStatisticGUI) as UserStatisticGUI;
		
		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		userStatisticGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		userStatisticGUI.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		
		userStatisticGUI.Init();
		
		AddPopup(userStatisticGUI);
	}
	
	public void CloseUserStatisticGUI () {
		if (userStatisticGUI != null) {
			RemovePopup(userStatisticGUI);
			
			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(userStatisticGUI.gameObject);
			userStatisticGUI = null;
			
			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}
			
			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}

	/// <summary>
	/// Only shows the popup; this method itself does not change the player's coins, and rewardCoins
	/// is just handed to Init.
	/// </summary>
	public void ShowCoinRewardGUI (string text, int rewardCoins) {
		CloseCoinRewardGUI();

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);

		// show popup
		coinRewardGUI = Instantiate(p_CoinRewardGUI) as CoinRewardGUI;

		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		coinRewardGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		coinRewardGUI.transform.localEulerAngles = new Vector3(0f, 0f, 3f);

		coinRewardGUI.Init(text, rewardCoins);

		AddPopup(coinRewardGUI);
	}

	public void CloseCoinRewardGUI () {
		if (coinRewardGUI != null) {
			RemovePopup(coinRewardGUI);

			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(coinRewardGUI.gameObject);
			coinRewardGUI = null;

			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}
			
			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}

	public void ShowOfferFacebookLikeGUI () {
		CloseOfferFacebookLikeGUI();

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);
		
		// show popup
		offerFacebookLikeGUI = Instantiate(p_OfferFacebookLikeGUI) as OfferFacebookLikeGUI;
		
		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		offerFacebookLikeGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		offerFacebookLikeGUI.transform.localEulerAngles = new Vector3(0f, 0f, 3f);

		offerFacebookLikeGUI.Init();

		AddPopup(offerFacebookLikeGUI);
	}

	public void CloseOfferFacebookLikeGUI () {
		if (offerFacebookLikeGUI != null) {
			RemovePopup(offerFacebookLikeGUI);
			
			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(offerFacebookLikeGUI.gameObject);
			offerFacebookLikeGUI = null;
			
			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}
			
			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}

	public void ShowQuitPopupGUI () {
		CloseQuitPopupGUI();
		
		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);
		
		// show popup
		quitPopupGUI = Instantiate(p_QuitPopupGUI) as QuitPopupGUI;
		
		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		quitPopupGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		quitPopupGUI.transform.localEulerAngles = new Vector3(0f, 0f, 3f);
		
		quitPopupGUI.Init();
		
		AddPopup(quitPopupGUI);
	}

	public void CloseQuitPopupGUI () {
		if (quitPopupGUI != null) {
			RemovePopup(quitPopupGUI);
			
			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(quitPopupGUI.gameObject);
			quitPopupGUI = null;
			
			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}
			
			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}

	public void ShowSharePopupGUI (eFacebookShareType type, string text, string fbCaption, string fbMessage) {
		CloseSharePopupGUI();
		
		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);
		
		// show popup
		sharePopupGUI = Instantiate(p_SharePopupGUI) as SharePopupGUI;
		
		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		sharePopupGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		sharePopupGUI.transform.localEulerAngles = new Vector3(0f, 0f, 3f);
		
		sharePopupGUI.Init(type, text, fbCaption, fbMessage);
		
		AddPopup(sharePopupGUI);
	}

	public void CloseSharePopupGUI () {
		if (sharePopupGUI != null) {
			RemovePopup(sharePopupGUI);
			
			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(sharePopupGUI.gameObject);
			sharePopupGUI = null;
			
			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}
			
			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}

	/// <summary>
	/// Init receives the same list reference, not a copy, so later changes to strings are visible
	/// to the popup.
	/// </summary>
	public void ShowWhatsNewGUI (List<string> strings) {
		CloseWhatsNewGUI();
		
		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);
		
		// show popup
		whatsNewGUI = Instantiate(p_WhatsNewGUI) as WhatsNewGUI;
		
		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		whatsNewGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);
		whatsNewGUI.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		
		whatsNewGUI.Init(strings);
		
		AddPopup(whatsNewGUI);
	}

	public void CloseWhatsNewGUI () {
		if (whatsNewGUI != null) {
			RemovePopup(whatsNewGUI);
			
			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(whatsNewGUI.gameObject);
			whatsNewGUI = null;
			
			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}
			
			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}
	}
	
	public void ShowIAPScreenGUI () {
		// The camera is disabled before the already-open check, so a repeated call still disables
		// it. If the main camera is already disabled, Camera.main no longer finds it and
		// mainCamera keeps the earlier reference.
		if (Camera.main != null) {
			mainCamera = Camera.main;
			mainCamera.enabled = false;
		}
		
		// Unlike the other Show methods, an open IAP screen is kept rather than closed and
		// recreated, so its state and ACTIVE_Z stay untouched.
		if (iapScreenGUI != null) {
			return;
		}

		// hide menu
		CGame.menuLayer.gameObject.SetActive(false);
		
		// show popup
		iapScreenGUI = Instantiate(p_iapScreenGUI) as IAPScreenGUI;
		
		// set popup to pole position
		ACTIVE_Z -= DISTANCE_Z;
		iapScreenGUI.transform.localPosition = new Vector3(0f, 0f, ACTIVE_Z);

		iapScreenGUI.Init();

		AddPopup(iapScreenGUI);
	}

	public bool HasIAPScreenGUI () {
		return iapScreenGUI != null;
	}
	
	/// <summary>
	/// Rebuilds the package list of the open IAP screen; does nothing while it is closed.
	/// </summary>
	public void RefreshIAPScreenGUI () {
		if (iapScreenGUI != null) {
			iapScreenGUI.InitPackages();
		}
	}
	
	public void CloseIAPScreenGUI () {
		if (iapScreenGUI != null) {
			RemovePopup(iapScreenGUI);
			
			ACTIVE_Z += DISTANCE_Z;
			GameObject.Destroy(iapScreenGUI.gameObject);
			iapScreenGUI = null;
			
			// check if any popup is open
			if (!HasPopup()) {
				// show menu
				CGame.menuLayer.gameObject.SetActive(true);
			}
			
			Util.CallWithOneFrameDelay(delegate {
				Resources.UnloadUnusedAssets();
			});
		}

		// Uses the same shared camera reference as the weapon popup, and re-enables it even when
		// the IAP screen was not open.
		if (mainCamera != null) {
			mainCamera.enabled = true;
		}
	}

	/// <summary>
	/// On a language change, only an open options popup refreshes its labels; other open popups are
	/// left as they are.
	/// </summary>
	public void RefreshLocalization () {
		if (optionsGUI != null) {
			optionsGUI.InitLabels();
		}
	}
	
	/// <summary>
	/// Forwards the refresh to every open popup among these seven types. Several can be open at
	/// once, for example the map and a coin reward, and each one is updated.
	/// </summary>
	public void RefreshUserCashInfoGUI () {
		if (dailyBonusGUI != null) {
			dailyBonusGUI.RefreshUserCashInfoGUI();
		}

		if (levelUpGUI != null) {
			levelUpGUI.RefreshUserCashInfoGUI();
		}

		if (pauseGUI != null) {
			pauseGUI.RefreshUserCashInfoGUI();
		}

		if (mapGUI != null) {
			mapGUI.RefreshUserCashInfoGUI();
		}

		if (weaponPopupGUI != null) {
			weaponPopupGUI.RefreshUserCashInfoGUI();
		}

		if (coinRewardGUI != null) {
			coinRewardGUI.RefreshUserCashInfoGUI();
		}

		if (iapScreenGUI != null) {
			iapScreenGUI.RefreshUserCashInfoGUI();
		}
	}

	/// <summary>
	/// Returns the cash display of the first open popup in this fixed order, not of the topmost
	/// one. With the map and pause both open, the pause popup's display is returned. Returns null
	/// when none of these popups is open.
	/// </summary>
	public UserCashInfoGUI GetUserCashInfoGUI () {
		if (dailyBonusGUI != null) {
			return dailyBonusGUI.GetUserCashInfoGUI();
		}
		
		if (levelUpGUI != null) {
			return levelUpGUI.GetUserCashInfoGUI();
		}
		
		if (pauseGUI != null) {
			return pauseGUI.GetUserCashInfoGUI();
		}
		
		if (mapGUI != null) {
			return mapGUI.GetUserCashInfoGUI();
		}
		
		if (weaponPopupGUI != null) {
			return weaponPopupGUI.GetUserCashInfoGUI();
		}
		
		if (coinRewardGUI != null) {
			return coinRewardGUI.GetUserCashInfoGUI();
		}
		
		if (iapScreenGUI != null) {
			return iapScreenGUI.GetUserCashInfoGUI();
		}

		return null;
	}
	
	/// <summary>
	/// Based only on the depth counter, not on the popups list, so an open tutorial counts too. It
	/// is false only when every Show has been matched by its Close.
	/// </summary>
	public bool HasPopup () {
		return ACTIVE_Z != 0f;
	}
	

	
	// static
	public static List<GUIPopup> popups = new List<GUIPopup>();


	// add popup
	static void AddPopup (GUIPopup popup) {
		// disable all popups
		foreach (GUIPopup p in popups) {
			// SetActive(false) hides the popups but keeps them alive with their state; RemovePopup
			// turns the new top back on.
			p.gameObject.SetActive(false);
		}
		
		// add new popup
		popups.Add(popup);
	}

	// remove popup
	static void RemovePopup (GUIPopup popup) {
		// Removing a popup that is not in the list does nothing and reactivates nothing. Removing
		// one from the middle leaves the top unchanged, since the last element is already active.
		if (popups.Contains(popup)) {
			// remove popup
			popups.Remove(popup);

			// show last popup
			if (popups.Count > 0) {
				// Reactivates the new top. With the stack [map, pause, info], removing info turns
				// pause back on while the map stays inactive.
				popups[popups.Count-1].gameObject.SetActive(true);
			}
		}
	}
	
}
