/*
 * Builds and runs the options popup. Init wires pointer and press handlers to every button and
 * fills in localized labels. It shows one of each on/off or selected/plain button pair to match
 * the player's current settings, lays out the bottom row from the screen size, and fades the menu
 * in unless opened instantly. Each setting change writes straight to CGame.Instance.player, then
 * re-runs the matching ReInit method and InitOkButtons so the visible buttons and OK-button
 * selection follow the new value. Closing goes through OnBack, which waits for a fade-out only
 * when _instant is false, so Init's flag decides both fades.
 */
using System.Collections;
using UnityEngine;

//************************************************************************
/**
 * OptionsGUI
 * 
 * Main menu options GUI functionality goes here.
 */
//************************************************************************
public class OptionsGUI : GUIPopup
{	
    // UI vars
	public SpriteText 	lbl_title;
	public PackedSprite ps_bgr;
	public UIButton 	btn_like, btn_rate, btn_back, btn_credits;
	/// <summary>
	/// Each control and quality option has a plain and a _selected button. The ReInit methods show
	/// one of each pair according to the player's current value, and both members of a pair route
	/// to the same handler.
	/// </summary>
	public UIButton 	btn_control_tilt, btn_control_tilt_selected, btn_control_buttons, btn_control_buttons_selected;
	public UIButton 	btn_quality_low, btn_quality_low_selected, btn_quality_medium, btn_quality_medium_selected;
	public UIButton     btn_quality_high, btn_quality_high_selected, btn_quality_ultra, btn_quality_ultra_selected;
	/// <summary>
	/// Voice, music and blood each have an _on and an _off button. Only the one matching the
	/// player's current value is shown, and pressing it switches the setting to the opposite value.
	/// </summary>
	public UIButton		btn_voice_on, btn_voice_off, btn_music_on, btn_music_off, btn_blood_on, btn_blood_off;
	public UIButton     btn_icloud, btn_change_language;		
	public SpriteText	lbl_sounds_title, lbl_gore_title, lbl_controls_title, lbl_quality_title, lbl_icloud_title, lbl_language_title;
	public GameObject   go_like_coins;
	public SpriteText   lbl_like_coins;
    public PackedSprite ps_koszPrefab;

	// other vars
	private bool _instant = false;

	/// <summary>
	/// Sets up everything the popup needs before use. The ReInit visibility calls run before
	/// InitOkButtons, and the back hook is installed last.
	/// </summary>
	public void Init(bool instant)
	{	
		// Kept for OnBack: true skips both the fade-in below and the fade-out on close, while
		// false runs both.
		_instant = instant;

		InitButtons();
		InitLabels();
		ReInitSoundButtons();
		ReInitControlButtons();
        ReInitQualityButtons();
        ReInitBloodButtons();
		BlackGUIBehind();
		PositionThis();
        InitOkButtons();

		// The fade-in is started on CGame.Instance and not awaited, so Init returns before it
		// finishes.
		if(!_instant) CGame.Instance.StartCoroutine(CGame.menuLayer.ShowFadeGUI(true));

		// The base-class back hook takes the same path as the OK button, through the OnBack
		// coroutine.
		InitBackButton(delegate {
			 CGame.Instance.StartCoroutine( OnBack() );
		});
	}
	
