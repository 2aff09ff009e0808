/*
 * Game controller: Awake sets the static Instance, clears static GUI state, creates the menu and
 * popup layers and the Player, and applies quality and social defaults. Start then runs the
 * per-scene setup and subscribes to purchase and video-ad events. Scene changes go through
 * ChangeScene, which loads levels by their eApplicationLevels index. OnLevelWasLoaded1 picks the
 * menus for the loaded scene. Other classes reach this object through Instance, the static
 * menuLayer and popupLayer, and the getters that load vehicle and weapon prefabs from Resources.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGame : MonoBehaviour
{
	public const string VERSION = "1.3";
	public const bool IsPatternTest = true;
	
	/// <summary>
	/// These values double as build scene indices. ChangeScene and Start cast them to int for
	/// Application.LoadLevel and loadedLevel, so their order must match the scene list.
	/// </summary>
	public enum eApplicationLevels
	{
		splash,
		garage,
		game_city,
		game_desert,		
		game_winter,
	}
	
	public static CGame Instance;
	
	public static MenuLayer menuLayer;
    public static PopupLayer popupLayer;

    public Light VehicleLight;
    [System.NonSerialized]
    public float VehicleLightIntensity;

	public Camera GUICamera;

	public MenuLayer p_menuLayer;
    public PopupLayer p_popupLayer;

	[System.NonSerialized]
	public Player player;

    private static bool _isPremium = false;
	/// <summary>
	/// True unless the player owns the energy multiplier or the go-premium purchase. With no
	/// Instance or no player yet, it reports true.
	/// </summary>
	public static bool HasEnergySystem
	{
		get
		{
            _isPremium = false;

            return 
                !(_isPremium ||
                (Instance != null && Instance.player != null && (Instance.player.Has_IAP_EnergyMultiplier || Instance.player.Has_IAP_GoPremium)));
        }
	}

    /// <summary>
    /// Zero makes the garage scene open on the main menu. Any other value opens the garage screen
    /// and checks the daily bonus.
    /// </summary>
    public static int lastGarageMenu = 0;

    private static List<Vehicle> vehicles = new List<Vehicle>();
    
    private void Awake()
	{
        // The popup and GUI layer lists are static, so they are reset here before this instance
        // builds its new layers.
        PopupLayer.ACTIVE_Z = 0;
        PopupLayer.popups.Clear();

        Application.targetFrameRate = 60;

		Instance = this;
		
        GUILayer.layers.Clear();


		// Half the screen height makes one world unit of the GUI camera equal one pixel.
		GUICamera.orthographicSize = GfxSettings.Instance().GetScreenHeight() * 0.5f;
		
		Localization localization = GameObject.Find("Localization").GetComponent<Localization>();
		localization.Awaken();
		
		// The layers and the Player are created here in Awake. Both must exist before Start calls
		// OnLevelWasLoaded1 and Update calls UpdateEnergy.
		InitLayers();
		player = new Player();

        // A level of 0 marks a fresh save. It is raised to 1 and the unlocked weapons are
        // refreshed before the missions for that level are loaded.
        if (player.Level == 0)
        {
            player.Level = 1;
            player.RefreshUnlockedWeapons();
        }

        Missions.LoadMissions(player.Level);

        if (VehicleLight != null)
            VehicleLightIntensity = VehicleLight.intensity;

        // A selected vehicle the player does not own falls back to OldCar, whose ownership is
        // never checked.
        if (player.SelectedVehicleID != Vehicle.eVehicleID.OldCar)
        {
            if (!player.HasVehicle(player.SelectedVehicleID))
                player.SelectedVehicleID = Vehicle.eVehicleID.OldCar;
        }
        
        // SAMPLE QUALITY DETECTION

        if (PlayerPrefs.GetInt("DetectedQuality", 0) == 0)
        {
            // Quality is auto-detected only once. The DetectedQuality flag keeps later launches on
            // the stored setting, which SetQuality.Set then applies.
            CGame.Instance.player.Quality = SetQuality.AutoDetect();
            PlayerPrefs.SetInt("DetectedQuality", 1);
        }

        SetQuality.Set();

        PluginManager.social.SetDefaultAdapter(eSocialAdapter.GooglePlayServices);
    }
	
	/// <summary>
	/// First runs the scene setup for the current level directly, treating the splash scene as the
	/// garage.
	/// </summary>
	private void Start()
	{
        // INITIAL CALL
        OnLevelWasLoaded1(Application.loadedLevel == (int)eApplicationLevels.splash ? (int)eApplicationLevels.garage : Application.loadedLevel);

        // Each handler is removed before it is added, so it can never be registered twice.
        // OnDestroy removes all of them again.
        PluginManager.iap.OnPurchaseSuccess -= OnPurchaseSuccess;
        PluginManager.iap.OnPurchaseSuccess += OnPurchaseSuccess;
        
        PluginManager.ads.OnVideoStart -= OnVideoStart;
        PluginManager.ads.OnVideoStart += OnVideoStart;
        
        PluginManager.ads.OnVideoFinished -= OnVideoFinished;
        PluginManager.ads.OnVideoFinished += OnVideoFinished;
        
        PluginManager.ads.OnVideoCancelled -= OnVideoCancelled;
        PluginManager.ads.OnVideoCancelled += OnVideoCancelled;

        // When the stored flag is nonzero, the last share type is read back (defaulting to -1) and
        // the share-success coroutine is run with a null argument.
        if (PlayerPrefs.GetInt("LLtgfbr", 0) != 0)
        {
            PluginHelper.LastFacebookCoinType = (eFacebookShareType)PlayerPrefs.GetInt("LLlfbct", -1);
            StartCoroutine(PluginHelper.OnFacebookShareSuccessEnumerator(null));
        }
	}
	
	private void Update()
	{
		// Energy is advanced every frame, whichever scene is loaded.
		player.UpdateEnergy();
	}
	
	private void OnDestroy()
	{
        PluginManager.iap.OnPurchaseSuccess -= OnPurchaseSuccess;

        PluginManager.ads.OnVideoStart -= OnVideoStart;
        PluginManager.ads.OnVideoFinished -= OnVideoFinished;
        PluginManager.ads.OnVideoCancelled -= OnVideoCancelled;
    }

    /// <summary>
    /// Only the garage and the three game scenes have a case. Splash and any other index still get
    /// the age check, the version check and the splash fade below.
    /// </summary>
    public void OnLevelWasLoaded1(int level)
	{
        switch ((eApplicationLevels)level)
        {
            case eApplicationLevels.garage:

                if (lastGarageMenu == 0)
                {
                    menuLayer.ShowMainMenuGUI(); 

                    // FB_LIKED 2 is changed to 1 before the popup is shown, so the coin reward
                    // appears only once. OnApplicationPause handles the same value when the app
                    // resumes.
                    if (PlayerPrefs.GetInt("FB_LIKED", 0) == 2)
                    {
                        PlayerPrefs.SetInt("FB_LIKED", 1);

                        if (ServerData.RewardEnabled && ServerData.Reward_FacebookLike > 0)
                            popupLayer.ShowCoinRewardGUI(Localization.Localize("COINREWARD_title").ToUpper(), ServerData.Reward_FacebookLike);
                    }
                }
                else
                {
                    menuLayer.ShowGarageGUI();
                    CheckDailyBonus(); 
                }
                break;
            case eApplicationLevels.game_city:
            case eApplicationLevels.game_desert:
            case eApplicationLevels.game_winter:
                Gamelogic.Instance.InitGameMode();
                menuLayer.ShowStartGameModeGUI();
                break;
        }

        if (!player.Is18Checked)
            StartCoroutine(popupLayer.ShowCheck18GUI());

         // If the stored version differs from VERSION, the what's-new list is shown when it has
         // entries and mission save data is cleared. VERSION is then stored, so this runs once
         // until VERSION changes.
         if (player.Version != VERSION)
         {
             List<string> text = WhatsNew.GetStrings();
             if (text != null && text.Count > 0)
                 popupLayer.ShowWhatsNewGUI(text);

             Missions.ClearSaveData();

             player.Version = VERSION;
         }
		
		if (Splash.instance != null)
			Splash.instance.ReadyToFaeOut();
    }
	
	void OnApplicationPause(bool pause)
	{
        if (pause)
        {
            // The game is paused only while a run is in progress and neither the tutorial nor the
            // IAP screen is open. Energy is recalculated on every pause regardless.
            if (Gamelogic.GameMode() != null && Gamelogic.GameMode().State == GameMode.eState.inprogress && !popupLayer.HasTutorialGUI() && !popupLayer.HasIAPScreenGUI())
            {
                Gamelogic.GameMode().ChangeState(GameMode.eState.paused);

                popupLayer.ShowPauseGUI();
            }

            player.RecalculateEnergy();
        }
        else
        {
            if (PlayerPrefs.GetInt("FB_LIKED", 0) == 2)
            {
                PlayerPrefs.SetInt("FB_LIKED", 1);

                if (ServerData.RewardEnabled && ServerData.Reward_FacebookLike > 0)
                    popupLayer.ShowCoinRewardGUI(Localization.Localize("COINREWARD_title").ToUpper(), ServerData.Reward_FacebookLike);
            }
        }
	}
	
	private void InitLayers()
	{
		// Both layers are instantiated from their prefabs and placed at this object's origin. The
		// GUI camera is switched off while a splash screen exists.
		menuLayer = GameObject.Instantiate(p_menuLayer) as MenuLayer;
		menuLayer.transform.parent = transform;
		menuLayer.transform.localPosition = new Vector3(0,0,0);
		
        popupLayer = GameObject.Instantiate(p_popupLayer) as PopupLayer;
        popupLayer.transform.parent = transform;
        popupLayer.transform.localPosition = new Vector3(0,0,0);

        if (Splash.instance != null)
            GUICamera.gameObject.SetActive(false);
	}
	
    public void ChangeScene(Map.eMapId mapId)
    {
        // GUI layers are cleared before the load. A map id without a case clears them and loads
        // nothing.
        GUILayer.layers.Clear();

        switch (mapId)
        {
            case Map.eMapId.city:
                ChangeScene(eApplicationLevels.game_city);               
                break;
            case Map.eMapId.desert:
                ChangeScene(eApplicationLevels.game_desert);               
                break;
            case Map.eMapId.winter:
                ChangeScene(eApplicationLevels.game_winter);               
                break;
        }        
    }

	public void ChangeScene(eApplicationLevels level)
	{
		// Any load other than the garage resets the StartGameModeGUI counter. Only the garage load
		// destroys sounds first.
		if (level != eApplicationLevels.garage)
			StartGameModeGUI.timesShownSinceSceneLoad = 0;
		
		SetQuality.Clear();
		
		switch(level)
		{
		case eApplicationLevels.garage:
			SoundManager.Instance.destroySounds();
			Application.LoadLevel((int)eApplicationLevels.garage);
			break;
		case eApplicationLevels.game_city:
			Application.LoadLevel((int)eApplicationLevels.game_city);
			break;
		case eApplicationLevels.game_desert:
			Application.LoadLevel((int)eApplicationLevels.game_desert);
			break;
		case eApplicationLevels.game_winter:
			Application.LoadLevel((int)eApplicationLevels.game_winter);
			break;
		}
	}
	
	// ------ prefabs -------
	
    #region vehicles
	public Vehicle vehicle_OldCar{
        // Each access unloads unused assets and then loads the prefab by its resource name,
        // returning null if no such resource exists. Every vehicle and weapon getter below works
        // the same way.
        get
        {
            Resources.UnloadUnusedAssets();
            return Resources.Load<Vehicle>("Vehicle_OldCar");
        }
    }

    public Vehicle vehicle_Buggy
    {
        get
        {
            Resources.UnloadUnusedAssets();
            return Resources.Load<Vehicle>("Vehicle_Buggy");
        }
    }

    public Vehicle vehicle_HotRod
    {
        get
        {
            Resources.UnloadUnusedAssets();
            return Resources.Load<Vehicle>("Vehicle_HotRod");
        }
    }

    public Vehicle vehicle_Hummer
    {
        get
        {
            Resources.UnloadUnusedAssets();
            return Resources.Load<Vehicle>("Vehicle_Hummer");
        }
    }

    public Vehicle vehicle_Jeep
    {
        get
        {
            Resources.UnloadUnusedAssets();
            return Resources.Load<Vehicle>("Vehicle_Jeep");
        }
    }

    public Vehicle vehicle_Slicer
    {
        get
        {
            Resources.UnloadUnusedAssets();
            return Resources.Load<Vehicle>("Vehicle_Slicer");
        }
    }

    public Vehicle vehicle_TheMadness
    {
        get
        {
            Resources.UnloadUnusedAssets();
            return Resources.Load<Vehicle>("Vehicle_TheMadness");
        }
    }

    public Vehicle vehicle_Agera
    {
        get
        {
            Resources.UnloadUnusedAssets();
            return Resources.Load<Vehicle>("Vehicle_Agera");
        }
    }

    public Vehicle vehicle_Car10
    {
        get
        {
            Resources.UnloadUnusedAssets();
            return Resources.Load<Vehicle>("Vehicle_Car10");
        }
    }

    /// <summary>
    /// Maps a vehicle id to its getter, so every call also unloads unused assets. Ids without a
    /// case return null.
    /// </summary>
    public Vehicle GetVehiclePrefab(Vehicle.eVehicleID vid)
	{
		switch(vid)
		{
		case Vehicle.eVehicleID.OldCar:       return vehicle_OldCar;
		case Vehicle.eVehicleID.Jeep:         return vehicle_Jeep;
		case Vehicle.eVehicleID.Buggy:        return vehicle_Buggy;
		case Vehicle.eVehicleID.Hotrod:       return vehicle_HotRod;
		case Vehicle.eVehicleID.Hummer:       return vehicle_Hummer;
		case Vehicle.eVehicleID.Slicer:       return vehicle_Slicer;
		case Vehicle.eVehicleID.TheMadness:   return vehicle_TheMadness;
		case Vehicle.eVehicleID.Agera:        return vehicle_Agera;
		case Vehicle.eVehicleID.Car10:        return vehicle_Car10;
		default: return null;
		}
    }
	#endregion
	
	#region weapons
    public Weapon weapon_MachineGun
    {
        get
        {
            Resources.UnloadUnusedAssets();
            return Resources.Load<Weapon>("Weapon_MachineGun");
        }
    }

    public Weapon weapon_ShotGun
    {
        get
        {
            Resources.UnloadUnusedAssets();
            return Resources.Load<Weapon>("Weapon_ShotGun");
        }
    }

    public Weapon weapon_RocketLauncher
    {
        get
        {
            Resources.UnloadUnusedAssets();
            return Resources.Load<Weapon>("Weapon_RocketLauncher");
        }
    }

    public Weapon weapon_FlameThrower
    {
        get
        {
            Resources.UnloadUnusedAssets();
            return Resources.Load<Weapon>("Weapon_FlameThrower");
        }
    }

    /// <summary>
    /// Works like GetVehiclePrefab, but for weapons. Unmatched ids return null.
    /// </summary>
    public Weapon GetWeaponPrefab(Weapon.eWeaponID wid)
	{
		switch(wid)
		{
		case Weapon.eWeaponID.MachineGun:         return weapon_MachineGun;
		case Weapon.eWeaponID.ShotGun:            return weapon_ShotGun;
		case Weapon.eWeaponID.RocketLauncher:     return weapon_RocketLauncher;
		case Weapon.eWeaponID.FlameThrower:       return weapon_FlameThrower;
		default: return null;
		}
    }
    #endregion
    
	public void CheckDailyBonus()
	{
        // The current bonus is shown only if there is one, but ChangeActualDailyBonus runs either
        // way.
        DailyBonus actualBonus = DailyBonus.GetActualDailyBonus();
        if (actualBonus != null)
            popupLayer.ShowDailyBonusGUI(actualBonus);

        DailyBonus.ChangeActualDailyBonus();
	}

    public UserCashInfoGUI GetUserCashInfoGUI()
    {
        // Looks in the menu layer first and falls back to the popup layer. The result can still be
        // null.
        UserCashInfoGUI ucig = menuLayer.GetUserCashInfoGUI();

        if (ucig == null)
            ucig = popupLayer.GetUserCashInfoGUI();

        return ucig;
    }

    /// <summary>
    /// Zero marks that LogTime has not run yet. Each later call logs the seconds since the previous
    /// call.
    /// </summary>
    static float lastTime = 0;
    public static void LogTime()
    {
        if (lastTime == 0)
        {
            Debug.Log("---------------start-----------------");
            lastTime = Time.realtimeSinceStartup;
        }
        else
        {
            Debug.Log("time: " + (Time.realtimeSinceStartup - lastTime));
            lastTime = Time.realtimeSinceStartup;
        }
    }

    #region events

    void OnPurchaseSuccess(eIAP iapId)
    {
        bool showText = true;

        // The analytics value is the IAP id, with a suffix when the energy upgrade is already
        // owned. The event type depends on IsCracked.
        string analyticsName = iapId.ToString();
        if (Instance.player.Has_IAP_EnergyMultiplier)
            analyticsName += "_HasEnergyUpgrade";

        if (PluginManager.core.IsCracked())
            PluginManager.analytics.TrackEvent(eEvent.IAPCracked, new Dictionary<string, string> { { "value", analyticsName } }, false);
        else
            PluginManager.analytics.TrackEvent(eEvent.IAPPuchased, new Dictionary<string, string> { { "value", analyticsName } }, false);

        IAPPackage iap = IAPPackage.GetIAPPackage(iapId);

        // Ids with no package only get the analytics event, with no reward and no popup.
        if (iap != null)
        {
            switch (iapId)
            {
                case eIAP.pack_1:
                case eIAP.pack_2:
                case eIAP.pack_3:
                case eIAP.pack_4:
                case eIAP.pack_0:
                    // Cash packs add both the paid and the free cash amount on every purchase.
                    Instance.player.Cash += iap.CashReward + iap.FreeCashReward;
                    break;
                case eIAP.pack_double_cash:
                    if (Instance.player.Has_IAP_DoubleCoins) // check multiple purchase
                        showText = false;

                    // A repeat purchase still sets the flag and refreshes the screens, but
                    // showText stays false, so no success popup appears.
                    Instance.player.Has_IAP_DoubleCoins = true;

                    menuLayer.RefreshGarageGUI();
                    popupLayer.RefreshIAPScreenGUI();
                    break;
                case eIAP.energie_upgrade:
                    if (Instance.player.Has_IAP_EnergyMultiplier) // check multiple purchase
                        showText = false;
                    
                    Instance.player.Has_IAP_EnergyMultiplier = true;
                    // The notification counter is set to 2, and energy is filled completely on
                    // purchase.
                    Instance.player.NeedTripleKeyNotification = 2;
                    Instance.player.FullRechargeEnergy();
                    
                    menuLayer.RefreshGarageGUI_EnergiePanel();
                    break;
                case eIAP.go_premium:
                    if (Instance.player.Has_IAP_GoPremium) // check multiple purchase
                        showText = false;
                    
                    Instance.player.Has_IAP_GoPremium = true;
                    Instance.player.NeedGoPremiumNotification = 2;
                    
                    menuLayer.RefreshGarageGUI();
                    
                    popupLayer.RefreshIAPScreenGUI();
                    
                    menuLayer.RefreshGarageGUI_EnergiePanel();
                    break;
                case eIAP.unlock_all:
                    if (Instance.player.Has_IAP_UnlockedAllItem) // check multiple purchase
                        showText = false;
                    
                    Instance.player.Has_IAP_UnlockedAllItem = true;
                    
                    menuLayer.RefreshGarageGUI();
                    popupLayer.RefreshIAPScreenGUI();
                    break;
            }
            menuLayer.RefreshUserCashInfoGUI();
            
            if (showText)
                popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_purchase_successful"));
        }
    }

    /// <summary>
    /// Holds the listener volume from before the video, so the finish and cancel handlers can
    /// restore it.
    /// </summary>
    float vol = 0;
    void OnVideoStart()
    {
        vol = AudioListener.volume;
        AudioListener.volume = 0;
    }

    void OnVideoFinished()
    {
        switch (LastVideoState)
        {
            // free coins
            case 0:
                CGame.menuLayer.HUD_OnVideoEnded();
                break;
             // recharge energy
             case 1:
                CGame.Instance.player.AddEnergy();
                break;
        }

        AudioListener.volume = vol;

        // Reset to -1 so that a later finish event with no new request grants no reward.
        LastVideoState = -1;

        // The pause popup is told to resume after every finished video, whatever the reward.
        popupLayer.PauseGUI_OnResume();
    }

    void OnVideoCancelled()
    {
        AudioListener.volume = vol;

        // Cancelling also sets the time scale back to 1, which OnVideoFinished does not do.
        Time.timeScale = 1;
        LastVideoState = -1;
    }

    /// <summary>
    /// Chooses the reward in OnVideoFinished. Only 0 and 1 have cases; -1 means nothing is pending
    /// and grants nothing.
    /// </summary>
    public static int LastVideoState = -1;

    #endregion

    public static bool IsInputReleaseEnabled(IUIObject targetObj)
    {
        // targetObj must be a UIButton, because any other IUIObject fails this cast.
        return ((UIButton)targetObj).IsReleaseEnabled;
    }
}
