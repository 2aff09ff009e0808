/*
 * Runs the main menu. It fades in the top and bottom groups, binds every button to its action and
 * keeps the Facebook login/logout pair in sync with the login state. It scrolls five sky layers
 * and animates story lines from the localized text. Init wires the buttons and labels, subscribes
 * to the social login event and starts two coroutines; OnDestroy removes the subscription. Play
 * closes the menu and opens the garage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenuGUI : GUIMenu
{
	public GameObject go_top_comps;
	public GameObject go_bottom_comps;
	public UIButton btn_options;
	public UIButton btn_leaderboard;
	public UIButton btn_achievements;
	public UIButton btn_facebook_login;
	public UIButton btn_facebook_logout;
	public UIButton btn_moregames;
	public UIButton btn_play;
	public GameObject go_trees;
	public SpriteText lbl_play;
	public MeshRenderer sky1;
	public MeshRenderer sky2;
	public MeshRenderer sky3;
	public MeshRenderer sky4;
	public MeshRenderer sky5;
	/// <summary>
	/// The localized story split into lines; PlayStory shows them in order.
	/// </summary>
	private string[] story;
	public SpriteText[] storyLabels;
	/// <summary>
	/// The end time of each story label, where 0 marks a free label; this array is index-matched to
	/// storyLabels.
	/// </summary>
	private float[] storyLabelLifeTimes;

	private float _showAnimSpeed = 0.1f;
	
	public void Init()
	{
		SoundManager.Instance.PlayMenuMusic();
		InitButtons();
		InitLabels();
		ReInitFacebookButtons();
		// Each newline in the localized text becomes one animated story line.
		story = Localization.Localize("MAINMENU_story").Split('\n');

		PositionThis();
		CGame.Instance.StartCoroutine(PlayShowAnim());
		
		if(PluginManager.social != null)
	        PluginManager.social.OnLoggedIn += OnFacebookLoggedIn;		
		
		InitBackButton(CGame.popupLayer.ShowQuitPopupGUI);
		StartCoroutine(PlayStory());
		PluginManager.ads.CacheMoreGames();
	}	
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if(PluginManager.social != null)
	        PluginManager.social.OnLoggedIn -= OnFacebookLoggedIn;
	}
	
	private void Awake()
	{
		base.Awake();
		// Random starting offsets keep the sky layers from lining up the same way on every visit.
		sky1.material.mainTextureOffset = new Vector2(Random.value,0);
		sky2.material.mainTextureOffset = new Vector2(Random.value,0);
		sky3.material.mainTextureOffset = new Vector2(Random.value,0);
		sky4.material.mainTextureOffset = new Vector2(Random.value,0);
		sky5.material.mainTextureOffset = new Vector2(Random.value,0);
	}
	
	private void Start()
	{
		base.Start();
	}
	
	private IEnumerator PlayShowAnim()
	{
		go_top_comps.SetActive(false);
		go_bottom_comps.SetActive(false);
		
		// The groups stay hidden until the fade coroutine finishes.
		yield return CGame.Instance.StartCoroutine(CGame.menuLayer.ShowFadeGUI(true));
		
		// Rechecked because the menu may have been destroyed during the fade.
		if(go_top_comps != null)
			go_top_comps.SetActive(true);
	
		if(go_bottom_comps != null)
			go_bottom_comps.SetActive(true);

		yield return new WaitForSeconds(_showAnimSpeed);
		
		// OK buttons are bound only after the show delay.
		InitOkButtons();
	}
	
	private IEnumerator PlayStory()
	{
		storyLabelLifeTimes = new float[storyLabels.Length];
		float nextLabelTime = 0f;
		int curStoryIdx = 0;
		
		// The first story line starts two seconds after the menu opens.
		yield return new WaitForSeconds(2f);
		bool isEnded = false;
		while(!isEnded)
		{
			// The story freezes while the age-check popup is open, and lifetimes keep running in
			// real time.
			if(!CGame.popupLayer.HasCheck18GUI())
			{		
				// The loop ends once every label has expired and no new line was started this
				// tick.
				isEnded = true;
				for(int i = 0; i < storyLabelLifeTimes.Length; i++)
				{
					if(storyLabelLifeTimes[i] > 0)
					{
						isEnded = false;
						// A label lives 10 seconds: it rises 15 units per second, from y 0 to 150.
						// It fades in over its first 2 seconds and fades out over its last 2. At
						// timeLeft 9, y is 15 and alpha is 0.5.
						float timeLeft = storyLabelLifeTimes[i] - Time.time;
						if(timeLeft <= 0)
						{
							storyLabelLifeTimes[i] = 0;
						}
						Color c = new Color(0.5f, 0, 0.06f, 0);
						storyLabels[i].transform.localPosition = new Vector3(0, (10 - timeLeft) * 15, 0);
						if(timeLeft < 2)
						{
							c.a = timeLeft / 2f;
						}
						else if(timeLeft > 8)
						{
							c.a = (10 - timeLeft) / 2f;
						}
						else
						{
							c.a = 1f;
						}
						storyLabels[i].SetColor2(c);
					}
				}
				// A new line starts every 2 seconds while lines remain. It goes into the first
				// free label; if none is free, the line waits for the next tick without being
				// skipped.
				if(nextLabelTime < Time.time && curStoryIdx < story.Length)
				{
	                 for(int i = 0; i < storyLabelLifeTimes.Length; i++)
	                 {
	                     if(storyLabelLifeTimes[i] == 0)
	                     {
	                         storyLabelLifeTimes[i] = Time.time + 10f;
	                         storyLabels[i].SetText(story[curStoryIdx++]);
	                         storyLabels[i].SetColor2(new Color(1f, 0f, 0f, 0f));
	                         storyLabels[i].SetCharacterSize(35f);
	                         // Parked far off-screen until the next tick sets its real position
	                         // and colour.
	                         storyLabels[i].transform.localPosition = new Vector3(0,10000,0);
	                         break;
	                     }
	                 }
		             nextLabelTime = Time.time+2f;
					isEnded = false;
				}
			}
			// The loop runs about 50 times a second.
			yield return new WaitForSeconds(0.02f);
		}
	}
	
	public void InitLabels()
	{
		lbl_play.borderColor = Smile.FONT_BORDER_COLOR;
		btn_moregames.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		btn_facebook_login.spriteText.borderColor = Smile.FONT_BORDER_COLOR_FACEBOOK;
		btn_facebook_logout.spriteText.borderColor = Smile.FONT_BORDER_COLOR_FACEBOOK;
		
		btn_facebook_login.spriteText.SetText(Localization.Localize("BUTTON_fb_login"));
		btn_facebook_logout.spriteText.SetText(Localization.Localize("BUTTON_fb_logout"));
		btn_moregames.spriteText.SetText(Localization.Localize("BUTTON_moregames"));
		lbl_play.SetText(Localization.Localize("MAINMENU_play").ToUpper());
	}

	private void InitButtons()
	{
		btn_options.AddInputDelegate(OnBtn_Options_Input);
		btn_achievements.AddInputDelegate(OnBtn_Achievements_Input);
		btn_leaderboard.AddInputDelegate(OnBtn_Leaderboard_Input);
		btn_facebook_login.AddInputDelegate(OnBtn_Facebook_Input);
		btn_facebook_logout.AddInputDelegate(OnBtn_Facebook_Input);
		btn_moregames.AddInputDelegate(OnBtn_MoreGames_Input);
		btn_play.AddInputDelegate(OnBtn_Play_Input);
	}
	
	private void ReInitFacebookButtons()
	{
		if(PluginManager.social != null)
		{
			// Exactly one of the two buttons is visible, so both can share one screen position.
			btn_facebook_login.gameObject.SetActive(!PluginManager.social.IsLoggedIn(eSocialAdapter.Facebook));
			btn_facebook_logout.gameObject.SetActive(PluginManager.social.IsLoggedIn(eSocialAdapter.Facebook));
		}
		// Rebuilds the OK list so navigation follows the visibility change.
		InitOkButtons();
	}

	private void InitOkButtons()
	{
		btn_play.OnPressInput = OnPlay;
		btn_options.OnPressInput = OnOptions;
		btn_achievements.OnPressInput = OnAchievements;
		btn_leaderboard.OnPressInput = OnLeaderBoard;
		btn_facebook_login.OnPressInput = OnFacebook;
		btn_facebook_logout.OnPressInput = OnFacebook;
		btn_moregames.OnPressInput = OnMoreGames;
			
		List<UIButton> oKbuttonList = new List<UIButton>()
			{
				btn_play,
				btn_options, 
				btn_leaderboard,
				btn_achievements,
				btn_facebook_login,
				btn_facebook_logout,
				btn_moregames
			};
		
		InitOkButtons(oKbuttonList, _selectedOkButton >= 0 ? _selectedOkButton : 0);		
	}
	
	private void PositionThis()
	{
		float width = GfxSettings.Instance().GetScreenWidth() / 2f;
		float height = GfxSettings.Instance().GetScreenHeight() / 2f;
		
		// Buttons anchor to screen corners from half the screen size. With a 1280-wide screen,
		// options sit at x -540 and more-games at x 480.
		btn_moregames.transform.position = new Vector3(width - 160 , -height + 55, btn_moregames.transform.position.z);
		btn_options.transform.position = new Vector3(-width + 100 , height - 55, btn_options.transform.position.z);
		btn_leaderboard.transform.position = new Vector3(-width + 220 , height - 55, btn_leaderboard.transform.position.z);
		btn_achievements.transform.position = new Vector3(-width + 340 , height - 57, btn_achievements.transform.position.z);
		btn_facebook_login.transform.position = new Vector3(-width + 160 , -height + 55, btn_facebook_login.transform.position.z);
		btn_facebook_logout.transform.position = new Vector3(-width + 160 , -height + 55, btn_facebook_logout.transform.position.z);

		go_trees.transform.localPosition = new Vector3(width, -15, -98);		
	}
	
	private void Update()
	{
		// Each layer scrolls at its own speed, which gives a parallax effect.
		sky1.material.mainTextureOffset -= Vector2.right * 0.005f * Time.deltaTime;
		sky2.material.mainTextureOffset -= Vector2.right * 0.002f * Time.deltaTime;
		sky3.material.mainTextureOffset -= Vector2.right * 0.0008f * Time.deltaTime;
		sky4.material.mainTextureOffset -= Vector2.right * 0.0007f * Time.deltaTime;
		sky5.material.mainTextureOffset -= Vector2.right * 0.0009f * Time.deltaTime;
    }
	
	public void RefreshLocalization()
	{
		InitLabels();
		// PlayStory keeps its index, so the remaining lines come from the new text. A shorter new
		// text simply ends the story sooner.
		story = Localization.Localize("MAINMENU_story").Split('\n');
	}

    private void OnClose()
    {
        go_top_comps.animation.Play("HideAnimTop");
        go_bottom_comps.animation.Play("HideAnimBottom");
    }
    
    private void OnBtn_Play_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP :
			case POINTER_INFO.INPUT_EVENT.RELEASE :
				if(!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
				SoundManager.Instance.PlayMenuButtonSound();
				// Key and OK-button presses call OnPlay directly, without this button sound.
				OnPlay();
				break;
		}
	}

    void OnPlay()
    {
        // Starts the hide animations, then hands off to the garage and the daily-bonus check.
        OnClose();
        CGame.menuLayer.CloseMainMenuGUI();
        CGame.menuLayer.ShowGarageGUI();
		CGame.Instance.CheckDailyBonus();		
    }
    
    private void OnBtn_Options_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP :
			case POINTER_INFO.INPUT_EVENT.RELEASE :
				OnOptions();
				break;
		}
	}
	
	void OnOptions()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.popupLayer.ShowOptionsGUI();       
	}

    private void OnBtn_Leaderboard_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP :
			case POINTER_INFO.INPUT_EVENT.RELEASE :
				if(!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
				OnLeaderBoard();
				break;
		}
	}
	
	void OnLeaderBoard()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		// When the player is not signed in, the first press only starts a Google Play login.
		if(PluginManager.social.IsLoggedIn(eSocialAdapter.GooglePlayServices))
			PluginManager.social.ShowLeaderboards(eSocialAdapter.GooglePlayServices);
		else
			PluginManager.social.Login(eSocialAdapter.GooglePlayServices);
        

	}
	
    private void OnBtn_Achievements_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP :
			case POINTER_INFO.INPUT_EVENT.RELEASE :
				if(!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
				OnAchievements();
				break;
		}
	}
	
	void OnAchievements()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		if(PluginManager.social.IsLoggedIn(eSocialAdapter.GooglePlayServices))
			PluginManager.social.ShowAchievements(eSocialAdapter.GooglePlayServices);
		else
			PluginManager.social.Login(eSocialAdapter.GooglePlayServices);

    }
    
    private void OnBtn_MoreGames_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP :
			case POINTER_INFO.INPUT_EVENT.RELEASE :
				if(!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
				OnMoreGames();
				break;
		}
	}

	void OnMoreGames()
	{
		SoundManager.Instance.PlayMenuButtonSound();    
		if(Application.internetReachability == NetworkReachability.NotReachable)
			CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_no_internet"));        
		else
			PluginManager.ads.ShowMoreGames();
	}
	
    private void OnBtn_Facebook_Input(ref POINTER_INFO ptr)
	{
		switch(ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP :
			case POINTER_INFO.INPUT_EVENT.RELEASE :
				if(!CGame.IsInputReleaseEnabled(ptr.targetObj)) return;
				OnFacebook();
				break;
		}
	}
	
	void OnFacebook()
	{
		SoundManager.Instance.PlayMenuButtonSound();    
		if(Application.internetReachability == NetworkReachability.NotReachable)
			CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_no_internet"));    
		else
		{
			if(!PluginManager.social.IsLoggedIn(eSocialAdapter.Facebook))
				PluginManager.social.Login(eSocialAdapter.Facebook);
			else
				PluginManager.social.Logout(eSocialAdapter.Facebook);
			
			// Refreshes right away using the current login state; OnFacebookLoggedIn refreshes
			// again when a login event arrives.
			ReInitFacebookButtons();
		}		
	}
	
	private void OnFacebookLoggedIn(eSocialAdapter adapter)
	{
		// Login events from other adapters are ignored.
		if(adapter != eSocialAdapter.Facebook) return;
		ReInitFacebookButtons();
	}
}