	/// <summary>
	/// Sets outline colors and texts only, with no handler wiring, so calling it again just
	/// refreshes captions and colors.
	/// </summary>
	public void InitLabels()
	{
		// Caps the cloud button's text height at 80 units for the OPTIONS_cloud_text description
		// set further down.
		btn_icloud.spriteText.maxHeight				= 80;
		btn_blood_on.spriteText.borderColor 			= Smile.FONT_BORDER_COLOR;
		btn_blood_off.spriteText.borderColor			= Smile.FONT_BORDER_COLOR;
		btn_back.spriteText.borderColor 				= Smile.FONT_BORDER_COLOR;
		btn_credits.spriteText.borderColor 				= Smile.FONT_BORDER_COLOR;
		btn_rate.spriteText.borderColor 				= Smile.FONT_BORDER_COLOR;
		// The like button alone uses the Facebook border color. Quality, language and cloud
		// buttons use the light color, and the rest use the default.
		btn_like.spriteText.borderColor 				= Smile.FONT_BORDER_COLOR_FACEBOOK;
		btn_quality_low.spriteText.borderColor 			= Smile.FONT_BORDER_COLOR_LIGHT;
		btn_quality_low_selected.spriteText.borderColor = Smile.FONT_BORDER_COLOR_LIGHT;
		btn_quality_medium.spriteText.borderColor 		= Smile.FONT_BORDER_COLOR_LIGHT;
		btn_quality_medium_selected.spriteText.borderColor = Smile.FONT_BORDER_COLOR_LIGHT;
		btn_quality_high.spriteText.borderColor 			= Smile.FONT_BORDER_COLOR_LIGHT;
		btn_quality_high_selected.spriteText.borderColor    = Smile.FONT_BORDER_COLOR_LIGHT;
		btn_quality_ultra.spriteText.borderColor			= Smile.FONT_BORDER_COLOR_LIGHT;
		btn_quality_ultra_selected.spriteText.borderColor	= Smile.FONT_BORDER_COLOR_LIGHT;
		btn_change_language.spriteText.borderColor			= Smile.FONT_BORDER_COLOR_LIGHT;
		btn_icloud.spriteText.borderColor					= Smile.FONT_BORDER_COLOR_LIGHT;
		lbl_title.borderColor							= Smile.FONT_BORDER_COLOR;
		lbl_sounds_title.borderColor 					= Smile.FONT_BORDER_COLOR;
		lbl_gore_title.borderColor 					= Smile.FONT_BORDER_COLOR;
		lbl_controls_title.borderColor 				= Smile.FONT_BORDER_COLOR;
		lbl_quality_title.borderColor					= Smile.FONT_BORDER_COLOR;
		lbl_like_coins.borderColor						= Smile.FONT_BORDER_COLOR;
		lbl_language_title.borderColor					= Smile.FONT_BORDER_COLOR;
		lbl_icloud_title.borderColor					= Smile.FONT_BORDER_COLOR;
		
		btn_back.spriteText.SetText( Localization.Localize("BUTTON_ok"));	
		btn_credits.spriteText.SetText( Localization.Localize("BUTTON_credits") );
		btn_rate.spriteText.SetText( Localization.Localize("BUTTON_rate_it") );
		btn_like.spriteText.SetText( Localization.Localize("BUTTON_fb_like") );
		btn_blood_on.spriteText.SetText( Localization.Localize("OPTIONS_blood_on") );
		btn_blood_off.spriteText.SetText( Localization.Localize("OPTIONS_blood_off") );
		// Plain and _selected quality buttons get identical text, so swapping which one is visible
		// changes the look but not the caption.
		btn_quality_low.spriteText.SetText( Localization.Localize("OPTIONS_quality_low") );
		btn_quality_low_selected.spriteText.SetText( Localization.Localize("OPTIONS_quality_low") );
		btn_quality_medium.spriteText.SetText( Localization.Localize("OPTIONS_quality_medium") );
		btn_quality_medium_selected.spriteText.SetText( Localization.Localize("OPTIONS_quality_medium") );
		btn_quality_high.spriteText.SetText( Localization.Localize("OPTIONS_quality_high") );		
		btn_quality_high_selected.spriteText.SetText( Localization.Localize("OPTIONS_quality_high") );	
		btn_quality_ultra.spriteText.SetText( Localization.Localize("OPTIONS_quality_ultra") );		
		btn_quality_ultra_selected.spriteText.SetText( Localization.Localize("OPTIONS_quality_ultra") );	
	
		// Only the main title gets the menu-title color prefix; the section headers below are just
		// upper-cased.
		lbl_title.SetText( Smile.FONT_COLOR_MENU_TITLE + Localization.Localize("OPTIONS_title").ToUpper() );
		lbl_sounds_title.SetText( Localization.Localize("OPTIONS_sounds_title").ToUpper() );
		lbl_gore_title.SetText( Localization.Localize("OPTIONS_gore_title").ToUpper() );
		lbl_controls_title.SetText( Localization.Localize("OPTIONS_controls_title").ToUpper() );
		lbl_quality_title.SetText( Localization.Localize("OPTIONS_quality_title").ToUpper() );
		lbl_language_title.SetText( Localization.Localize("OPTIONS_language_title").ToUpper() );
		lbl_icloud_title.SetText( Localization.Localize("OPTIONS_cloud_title").ToUpper() );		
		btn_icloud.spriteText.SetText( Localization.Localize("OPTIONS_cloud_text") );
		// Shows the current language's name rather than a fixed caption, so its text depends on
		// Localization's current language id at the time this runs.
		btn_change_language.spriteText.SetText( Localization.GetLangName(Localization.Instance.CurrentLanguageId) );
		// A color prefix, a plus sign and the server's like reward: a reward of 5 gives "+5" in
		// the yellow results color.
		lbl_like_coins.SetText( Smile.FONT_COLOR_RESULTS_YELLOW + "+" + ServerData.Reward_FacebookLike );
	}
	
