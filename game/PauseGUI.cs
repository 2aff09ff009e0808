/*
 * Runs the in-game pause popup. Init stops game time, fills and places its widgets, spawns the
 * mission and cash panels, replaces the live camera with a blurred still, and pauses vehicle
 * sounds and music. Each button reaches a coroutine run on CGame.Instance in one of two ways:
 * through its tap/release input delegate, or through OnPressInput set in InitOkButtons. Resume
 * undoes the pause, restart reloads the game mode behind a loading screen, garage changes scene,
 * and options opens the options popup over this one. mainCamera is set only in InitBackground, so
 * OnResume needs Init to have run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PauseGUI : GUIPopup
{
    /// <summary>
    /// Renderer that shows the blurred frame behind the widgets; InitBackground scales it to the
    /// view.
    /// </summary>
    public Renderer bgr;
    public GameObject go_top_comps;
    public GameObject go_bottom_comps;
    public GameObject go_left_comps;
    public GameObject go_right_comps;
    public SpriteText lbl_title;
    public SpriteText lbl_level;
    public UIButton btn_restart;
    public UIButton btn_back;
    public UIButton btn_garage;
    public UIButton btn_options;
    public UserCashInfoGUI userCashInfoGUIPrefab;
    /// <summary>
    /// Instance built from the prefab in Init; PositionThis and InitOkButtons both read it, so it
    /// must exist before they run.
    /// </summary>
    private UserCashInfoGUI userCashInfoGUI;
    public MissionInfoGUI missionInfoGUIPrefab;
    private MissionInfoGUI missionInfoGUI;
    public PackedSprite ps_koszPrefab;
    public PackedSprite ps_logo;
    /// <summary>
    /// Camera.main as captured when pausing; OnResume re-enables it.
    /// </summary>
    private Camera mainCamera;

    public void Init()
    {
        // Stops scaled time, and with it physics steps, for the pause; OnClose and OnRestart set
        // it back to 1.
        Time.timeScale = 0f;
        InitLabels();
        InitButtons();
        InitMissionInfoGUI();
        // Must come before PositionThis and InitOkButtons, which use the cash panel and its
        // btn_iap.
        InitUserCashInfoGUI();
        InitBackground();
        PositionThis();
        VehicleSound.PauseAll(true);
        SoundManager.Instance.MuteCarSkidding(true);
        SoundManager.Instance.PauseIngameMusic(true);
        SoundManager.Instance.stopSound(SoundManager.eSounds.Ingame_Combo_Alert);

        InitOkButtons();
        // The back action starts the same resume coroutine as the back button's handlers.
        InitBackButton(() =>
        {
            CGame.Instance.StartCoroutine(OnResume());
        }
        );
    }

    /// <summary>
    /// Reapplies only border colours and localized texts; buttons and child panels keep their
    /// existing setup.
    /// </summary>
    public void ReInit()
    {
        InitLabels();
    }

    /// <summary>
    /// Plays the four edge groups' named animations, then waits 0.5 s of scaled time.
    /// </summary>
    private IEnumerator PlayShowAnim()
    {
        go_top_comps.animation.Play("ShowAnimTop");
        go_bottom_comps.animation.Play("ShowAnimBottom");
        go_left_comps.animation.Play("ShowAnimLeft");
        go_right_comps.animation.Play("ShowAnimRight");

        yield return new WaitForSeconds(0.5f);
    }

	private void InitBackground()
    {
        // Same view-sized scale as GUIPopup's backdrop but without the one-unit margin, e.g.
        // orthographicSize 384 on 1280x720 gives about 1365.3 by 768.
        Vector3 tscale = new Vector3();
        tscale.y = CGame.Instance.GUICamera.orthographicSize * 2.0f;
        tscale.x = tscale.y * ((float)Screen.width / (float)Screen.height);
        tscale.z = 1;

        
        bgr.transform.localScale = tscale;
        // Assigned through sharedMaterial, so every renderer using that material shows the blurred
        // frame.
        bgr.sharedMaterial.mainTexture =  Util.GetBlurredRender(ZBlur.instance.camera);

        // The main camera is off while paused (OnResume turns it back on); the frozen blurred image
        // stands in for the live scene.
        mainCamera = Camera.main;
        mainCamera.enabled = false;
    }

	private void InitLabels()
    {
        btn_back.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        btn_restart.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        btn_garage.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_title.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_level.borderColor = Smile.FONT_BORDER_COLOR;
        
        btn_back.spriteText.SetText(Localization.Localize("BUTTON_resume"));
        btn_restart.spriteText.SetText(Localization.Localize("BUTTON_restart"));
        btn_garage.spriteText.SetText(Localization.Localize("BUTTON_garage"));
        // The localized pattern is filled with the player's level, and the whole result is
        // uppercased.
        lbl_level.SetText(string.Format(Localization.Localize("PAUSE_userlevel"),CGame.Instance.player.Level).ToUpper());

        lbl_title.SetText(string.Empty);
    }

    private void InitButtons()
    {
        // These delegates react to tap and release; the OnPressInput actions in InitOkButtons
        // start the same coroutines by a second route.
        btn_back.AddInputDelegate(OnBtn_Back_Input);
        btn_restart.AddInputDelegate(OnBtn_Restart_Input);
        btn_garage.AddInputDelegate(OnBtn_Garage_Input);
        btn_options.AddInputDelegate(OnBtn_Options_Input);
    }

    // init all the OK buttons.
    private void InitOkButtons()
    {
        btn_back.OnPressInput = () =>
        {
            CGame.Instance.StartCoroutine(OnResume());
        };

        btn_options.OnPressInput = () =>
        {
            CGame.Instance.StartCoroutine(OnOptions());
        };

        btn_garage.OnPressInput = () =>
        {
            CGame.Instance.StartCoroutine(OnGarage());
        };

        btn_restart.OnPressInput = () =>
        {
            CGame.Instance.StartCoroutine(OnRestart());
        };

        // List order fixes the indices _selectedOkButton refers to: 0 back, 1 options, 2 the cash
        // panel's IAP button (null if that panel is missing), 3 garage, 4 restart. A negative
        // selection falls back to 0, btn_back.
        List<UIButton> okButtons = new List<UIButton>()
        {
            this.btn_back, this.btn_options, (userCashInfoGUI!= null? userCashInfoGUI.btn_iap : null), this.btn_garage, this.btn_restart
        };

        // add the buttons to the list of okButtons, set the default button to be the last one selected.
        InitOkButtons(okButtons, ((_selectedOkButton >= 0)? _selectedOkButton : 0));
    }

	private void InitKosz()
	{
		// Sprite two units larger than the screen each way, placed at local z 1 like the blurred
		// backdrop.
		PackedSprite s = Instantiate(ps_koszPrefab) as PackedSprite;
		s.transform.parent = transform;
		s.transform.localPosition = new Vector3( 0,0, 1 );
        s.SetSize(GfxSettings.Instance().GetScreenWidth() + 2, GfxSettings.Instance().GetScreenHeight() + 2);
	}

    void InitMissionInfoGUI()
    {
        missionInfoGUI = (MissionInfoGUI)Instantiate( missionInfoGUIPrefab );
        missionInfoGUI.transform.parent = go_top_comps.transform;
        missionInfoGUI.transform.localPosition = new Vector3( 0f, 0f, -1f);
        // Init runs as a coroutine on CGame.Instance and is not awaited, so HideSkipButtons runs
        // as soon as Init reaches its first yield.
        CGame.Instance.StartCoroutine(missionInfoGUI.Init(true, true));

        missionInfoGUI.HideSkipButtons();
    }

    void InitUserCashInfoGUI()
    {
        userCashInfoGUI = (UserCashInfoGUI)Instantiate( userCashInfoGUIPrefab );
        userCashInfoGUI.transform.parent = go_top_comps.transform;
        // Placeholder position; PositionThis moves the panel during Init.
        userCashInfoGUI.transform.localPosition = new Vector3( 450f, 320f, -1f);
        userCashInfoGUI.Init();
    }

    public void RefreshUserCashInfoGUI()
    {
        // Does nothing until Init has created the panel.
        if( userCashInfoGUI != null )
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
        // Positions are offsets from half the screen size. At 1024x768, hw 512 and hh 384 put the
        // bottom row at y -314, with garage at x -317, restart at 0 and back at 317.
        float hw =  GfxSettings.Instance().GetScreenWidth() / 2f;
        float hh =  GfxSettings.Instance().GetScreenHeight() / 2f;

        userCashInfoGUI.transform.localPosition = new Vector3(hw - 180f,hh - 50f,-1f);
        btn_options.transform.localPosition = new Vector3(-hw + 60f,hh - 60f,-1f);
        if( ps_logo!= null )
        {
           ps_logo.transform.localPosition =new  Vector3(-hw + 150f,hh - 90f,-1f);
        }
        btn_garage.transform.localPosition = new Vector3(-hw + 195f,-hh + 70f,-1f);
        btn_restart.transform.localPosition = new Vector3(0f,-hh + 70f,-1f);
        btn_back.transform.localPosition = new Vector3(hw - 195f,-hh + 70f,-1f);
        
    }

    private IEnumerator OnClose()
    { 
        Time.timeScale = 1f;
        // Yielding a plain value waits one frame, so callers continue the frame after time is
        // restored.
        yield return 1;
    }

    private void OnBtn_Garage_Input( ref POINTER_INFO ptr )
    {
        switch( ptr.evt )
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                // Tap and release both count, but only when CGame.IsInputReleaseEnabled allows it
                // for the touched object.
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                    return;
                CGame.Instance.StartCoroutine( OnGarage() );
                break;
        }
    }

	private IEnumerator OnGarage()
	{
        SoundManager.Instance.PlayMenuButtonSound();
        
        // Time is restored and a frame passes before the popup closes and the loading screen is
        // awaited; the scene change comes last.
        yield return CGame.Instance.StartCoroutine(OnClose());
		
        CGame.popupLayer.ClosePauseGUI();
		
        yield return CGame.Instance.StartCoroutine(CGame.menuLayer.ShowGameLoadingGUI());
		
        CGame.Instance.ChangeScene(CGame.eApplicationLevels.garage);
	}

	private void OnBtn_Back_Input( ref POINTER_INFO ptr )
	{
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                // Same release gate as the garage button.
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                    return;
                CGame.Instance.StartCoroutine(OnResume());
                break;
        }
	}

    public IEnumerator OnResume()
	{
        SoundManager.Instance.PlayMenuButtonSound();
		
        // Sounds, camera and game state are restored only after OnClose has let a frame pass; the
        // popup is closed last.
        yield return CGame.Instance.StartCoroutine(OnClose());
		
        VehicleSound.PauseAll(false);
        SoundManager.Instance.MuteCarSkidding(false);
        SoundManager.Instance.PauseIngameMusic(false);
        mainCamera.enabled = true;
		
        Gamelogic.GameMode().ChangeState( GameMode.eState.inprogress );
		
        CGame.popupLayer.ClosePauseGUI();
	}

	private void OnBtn_Restart_Input( ref POINTER_INFO ptr )
	{
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                // Same release gate as the garage button.
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                    return;
                CGame.Instance.StartCoroutine(OnRestart());
                break;
        }
	}

	private IEnumerator OnRestart()
	{
        SoundManager.Instance.PlayMenuButtonSound();
        
		// Sets time directly rather than through OnClose, so the HUD and popup close in the same
		// frame.
		Time.timeScale = 1f;
		
        CGame.menuLayer.CloseHUD();
		CGame.popupLayer.ClosePauseGUI();
		
        yield return CGame.Instance.StartCoroutine(CGame.menuLayer.ShowGameLoadingGUI());
		// Music stops and the game mode restarts only once the loading screen is up; the loading
		// screen closes after the restart call returns.
		SoundManager.Instance.StopIngameMusic();
		
		Gamelogic.Instance.RestartGameMode();
		
		CGame.menuLayer.CloseGameLoadingGUI();
	}

	private void OnBtn_Options_Input( ref POINTER_INFO ptr )
	{
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                // Same release gate as the other buttons.
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                    return;
                CGame.Instance.StartCoroutine(OnOptions());
                break;
        }
	}

	private IEnumerator OnOptions()
	{
        SoundManager.Instance.PlayMenuButtonSound();
        
        // Opens options without closing the pause popup, so time stays frozen underneath.
        CGame.popupLayer.ShowOptionsGUI(true);

        yield return 0;
	}
}