	private void InitButtons()
	{
		btn_back.AddInputDelegate(OnBtn_Back_Input);	
		btn_like.AddInputDelegate(OnBtn_FacebookLike_Input);	
		btn_rate.AddInputDelegate(OnBtn_RateIt_Input);	
		btn_credits.AddInputDelegate(OnBtn_Credits_Input);	
		// Both variants of a control pair share one handler, so tapping the mode that is already
		// selected just re-applies it.
		btn_control_tilt.AddInputDelegate(OnBtn_ControlTilt_Input);
		btn_control_tilt_selected.AddInputDelegate(OnBtn_ControlTilt_Input);
		btn_control_buttons.AddInputDelegate(OnBtn_ControlButtons_Input);
		btn_control_buttons_selected.AddInputDelegate(OnBtn_ControlButtons_Input);		
		btn_quality_low.SetInputDelegate(OnBtn_QualityLow_Input);
		btn_quality_low_selected.SetInputDelegate(OnBtn_QualityLow_Input);
		btn_quality_medium.SetInputDelegate(OnBtn_QualityMedium_Input);
		btn_quality_medium_selected.SetInputDelegate(OnBtn_QualityMedium_Input);
		btn_quality_high.SetInputDelegate(OnBtn_QualityHigh_Input);
		btn_quality_high_selected.SetInputDelegate(OnBtn_QualityHigh_Input);
		btn_quality_ultra.SetInputDelegate(OnBtn_QualityUltra_Input);
		btn_quality_ultra_selected.SetInputDelegate(OnBtn_QualityUltra_Input);
		btn_voice_on.AddInputDelegate(OnBtn_VoiceOn_Input);
		btn_voice_off.AddInputDelegate(OnBtn_VoiceOff_Input);
		btn_music_on.AddInputDelegate(OnBtn_MusicOn_Input);
		btn_music_off.AddInputDelegate(OnBtn_MusicOff_Input);
		btn_blood_on.AddInputDelegate(OnBtn_BloodOn_Input);
		btn_blood_off.AddInputDelegate(OnBtn_BloodOff_Input);	
		btn_icloud.SetInputDelegate(OnBtn_ICloud_Input);
		btn_change_language.SetInputDelegate(OnBtn_ChangeLanguage_Input);
		
		// The coin badge appears only when rewards are on, the player has not liked yet and the
		// reward is positive. A zero or negative reward hides it even for a player who has never
		// liked.
		go_like_coins.SetActive(ServerData.RewardEnabled && !CGame.Instance.player.IsFacebookLiked && ServerData.Reward_FacebookLike>0);
		
		// The background is the screen size plus 2 in each dimension: 1024x768 gives 1026x770.
		ps_bgr.SetSize(GfxSettings.Instance().GetScreenWidth() + 2 , GfxSettings.Instance().GetScreenHeight() + 2);
	}
	
    /// <summary>
    /// Points each button's OnPressInput at the same action method its pointer handler calls, then
    /// registers all of them with the base class as OK buttons.
    /// </summary>
    private void InitOkButtons() {
        // Back starts OnBack as a coroutine, like the pointer path, so the fade and close behave
        // the same either way.
        btn_back.OnPressInput						= delegate {			
            CGame.Instance.StartCoroutine( OnBack() );
        };
        btn_voice_on.OnPressInput = OnVoiceOn;
        btn_voice_off.OnPressInput = OnVoiceOff;
        btn_music_on.OnPressInput = OnMusicOn;
        btn_music_off.OnPressInput = OnMusicOff;
        btn_blood_on.OnPressInput = OnBloodOn;
        btn_blood_off.OnPressInput = OnBloodOff;
        btn_control_tilt.OnPressInput = OnControlTilt;
        btn_control_tilt_selected.OnPressInput = OnControlTilt;
        btn_control_buttons.OnPressInput = OnControlButtons;
        btn_control_buttons_selected.OnPressInput = OnControlButtons;
        btn_icloud.OnPressInput = OnICloud;
        btn_change_language.OnPressInput = OnChangeLanguage;
        btn_quality_low.OnPressInput = OnQualityLow;
        btn_quality_low_selected.OnPressInput = OnQualityLow;
        btn_quality_medium.OnPressInput = OnQualityMedium;
        btn_quality_medium_selected.OnPressInput = OnQualityMedium;
        btn_quality_high.OnPressInput = OnQualityHigh;
        btn_quality_high_selected.OnPressInput = OnQualityHigh;
        btn_quality_ultra.OnPressInput = OnQualityUltra;
        btn_quality_ultra_selected.OnPressInput = OnQualityUltra;
        btn_like.OnPressInput				        = OnFacebookLike;    
        btn_rate.OnPressInput						= OnRateIt;
        btn_credits.OnPressInput					= OnCredits;
    
        // Holds all 24 buttons, whether currently active or not, passed in this order to the base
        // overload.
        var okButtons = new System.Collections.Generic.List<UIButton>() { 
                btn_back,            
                btn_voice_on, btn_voice_off,
                btn_music_on, btn_music_off,
                btn_blood_on, btn_blood_off,
                btn_control_tilt, btn_control_tilt_selected,
                btn_control_buttons, btn_control_buttons_selected,
                btn_icloud,btn_change_language,
                btn_quality_low, btn_quality_low_selected,
                btn_quality_medium, btn_quality_medium_selected,
                btn_quality_high, btn_quality_high_selected,
                btn_quality_ultra, btn_quality_ultra_selected,
                btn_like, btn_rate, btn_credits,
                  
        };
        // This runs again after every setting change. A non-negative _selectedOkButton is passed
        // through to keep the current selection index; a negative one falls back to 0, the back
        // button's slot.
        InitOkButtons(okButtons, (_selectedOkButton>=0) ? _selectedOkButton : 0);
    }
    
	/// <summary>
	/// One of each on/off pair is active: the _on button while the setting is enabled and the _off
	/// button while it is disabled.
	/// </summary>
	private void ReInitSoundButtons()
	{
		btn_music_on.gameObject.SetActive(CGame.Instance.player.IsMusicEnabled);
		btn_music_off.gameObject.SetActive(!CGame.Instance.player.IsMusicEnabled);
		
		btn_voice_on.gameObject.SetActive(CGame.Instance.player.IsVoiceEnabled);
		btn_voice_off.gameObject.SetActive(!CGame.Instance.player.IsVoiceEnabled);
	}

	private void ReInitBloodButtons()
	{
		btn_blood_on.gameObject.SetActive(CGame.Instance.player.IsBloodEnabled);
		btn_blood_off.gameObject.SetActive(!CGame.Instance.player.IsBloodEnabled);
	}
	
	/// <summary>
	/// Each mode's _selected button shows when it is the current mode, and its plain button shows
	/// otherwise. A Control value other than push or tilt shows both plain buttons.
	/// </summary>
	private void ReInitControlButtons()
	{
		btn_control_buttons.gameObject.SetActive(CGame.Instance.player.Control != GfxSettings.eControl.push);
		btn_control_buttons_selected.gameObject.SetActive(CGame.Instance.player.Control == GfxSettings.eControl.push);
		
		btn_control_tilt.gameObject.SetActive(CGame.Instance.player.Control != GfxSettings.eControl.tilt);
		btn_control_tilt_selected.gameObject.SetActive(CGame.Instance.player.Control == GfxSettings.eControl.tilt);
	}
	
	/// <summary>
	/// Same pattern over four levels: for Quality == high, only btn_quality_high_selected and the
	/// plain low, medium and ultra buttons are active.
	/// </summary>
	private void ReInitQualityButtons()
	{
		btn_quality_low.gameObject.SetActive(CGame.Instance.player.Quality != GfxSettings.eQualityDetail.low);
		btn_quality_low_selected.gameObject.SetActive(CGame.Instance.player.Quality == GfxSettings.eQualityDetail.low);
		
		btn_quality_medium.gameObject.SetActive(CGame.Instance.player.Quality != GfxSettings.eQualityDetail.medium);
		btn_quality_medium_selected.gameObject.SetActive(CGame.Instance.player.Quality == GfxSettings.eQualityDetail.medium);
		
		btn_quality_high.gameObject.SetActive(CGame.Instance.player.Quality != GfxSettings.eQualityDetail.high);
		btn_quality_high_selected.gameObject.SetActive(CGame.Instance.player.Quality == GfxSettings.eQualityDetail.high);
		
		btn_quality_ultra.gameObject.SetActive(CGame.Instance.player.Quality != GfxSettings.eQualityDetail.ultra);
		btn_quality_ultra_selected.gameObject.SetActive(CGame.Instance.player.Quality == GfxSettings.eQualityDetail.ultra);
	}

    private void InitKosz() {
        PackedSprite koszInstance 	= Instantiate(ps_koszPrefab) as PackedSprite;
        koszInstance.transform.parent = transform;
        koszInstance.transform.localPosition = new Vector3(0, 0, -2);
        koszInstance.SetSize(GfxSettings.Instance().GetScreenWidth() + 2 , GfxSettings.Instance().GetScreenHeight() + 2);
    }

	/// <summary>
	/// Positions are offsets from the popup's center using half the screen size. For 1024x768,
	/// screenW 512 and screenH 384 place the title at (-462, 334) and back at (362, -314).
	/// </summary>
	private void PositionThis()
	{
		float screenW 	= GfxSettings.Instance().GetScreenWidth()/2f;
		float screenH 	= GfxSettings.Instance().GetScreenHeight()/2f;
		
		lbl_title.transform.localPosition 				= new Vector3( -screenW + 50, 			screenH -50, 	-5);
		
		btn_back.transform.localPosition 					= new Vector3( screenW -150, 			-screenH + 70, 	-5);	
		// The like button is forced active here even when its coin badge was hidden in
		// InitButtons.
		btn_like.gameObject.SetActive(true);
		// Like, rate and credits sit 230 units apart from the left edge, at x = -362, -132 and 98
		// on a 1024-wide screen, all 70 above the bottom edge.
		btn_like.transform.localPosition 					= new Vector3( -screenW +150, 			-screenH + 70, 	-5);	
		btn_rate.transform.localPosition 					= new Vector3( -screenW +380, 			-screenH + 70, 	-5);
		btn_credits.transform.localPosition 				= new Vector3( -screenW +610, 			-screenH + 70, 	-5);
	}

	#region INPUT CALLBACKS	
	/// <summary>
	/// Every pointer handler below has this form: TAP and RELEASE fall through to one branch, and
	/// other events are ignored. CGame.IsInputReleaseEnabled can veto the press before the action
	/// runs.
	/// </summary>
	private void OnBtn_Back_Input(ref POINTER_INFO ptr)
    {
		switch(ptr.evt)
		{					
		case POINTER_INFO.INPUT_EVENT.TAP: 
		case POINTER_INFO.INPUT_EVENT.RELEASE: 		
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
			// Started on CGame.Instance, so the coroutine's lifetime follows that object rather
			// than this popup, which OnBack closes.
			CGame.Instance.StartCoroutine( OnBack() );
			break;			
		}		
	}	
	

	/// <summary>
	/// Plays the click, waits for the fade-out when the popup was opened with fades, then has the
	/// popup layer close options. With _instant set, it closes within the StartCoroutine call.
	/// </summary>
	private IEnumerator OnBack() {
		SoundManager.Instance.PlayMenuButtonSound();
		
		if(!_instant) yield return CGame.Instance.StartCoroutine(CGame.menuLayer.ShowFadeGUI(false));
		
		CGame.popupLayer.CloseOptionsGUI();
	}
	
	private void OnBtn_RateIt_Input(ref POINTER_INFO ptr)
    {
		switch(ptr.evt)
		{					
		case POINTER_INFO.INPUT_EVENT.TAP: 
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
			OnRateIt();
			break;			
		}		
	}	
	

	/// <summary>
	/// Plays the click and asks the platform plugin for a review prompt; no player state changes.
	/// </summary>
	private void OnRateIt() {
		SoundManager.Instance.PlayMenuButtonSound();		
		PluginManager.core.ReviewNow();
	}
	
	private void OnBtn_Credits_Input(ref POINTER_INFO ptr)
    {
		switch(ptr.evt)
		{					
		case POINTER_INFO.INPUT_EVENT.TAP: 
		case POINTER_INFO.INPUT_EVENT.RELEASE: 	
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
			OnCredits();
			break;			
		}		
	}	
	

	/// <summary>
	/// Opens the credits popup without closing this one.
	/// </summary>
	private void OnCredits() {
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.popupLayer.ShowGameCreditsGUI();
	}
	
	private void OnBtn_FacebookLike_Input(ref POINTER_INFO ptr)
    {
		switch(ptr.evt)
		{					
		case POINTER_INFO.INPUT_EVENT.TAP: 
		case POINTER_INFO.INPUT_EVENT.RELEASE: 	
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
			OnFacebookLike();			
			break;			
		}		
	}
		
	/// <summary>
	/// With no network, only an info popup is shown and nothing is recorded. Otherwise the like is
	/// recorded once, before the plugin call, so the badge hides and later taps go straight to
	/// PluginHelper.FacebookLike.
	/// </summary>
	private void OnFacebookLike() {
		SoundManager.Instance.PlayMenuButtonSound();	
		if(Application.internetReachability == NetworkReachability.NotReachable){
			CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_no_internet"));
		} else {
			if(!CGame.Instance.player.IsFacebookLiked){
				// SAVE LIKE DATA
				PlayerPrefs.SetInt("FB_LIKED", 2);
				CGame.Instance.player.IsFacebookLiked = true;
				go_like_coins.SetActive(false);
			}
			PluginHelper.FacebookLike();
		}
	}	
	
	private void OnBtn_ControlTilt_Input(ref POINTER_INFO ptr)
    {
		switch(ptr.evt)
		{					
		case POINTER_INFO.INPUT_EVENT.TAP: 
		case POINTER_INFO.INPUT_EVENT.RELEASE: 		
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
			OnControlTilt();				
			break;			
		}		
	}
	
	/// <summary>
	/// Stores tilt mode, swaps the selected and plain control variants, and rebuilds the OK list.
	/// Unlike most handlers, it plays no click sound.
	/// </summary>
	private void OnControlTilt() {
		CGame.Instance.player.Control = GfxSettings.eControl.tilt;
		ReInitControlButtons();
        InitOkButtons();
	}

	private void OnBtn_ControlButtons_Input(ref POINTER_INFO ptr)
    {
		switch(ptr.evt)
		{					
		case POINTER_INFO.INPUT_EVENT.TAP: 
		case POINTER_INFO.INPUT_EVENT.RELEASE: 	
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
			OnControlButtons();			
			break;			
		}		
	}
		
	private void OnControlButtons() {
		CGame.Instance.player.Control = GfxSettings.eControl.push;
		ReInitControlButtons();
        InitOkButtons();
	}

	private void OnBtn_QualityLow_Input(ref POINTER_INFO ptr)
    {
		switch(ptr.evt)
		{					
		case POINTER_INFO.INPUT_EVENT.TAP: 
		case POINTER_INFO.INPUT_EVENT.RELEASE: 	
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
			OnQualityLow();			
			break;			
		}		
	}
		
	/// <summary>
	/// Each quality handler stores the level on the player first, refreshes the buttons and OK
	/// list, and calls SetQuality.Set last, after the new value is already in place.
	/// </summary>
	private void OnQualityLow() {
		CGame.Instance.player.Quality = GfxSettings.eQualityDetail.low;
		ReInitQualityButtons();
        InitOkButtons();
		SetQuality.Set();
	}
	
	private void OnBtn_QualityMedium_Input(ref POINTER_INFO ptr)
    {
		switch(ptr.evt)
		{					
		case POINTER_INFO.INPUT_EVENT.TAP: 
		case POINTER_INFO.INPUT_EVENT.RELEASE: 	
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
			OnQualityMedium();			
			break;			
		}		
	}
		
	private void OnQualityMedium() {
		CGame.Instance.player.Quality = GfxSettings.eQualityDetail.medium;
		ReInitQualityButtons();
        InitOkButtons();
		SetQuality.Set();
	}
	
	private void OnBtn_QualityHigh_Input(ref POINTER_INFO ptr)
    {
		switch(ptr.evt)
		{					
		case POINTER_INFO.INPUT_EVENT.TAP: 
		case POINTER_INFO.INPUT_EVENT.RELEASE: 
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
			OnQualityHigh();			
			break;			
		}		
	}
		
	private void OnQualityHigh() {
		CGame.Instance.player.Quality = GfxSettings.eQualityDetail.high;
		ReInitQualityButtons();
        InitOkButtons();
		SetQuality.Set();
	}
	
	private void OnBtn_QualityUltra_Input(ref POINTER_INFO ptr)
    {
		switch(ptr.evt)
		{					
		case POINTER_INFO.INPUT_EVENT.TAP: 
		case POINTER_INFO.INPUT_EVENT.RELEASE: 	
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
			OnQualityUltra();			
			break;			
		}		
	}
		
	private void OnQualityUltra() {
		CGame.Instance.player.Quality = GfxSettings.eQualityDetail.ultra;
		ReInitQualityButtons();
        InitOkButtons();
		SetQuality.Set();
	}

	private void OnBtn_VoiceOn_Input(ref POINTER_INFO ptr)
    {
		switch(ptr.evt)
		{					
		case POINTER_INFO.INPUT_EVENT.TAP: 
		case POINTER_INFO.INPUT_EVENT.RELEASE: 	
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
			OnVoiceOn();			
			break;			
		}		
	}
		
	/// <summary>
	/// Runs when the visible voice-on button is pressed, so it turns voice off. It clears the flag,
	/// swaps to the _off button, stops sounds that are playing and mutes vehicles.
	/// </summary>
	private void OnVoiceOn() {
		CGame.Instance.player.IsVoiceEnabled = false;
		ReInitSoundButtons();
        InitOkButtons();
		SoundManager.Instance.stopSounds();
		Vehicle.MuteVehicles(true);
	}
	
	private void OnBtn_VoiceOff_Input(ref POINTER_INFO ptr)
    {
		switch(ptr.evt)
		{					
		case POINTER_INFO.INPUT_EVENT.TAP: 
		case POINTER_INFO.INPUT_EVENT.RELEASE: 
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
			OnVoiceOff();			
			break;			
		}		
	}
	
	/// <summary>
	/// Re-enables voice and unmutes vehicles; sounds stopped by OnVoiceOn are not restarted here.
	/// </summary>
	private void OnVoiceOff() {
		CGame.Instance.player.IsVoiceEnabled = true;
		ReInitSoundButtons();
        InitOkButtons();
		Vehicle.MuteVehicles(false);
	}
	
	private void OnBtn_MusicOn_Input(ref POINTER_INFO ptr)
    {
		switch(ptr.evt)
		{					
		case POINTER_INFO.INPUT_EVENT.TAP: 
		case POINTER_INFO.INPUT_EVENT.RELEASE: 	
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
			OnMusicOn();			
			break;			
		}		
	}
		
	/// <summary>
	/// The visible music-on button disables music and stops the menu track at once.
	/// </summary>
	private void OnMusicOn() {
		CGame.Instance.player.IsMusicEnabled = false;
		ReInitSoundButtons();
        InitOkButtons();
		SoundManager.Instance.StopMenuMusic();
	}

	private void OnBtn_MusicOff_Input(ref POINTER_INFO ptr)
    {
		switch(ptr.evt)
		{					
		case POINTER_INFO.INPUT_EVENT.TAP: 
		case POINTER_INFO.INPUT_EVENT.RELEASE: 	
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
			OnMusicOff();			
			break;			
		}		
	}
		
	/// <summary>
	/// Re-enables music and restarts the menu track immediately.
	/// </summary>
	private void OnMusicOff() {
		CGame.Instance.player.IsMusicEnabled = true;
		ReInitSoundButtons();
        InitOkButtons();
		SoundManager.Instance.PlayMenuMusic();
	}		
	
	private void OnBtn_BloodOn_Input(ref POINTER_INFO ptr)
    {
		switch(ptr.evt)
		{					
		case POINTER_INFO.INPUT_EVENT.TAP: 
		case POINTER_INFO.INPUT_EVENT.RELEASE: 	
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
			OnBloodOn();			
			break;			
		}		
	}
		
	/// <summary>
	/// Same inverted pattern: the _on button, shown while blood is enabled, turns it off. Only the
	/// flag, the button pair and the OK list change.
	/// </summary>
	private void OnBloodOn() {
		CGame.Instance.player.IsBloodEnabled = false;
		ReInitBloodButtons();
        InitOkButtons();
	}

	private void OnBtn_BloodOff_Input(ref POINTER_INFO ptr)
    {
		switch(ptr.evt)
		{					
		case POINTER_INFO.INPUT_EVENT.TAP: 
		case POINTER_INFO.INPUT_EVENT.RELEASE: 	
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
			OnBloodOff();			
			break;			
		}		
	}
		
	private void OnBloodOff() {
		CGame.Instance.player.IsBloodEnabled = true;
		ReInitBloodButtons();
        InitOkButtons();
	}	

	private void OnBtn_ICloud_Input(ref POINTER_INFO ptr)
    {
		switch(ptr.evt)
		{					
		case POINTER_INFO.INPUT_EVENT.TAP: 
		case POINTER_INFO.INPUT_EVENT.RELEASE: 
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
			OnICloud();			
			break;			
		}		
	}
	
	/// <summary>
	/// Sets CloudEnabled to 1. If the plugin already holds a non-empty cloud string, it is merged
	/// into the player; null or empty triggers LoadCloudData instead, with no merge in this call.
	/// </summary>
	private void OnICloud() {
		PlayerPrefs.SetInt("CloudEnabled", 1);
		if(PluginManager.core.GetCloudData() != null && PluginManager.core.GetCloudData() != string.Empty) {
			CGame.Instance.player.MergeData(PluginManager.core.GetCloudData());
		} else {
			PluginManager.core.LoadCloudData(); 
		}   
	}
	
    private void OnBtn_ChangeLanguage_Input(ref POINTER_INFO ptr)
    {
        switch(ptr.evt)
        {					
        case POINTER_INFO.INPUT_EVENT.TAP: 
        case POINTER_INFO.INPUT_EVENT.RELEASE: 
            if (!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
            OnChangeLanguage();			
            break;			
        }		
    }
	
    /// <summary>
    /// Advances to the next language, then has both the popup and menu layers refresh their
    /// localized text. No click sound or OK-list rebuild happens here.
    /// </summary>
    private void OnChangeLanguage() {
	
        Localization.Instance.ChangeNextLanguage();
        CGame.popupLayer.RefreshLocalization();
        CGame.menuLayer.RefreshLocalization();
    }
    
	#endregion

}
