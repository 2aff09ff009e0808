/*
 * Runs the results screen after a run. Init sends bucketed stats to analytics, requests a
 * fullscreen ad and builds the child widgets, then starts PlayShowAnim on CGame.Instance.
 * PlayShowAnim reveals the friends ranking, the score and cash parts and then each button in turn,
 * pausing between steps and playing the "Remeges" animation and a sound at each one. A mouse
 * release in Update sets _isSkipAnimation, which drops the remaining pauses and mutes further
 * Remeges calls. Keyboard "ok" navigation, the back action and the offer popups are set up only
 * once the sequence ends. Upgrade purchases call Refresh, which redraws prices, progress bars,
 * cash info and the ok-button list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public partial class ResultsGUI : GUIMenu
{
    public UIButton btn_bgr, btn_garage, btn_restart, btn_share, btn_gamecenter;
    public UnityEngine.Renderer bgr;
    public SpriteText lbl_friends, lbl_title, lbl_share_highscore_coin;
    public GameObject go_cash_comps;
    public SpriteText lbl_cash_val,
                             lbl_cash_title,
                             lbl_cash_distance_title,
                             lbl_cash_distance_value,
                             lbl_cash_coinpickup_title,
                             lbl_cash_coinpickup_value,
                             lbl_cash_overtake_value;
    public GameObject go_score_comps;
    public SpriteText lbl_score_val, lbl_score_title;
    public SpriteText lbl_newhiscore;
    public PackedSprite ps_newhiscore;
    public UIButton btn_armor, btn_fuel;
    public PackedSprite ps_upgrade_armor_price, ps_upgrade_fuel_price;
    public SpriteText lbl_upgrade_armor_price, lbl_upgrade_fuel_price;

    public UIProgressBar pb_upgrade_armor_lvl, pb_upgrade_fuel_lvl;
    public PackedSprite ps_share_highscore_coin;

    public GameObject go_friends_comps;
    public UserCashInfoGUI userCashInfoGUIPrefab;
    /// <summary>
    /// Instance created from userCashInfoGUIPrefab in InitUserCashInfoGUI; PositionThis and
    /// InitOkButtons read it, so it must exist before they run.
    /// </summary>
    UserCashInfoGUI userCashInfoGUI;

    public NotificationGUI p_NotificationGUI;
    /// <summary>
    /// Created lazily by InitNotificationGUI and then reused, so at most one badge is attached to
    /// the garage button.
    /// </summary>
    NotificationGUI garage_notificationGUI;

    public UIScrollList friends_scr_list;


    /// <summary>
    /// Prefab copied once per leaderboard row in InitFriendsComp.
    /// </summary>
    public ResultsFriendGUI p_resultsFriendGUI;

    public ResultsCoinParticles p_coinParticlesScript;
    ResultsCoinParticles coinParticlesScript;

    public EnergiePanelGUI p_EnergiePanelGUI;
    EnergiePanelGUI energiePanelGUI;


    /// <summary>
    /// Kept from Init so OnShare can put the run's score into the share message.
    /// </summary>
    private Results _results;

    /// <summary>
    /// Pause in seconds between revealing consecutive buttons; skipped once _isSkipAnimation is
    /// true.
    /// </summary>
    private float _showAnimSpeed = 0.065f;

    /// <summary>
    /// False while the show sequence runs. It becomes true on a mouse release in Update or when
    /// PlayShowAnim finishes. When true, all waits are skipped and PlayRemeges() without force does
    /// nothing.
    /// </summary>
    private bool _isSkipAnimation;

    /// <summary>
    /// Looked up once in Init from the selected vehicle ID; every price, progress and purchase
    /// method below reads it.
    /// </summary>
    private Vehicle.VehicleParams _selectedVehicleParams;
    List<Score> r_scores;
    /// <summary>
    /// Each flag stops its popup from opening twice while this screen instance lives, even if
    /// OnRestart is pressed again.
    /// </summary>
    private bool _isShowedOfferDoubleCash, 
    _isShowedOfferFacebookLike,
    _isShowedGoPremium;

    /// <summary>
    /// Entry point. Order matters: _selectedVehicleParams must be set before InitVehicleInfos, and
    /// the cash and energy panels must exist before PositionThis moves them.
    /// </summary>
    public void Init(Results results)
    {
        // The rating prompt is only requested once the player is past level 1.
        if (CGame.Instance.player.Level > 1)
        {
            PluginHelper.RateAsk();
        }

        //send value level stats
        int value_min = (results.Kills / 20) * 20;
        string range = value_min + "-" + (value_min + 20);
        PluginManager.analytics.TrackEvent(eEvent.value_level, new Dictionary<string, string> { { "value", range } }, false);
        // Buckets of 1000. For example, Distance 2350 gives 2000, so the value sent is
        // "2000-3000".
        value_min = (results.Distance / 1000) * 1000;
        range = value_min + "-" + (value_min + 1000);
        PluginManager.analytics.TrackEvent(eEvent.value_distance, new Dictionary<string, string> { { "value", range } }, false);
        // The combo bucket, also 20 wide, is sent only for runs that set a combo record.
        if (results.IsComboRecord)
        {
            value_min = (results.Combo / 20) * 20;
            range = value_min + "-" + (value_min + 20);
            PluginManager.analytics.TrackEvent(eEvent.value_combo, new Dictionary<string, string> { { "value", range } }, false);
        }

        PluginManager.ads.ShowFullscreenAd("results_screen");
        CGame.Instance.player.RefreshUnlockedWeapons();



        _results = results;

        // Reset so a fresh Init plays the full animated sequence again.
        _isSkipAnimation = false;

        _selectedVehicleParams = Vehicle.vehicleParams[CGame.Instance.player.SelectedVehicleID];

        InitButtons();
        InitLabels();


        InitCoinParticles();
        InitVehicleInfos();
        InitUserCashInfoGUI();
        InitEnergiePanelGUI();

        RefreshGameCenterButton();

        InitBackground();

        // Overwrites the fixed positions set in InitUserCashInfoGUI and InitEnergiePanelGUI with
        // screen-relative ones.
        PositionThis();
        // Unity binds a coroutine to the behaviour that starts it, so this sequence runs on
        // CGame.Instance rather than on this menu.
        CGame.Instance.StartCoroutine(PlayShowAnim());
    }

    // Update is called once per frame
    void Update()
    {
        if (!_isSkipAnimation)
        {
            // The flag check comes first, so only the first release during the sequence has an
            // effect.
            if (Input.GetMouseButtonUp(0))
            {
                // Must be called before the flag is set; PlayRemeges() without force does nothing
                // once _isSkipAnimation is true.
                PlayRemeges();
                _isSkipAnimation = true;
            }
        }
    }

    #region GameCenter
    private void RetrieveScoresFailed(string msg)
    {
        Debug.Log("SCORE RETRIEVE FAILED");
        Debug.Log(msg);
    }
    #endregion

    /// <summary>
    /// Reveals the screen step by step. Each nested coroutine is yielded, so it finishes before the
    /// next step starts. Every pause is conditional, so after a skip the rest completes in the same
    /// frame apart from what the nested steps yield.
    /// </summary>
    IEnumerator PlayShowAnim()
    {
        // Hides everything that is revealed later, so a repeated Init starts from a blank state.
        btn_garage.gameObject.SetActive(false);
        btn_restart.gameObject.SetActive(false);
        btn_share.gameObject.SetActive(false);
        lbl_newhiscore.gameObject.SetActive(false);
        ps_newhiscore.gameObject.SetActive(false);
        btn_armor.gameObject.SetActive(false);
        btn_fuel.gameObject.SetActive(false);

        go_friends_comps.SetActive(false);
        PlayRemeges();
        yield return CGame.Instance.StartCoroutine(InitFriendsComp());
        PlayRemeges();


        if (!_isSkipAnimation)
        {
            yield return new WaitForSeconds(0.2f);
        }

        yield return CGame.Instance.StartCoroutine(InitScoreComps());
        PlayRemeges();


        yield return CGame.Instance.StartCoroutine(InitCashComps());
        PlayRemeges();

        if (!_isSkipAnimation)
        {
            yield return new WaitForSeconds(_showAnimSpeed);
        }
        // Reveal order: fuel, armor, garage, share, restart, with one _showAnimSpeed pause before
        // each.
        btn_fuel.gameObject.SetActive(true);
        PlayRemeges();

        if (!_isSkipAnimation)
        {
            yield return new WaitForSeconds(_showAnimSpeed);
        }
        btn_armor.gameObject.SetActive(true);
        PlayRemeges();

        if (!_isSkipAnimation)
        {
            yield return new WaitForSeconds(_showAnimSpeed);
        }
        btn_garage.gameObject.SetActive(true);
        // The garage badge shows the player's weapon-upgrade count.
        btn_garage.GetComponent<ZButton>().SetNotification(CGame.Instance.player.GetWeaponUpgradeCount());
        PlayRemeges();

        if (!_isSkipAnimation)
        {
            yield return new WaitForSeconds(_showAnimSpeed);
        }
        btn_share.gameObject.SetActive(true);

        // The coin marker on the share button appears only when server rewards are on and the
        // high-score share reward is above zero.
        ps_share_highscore_coin.gameObject.SetActive(ServerData.RewardEnabled && Player.GetFacebookShareReward(eFacebookShareType.highScore) > 0);
        if (!_isSkipAnimation)
        {
            yield return new WaitForSeconds(_showAnimSpeed);
        }
        btn_restart.gameObject.SetActive(true);
        PlayRemeges();

        // Ends the sequence, so later PlayRemeges() calls without force stay silent and Update
        // stops watching for skips.
        _isSkipAnimation = true;

        // Repeats the price and tutorial pass from Init, this time with the armor and fuel buttons
        // active.
        InitUpgradePriceComponents();

        // Ok-button navigation and the back action are set up only here, after every button is
        // visible.
        InitOkButtons();
        InitBackButton(OnRestart);

        // Offer popups come last, on top of the fully shown screen.
        ShowOffers();
    }

    public void PlayRemeges()
    {
        PlayRemeges(false);
    }

    /// <summary>
    /// With force true, the animation and sound play even after the sequence has ended or been
    /// skipped.
    /// </summary>
    public void PlayRemeges(bool force)
    {
        if (!_isSkipAnimation || force)
        {
            // Uses the legacy Animation component on btn_bgr, which must contain a clip named
            // "Remeges".
            btn_bgr.animation.Play("Remeges");
            SoundManager.Instance.Play2DSound(SoundManager.eSounds.Menu_Shot, SoundManager.Instance.transform, 1f, 1f, false);
        }
    }
    /// <summary>
    /// Stretches bgr to fill the GUI camera's view. Orthographic size is half the visible height;
    /// for example, size 384 on a 1024x768 screen gives y = 768 and x = 768 * (1024/768) = 1024.
    /// </summary>
    void InitBackground()
    {
        Vector3 scale = new Vector3();

        scale.y = CGame.Instance.GUICamera.orthographicSize * 2;
        // The float cast keeps the aspect ratio from being truncated by integer division.
        scale.x = scale.y * ((float)Screen.width / Screen.height);
        scale.z = 1;

        bgr.transform.localScale = scale;
    }
    /// <summary>
    /// Sets border colours, localized captions and starting values for every label; the share
    /// button gets its own border colour.
    /// </summary>
    void InitLabels()
    {
        btn_gamecenter.spriteText.maxHeight = 90;

        btn_restart.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        btn_garage.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        btn_gamecenter.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        btn_share.spriteText.borderColor = Smile.FONT_BORDER_COLOR_FACEBOOK;
        lbl_title.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_score_title.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_score_val.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_cash_title.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_cash_val.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_cash_distance_title.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_cash_coinpickup_title.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_friends.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_share_highscore_coin.borderColor = Smile.FONT_BORDER_COLOR;

        lbl_upgrade_armor_price.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_upgrade_fuel_price.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_cash_coinpickup_value.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_cash_distance_value.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_cash_overtake_value.borderColor = Smile.FONT_BORDER_COLOR;

        SpriteTextExtensions.SetText(btn_restart.spriteText, Localization.Localize("BUTTON_drive"));
        SpriteTextExtensions.SetText(btn_garage.spriteText, Localization.Localize("BUTTON_garage"));
        SpriteTextExtensions.SetText(btn_gamecenter.spriteText, Localization.Localize("BUTTON_connect_to_playservices"));
        SpriteTextExtensions.SetText(btn_share.spriteText, Localization.Localize("BUTTON_fb_share"));
        SpriteTextExtensions.SetText(lbl_title, Localization.Localize("RESULTS2_title"));
        SpriteTextExtensions.SetText(lbl_score_title, Localization.Localize("RESULTS2_score_title"));
        // Score and cash labels start at "0" before InitScoreComps and InitCashComps run.
        SpriteTextExtensions.SetText(lbl_score_val, "0");
        SpriteTextExtensions.SetText(lbl_cash_title, Localization.Localize("RESULTS2_cash_title"));
        SpriteTextExtensions.SetText(lbl_cash_val, "0");
        SpriteTextExtensions.SetText(lbl_cash_distance_title, Localization.Localize("RESULTS2_distance_title"));
        SpriteTextExtensions.SetText(lbl_cash_coinpickup_title, Localization.Localize("RESULTS2_coinpickup_title"));
        SpriteTextExtensions.SetText(lbl_friends, Localization.Localize("RESULTS2_friends"));
        // A colour prefix followed by "+" and the high-score share reward amount.
        SpriteTextExtensions.SetText(lbl_share_highscore_coin, Smile.FONT_COLOR_RESULTS_YELLOW+"+"+ Player.GetFacebookShareReward(eFacebookShareType.highScore));
    }
    /// <summary>
    /// Registers the touch handlers; each one reacts only to TAP or RELEASE.
    /// </summary>
    void InitButtons()
    {
        btn_garage.AddInputDelegate(OnBtn_Garage_Input);
        btn_restart.AddInputDelegate(OnBtn_Restart_Input);
        btn_share.AddInputDelegate(OnBtn_Share_Input);
        btn_gamecenter.AddInputDelegate(OnBtn_GameCenter_Input);

        btn_armor.AddInputDelegate(OnBtn_Armor_Input);
        btn_fuel.AddInputDelegate(OnBtn_Fuel_Input);
    }

    /// <summary>
    /// OnPressInput is assigned, not added, so calling this again from Refresh replaces the
    /// handlers instead of stacking them.
    /// </summary>
    void InitOkButtons()
    {
        btn_armor.OnPressInput = OnArmor;
        btn_fuel.OnPressInput = OnFuel;
        // The garage handler is a coroutine, so it is wrapped in a lambda that starts it on
        // CGame.Instance.
        btn_garage.OnPressInput = () => CGame.Instance.StartCoroutine(OnGarage());
        btn_restart.OnPressInput = OnRestart;
        btn_share.OnPressInput = OnShare;
        btn_gamecenter.OnPressInput = OnGameCenter;

        // The list order gives the navigation indices: garage 0, share 1, restart 2, fuel 3, armor
        // 4, game center 5, energy upgrade 6, IAP 7. The last two are null when their panel does
        // not exist.
        var l_uiButtons = new List<UIButton>()
        {
            btn_garage, 
            btn_share, 
            btn_restart, 
            btn_fuel, 
            btn_armor, 
            btn_gamecenter,
            energiePanelGUI != null ? energiePanelGUI.btn_upgrade : null, 
            userCashInfoGUI != null ? userCashInfoGUI.btn_iap : null, 
        };

        // An active upgrade tutorial moves the focus to its button (armor 4, fuel 3). Otherwise a
        // previous non-negative selection is kept, and only a negative one falls back to restart
        // (2).
        if (TutorialSystem.HasActiveTutorialOnGUIById(Tutorial.eID.buy_upgrade_armor, this))
        {
            _selectedOkButton = 4;
        }
        else if (TutorialSystem.HasActiveTutorialOnGUIById(Tutorial.eID.buy_upgrade_fuel, this))
        {
            _selectedOkButton = 3;
        }
        else if (_selectedOkButton < 0)
        {
            _selectedOkButton = 2;
        }
        InitOkButtons(l_uiButtons, _selectedOkButton);
    }

    /// <summary>
    /// Rebuilds the ranking list from the leaderboard for the loaded scene plus a "Me" row holding
    /// the player's high score, then scrolls to that row.
    /// </summary>
    IEnumerator InitFriendsComp()
    {
        friends_scr_list.ClearList(true);

        go_friends_comps.SetActive(true);

        List<Score> scores = null;
        // Levels other than desert, city and winter use City_Distance.
        eLeaderboard leaderBoard = eLeaderboard.City_Distance;
        switch (Application.loadedLevel)
        {
            case (int)CGame.eApplicationLevels.game_desert:
                leaderBoard = eLeaderboard.Desert_Score;
                break;
            case (int)CGame.eApplicationLevels.game_city:
                leaderBoard = eLeaderboard.City_Score;
                break;
            case (int)CGame.eApplicationLevels.game_winter:
                leaderBoard = eLeaderboard.Winter_Score;
                break;
            default:
                leaderBoard = eLeaderboard.City_Distance;
                break;
        }

        // The scores are copied into a new list so that adding the player's row does not change
        // the list returned by the social plugin.
        if (PluginManager.social.GetScores(leaderBoard) == null)
            scores = new List<Score>();
        else
            scores = new List<Score>(PluginManager.social.GetScores(leaderBoard));

        if (scores == null)
            scores = new List<Score>();
        // A local entry that is never submitted anywhere. Its reference is compared below to find
        // the player's row.
        Score lbs = new Score(new Leaderboard("id", "title", null), new SocialFriend("Me", "id", null), CGame.Instance.player.HiScore);
        scores.Add(lbs);
        // Descending order, because f2 is compared with f1; for example, 500, 900, 700 become 900,
        // 700, 500. List.Sort is unstable, so the player's place among equal scores is not fixed.
        scores.Sort((Score f1, Score f2) => { return f2.score.CompareTo(f1.score); });

        int selected = 0;
        for (int i = 0; i < scores.Count; i++)
        {
            var rfg = Instantiate(p_resultsFriendGUI) as ResultsFriendGUI;
            // Rank is one-based: the top row gets 1.
            rfg.Init(i + 1, scores[i], (int)scores[i].score);
            // Reference comparison, so only the inserted "Me" entry matches, even if a friend has
            // the same score.
            if (scores[i] == lbs)
                selected = i;
            friends_scr_list.AddItem(rfg.GetComponent<UIListItemContainer>());
        }

        // Not yielded; scrolling runs on its own, alongside the rest of this method.
        CGame.Instance.StartCoroutine(RepositionItems(selected));
        PlayRemeges();

        // The half-second pause happens only while the show sequence has not been skipped.
        if (!_isSkipAnimation)
        {
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Public so outside code can rebuild the list, for example after scores arrive. Each call
    /// clears and refills the list.
    /// </summary>
    public void RefreshGameCenterFriends()
    {
        CGame.Instance.StartCoroutine(InitFriendsComp());
    }

    public void RefreshGameCenterButton()
    {
        // The connect button is shown only while the player is not signed in to Google Play
        // Services.
        btn_gamecenter.gameObject.SetActive(!PluginManager.social.IsLoggedIn(eSocialAdapter.GooglePlayServices));
    }

    /// <summary>
    /// Scrolls to the player's row first, then waits until the end of the frame before
    /// repositioning, so the newly added items have been laid out.
    /// </summary>
    IEnumerator RepositionItems(int selected)
    {
        friends_scr_list.ScrollToItem(selected, -1f);
        yield return new WaitForEndOfFrame();
        friends_scr_list.RepositionItems();
    }


    /// <summary>
    /// Parented to btn_bgr so it moves with the background button. The fixed position here is
    /// replaced in PositionThis.
    /// </summary>
    void InitUserCashInfoGUI()
    {
        userCashInfoGUI = Instantiate(userCashInfoGUIPrefab) as UserCashInfoGUI;
        userCashInfoGUI.transform.parent = btn_bgr.transform;
        userCashInfoGUI.transform.localPosition = new Vector3(450, 320, -1);
        userCashInfoGUI.Init();
    }

    /// <summary>
    /// Safe to call before InitUserCashInfoGUI; it does nothing until the panel exists.
    /// </summary>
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

    public void RefreshLevel()
    {
    }

    /// <summary>
    /// The first call creates the badge; later calls only update its counter with the available
    /// upgrade count.
    /// </summary>
    void InitNotificationGUI()
    {
        if (garage_notificationGUI == null)
        {
            garage_notificationGUI = Instantiate(p_NotificationGUI) as NotificationGUI;
            garage_notificationGUI.transform.parent = btn_garage.transform;
            garage_notificationGUI.transform.localPosition = new Vector3(140, 35, -1);
        }
        garage_notificationGUI.SetCounter(CGame.Instance.player.GetAvailableUpgradeCount());
    }

    void InitCoinParticles()
    {
        // Placed at z -5 under this menu, in front of the elements at z -1.
        coinParticlesScript = Instantiate(p_coinParticlesScript) as ResultsCoinParticles;
        coinParticlesScript.transform.parent = this.transform;
        coinParticlesScript.transform.localPosition = new Vector3(0, 0, -5);
    }

    /// <summary>
    /// Created without a null check, so each call adds another panel. The position set here is
    /// replaced in PositionThis.
    /// </summary>
    public void InitEnergiePanelGUI()
    {
        energiePanelGUI = Instantiate(p_EnergiePanelGUI) as EnergiePanelGUI;
        energiePanelGUI.transform.parent = btn_bgr.transform;
        energiePanelGUI.transform.localPosition = new Vector3(450, 320, -1);
        energiePanelGUI.Init(false);
    }

    /// <summary>
    /// Upgrade slot 1 feeds the armor bar and slot 2 the fuel bar. The value is level /
    /// MAX_VEHICLE_UPGRADE, so a maxed slot shows a full bar (1).
    /// </summary>
    public void InitVehicleInfos()
    {
        int armorLevel = CGame.Instance.player.GetVehicleUpgrade(_selectedVehicleParams.ID, 1);
        // The float cast is needed; integer division would show 0 for every level below max.
        pb_upgrade_armor_lvl.Value = (float)armorLevel / Vehicle.MAX_VEHICLE_UPGRADE;

        int fuelLevel = CGame.Instance.player.GetVehicleUpgrade(_selectedVehicleParams.ID, 2);
        pb_upgrade_fuel_lvl.Value = (float)fuelLevel / Vehicle.MAX_VEHICLE_UPGRADE;

        InitUpgradePriceComponents();
    }

    /// <summary>
    /// The price shown is price_armor or price_fuel at the current level, which is the cost of the
    /// next step. That index exists only while level &lt; MAX_VEHICLE_UPGRADE, so the max check has
    /// to come first and the price sprite is hidden at max.
    /// </summary>
    void InitUpgradePriceComponents()
    {
        int armorLevel = CGame.Instance.player.GetVehicleUpgrade(_selectedVehicleParams.ID, 1);
        int fuelLevel = CGame.Instance.player.GetVehicleUpgrade(_selectedVehicleParams.ID, 2);

        if (armorLevel >= Vehicle.MAX_VEHICLE_UPGRADE)
        {
            ps_upgrade_armor_price.gameObject.SetActive(false);
        }
        else
        {
            ps_upgrade_armor_price.gameObject.SetActive(true);
            SpriteTextExtensions.SetText(lbl_upgrade_armor_price, Smile.FONT_COLOR_RESULTS_YELLOW + string.Empty + Util.FormatCash(_selectedVehicleParams.price_armor[armorLevel]));
            // The buy tutorial is requested only when the player's cash covers the next armor
            // price.
            if (CGame.Instance.player.Cash >= _selectedVehicleParams.price_armor[armorLevel])
            {
                TutorialSystem.Show(
                    Tutorial.eID.buy_upgrade_armor,
                    this,
                    new List<GameObject> { btn_armor.gameObject });
            }

            // The second armor tutorial applies only to OldCar below armor level 3, from day 5,
            // when cash covers the price. Any other vehicle, or OldCar at level 3 or higher, marks
            // it complete instead.
            if (_selectedVehicleParams.ID == Vehicle.eVehicleID.OldCar && armorLevel < 3)
            {
                if (CGame.Instance.player.Day >= 5)
                {
                    if (CGame.Instance.player.Cash >= _selectedVehicleParams.price_armor[armorLevel])
                    {
                        TutorialSystem.Show(
                            Tutorial.eID.buy_upgrade_armor2,
                            this,
                        new List<GameObject> { btn_armor.gameObject });
                    }
                }
            }
            else
            {
                TutorialSystem.Complete(Tutorial.eID.buy_upgrade_armor2);
            }
        }


        if (fuelLevel >= Vehicle.MAX_VEHICLE_UPGRADE)
        {
            ps_upgrade_fuel_price.gameObject.SetActive(false);
        }
        else
        {
            ps_upgrade_fuel_price.gameObject.SetActive(true);
            SpriteTextExtensions.SetText(lbl_upgrade_fuel_price, Smile.FONT_COLOR_RESULTS_YELLOW + string.Empty + Util.FormatCash(_selectedVehicleParams.price_fuel[fuelLevel]));
            if (CGame.Instance.player.Cash >= _selectedVehicleParams.price_fuel[fuelLevel])
            {
                TutorialSystem.Show(
                    Tutorial.eID.buy_upgrade_fuel,
                    this,
                    new List<GameObject> { btn_fuel.gameObject });
            }

            // Same rule as armor: OldCar below fuel level 3, from day 5, with enough cash.
            // Otherwise the second fuel tutorial is marked complete.
            if (_selectedVehicleParams.ID == Vehicle.eVehicleID.OldCar && fuelLevel < 3)
            {
                if (CGame.Instance.player.Day >= 5)
                {
                    if (CGame.Instance.player.Cash >= _selectedVehicleParams.price_fuel[fuelLevel])
                    {
                        TutorialSystem.Show(
                            Tutorial.eID.buy_upgrade_fuel2,
                            this,
                            new List<GameObject> { btn_fuel.gameObject });
                    }
                }
            }
            else
            {
                TutorialSystem.Complete(Tutorial.eID.buy_upgrade_fuel2);
            }
        }


    }

    /// <summary>
    /// Opens at most one popup per call, from level 2 up. The vehicle reminder takes priority over
    /// the weapon reminder, and a 5% special offer is tried only when neither reminder is due.
    /// </summary>
    void ShowOffers()
    {
        if (CGame.Instance.player.Level >= 2)
        {
            if (CGame.Instance.player.ElapsedCarModifyDay >= Player.REMIND_VEHICLE_DAY)
            {
                List<Vehicle.VehicleParams> l = new List<Vehicle.VehicleParams>();
                foreach (Vehicle.VehicleParams vehicle in Vehicle.vehicleParams.Values)
                {
                    if (!CGame.Instance.player.HasVehicle(vehicle.ID))
                    {
                        // A locked vehicle needs cash of at least twice its price; an unlocked one
                        // needs its plain price. For example, price 1000: locked needs 2000,
                        // unlocked needs 1000.
                        if (vehicle.unlockLevel > CGame.Instance.player.Level &&
                            CGame.Instance.player.Cash >= vehicle.price * 2)
                        {
                            l.Add(vehicle);
                        }
                        else if (vehicle.unlockLevel <= CGame.Instance.player.Level &&
                            CGame.Instance.player.Cash >= vehicle.price)
                        {
                            l.Add(vehicle);
                        }
                    }
                }
                if (l.Count > 0)
                {
                    // The int overload of Random.Range excludes the maximum, so every index from 0
                    // to Count-1 can be picked.
                    Vehicle.VehicleParams vp = l[UnityEngine.Random.Range(0, l.Count)];
                    CGame.popupLayer.ShowRemindPopupGUI(vp.ID, Weapon.eWeaponID.None);
                }
                // The reminder counter is reset even when no vehicle qualified, so the next
                // reminder waits REMIND_VEHICLE_DAY again.
                CGame.Instance.player.ElapsedCarModifyDay = 0;
            }
            else if (CGame.Instance.player.ElapsedWeaponModifyDay >= Player.REMIND_WEAPON_DAY)
            {
                List<Weapon.WeaponParams> l = new List<Weapon.WeaponParams>();
                foreach (Weapon.WeaponParams weapon in Weapon.weaponParams.Values)
                {
                    // Only owned weapons that are below the max upgrade qualify; the None entry is
                    // skipped.
                    if (weapon.ID != Weapon.eWeaponID.None &&
                        CGame.Instance.player.HasWeapon(weapon.ID) &&
                        CGame.Instance.player.GetWeaponUpgrade(weapon.ID) < Weapon.MAX_WEAPON_UPGRADE)
                    {
                        l.Add(weapon);
                    }
                }
                if (l.Count > 0)
                {
                    Weapon.WeaponParams wp = l[UnityEngine.Random.Range(0, l.Count)];
                    CGame.popupLayer.ShowRemindPopupGUI(Vehicle.eVehicleID.None, wp.ID);
                }
                // Reset whether or not a popup was shown.
                CGame.Instance.player.ElapsedWeaponModifyDay = 0;
            }
            else if (UnityEngine.Random.Range(0f, 1f) < 0.05f)
            {
                List<Vehicle.VehicleParams> l = new List<Vehicle.VehicleParams>();
                foreach (Vehicle.VehicleParams vehicle in Vehicle.vehicleParams.Values)
                {
                    if (!CGame.Instance.player.HasVehicle(vehicle.ID))
                    {
                        // Special offers target vehicles the player cannot yet afford at
                        // SPECIAL_OFFER_VALUE times the price, doubled for locked vehicles.
                        // Neither reminder counter changes in this branch.
                        if (vehicle.unlockLevel > CGame.Instance.player.Level &&
                            CGame.Instance.player.Cash < vehicle.price * 2 * Player.SPECIAL_OFFER_VALUE)
                        {
                            l.Add(vehicle);
                        }
                        else if (vehicle.unlockLevel <= CGame.Instance.player.Level &&
                            CGame.Instance.player.Cash < vehicle.price * Player.SPECIAL_OFFER_VALUE)
                        {
                            l.Add(vehicle);
                        }
                    }
                }
                if (l.Count > 0)
                {
                    Vehicle.VehicleParams vp = l[UnityEngine.Random.Range(0, l.Count)];
                    // Locked vehicles are offered as unlock-and-buy, unlocked ones as a plain buy.
                    CGame.popupLayer.ShowSpecialOfferPopupGUI(vp.ID, Weapon.eWeaponID.None, vp.unlockLevel > CGame.Instance.player.Level ? Player.eBuyType.special_offer_unlock_and_buy : Player.eBuyType.special_offer_buy);
                }
            }
        }
    }

    /// <summary>
    /// Called after a successful upgrade. It redraws bars and prices, updates cash, and rebuilds
    /// the ok buttons, keeping the current selection unless a tutorial sets it.
    /// </summary>
    public void Refresh()
    {
        InitVehicleInfos();
        RefreshUserCashInfoGUI();
        InitOkButtons();
    }

    /// <summary>
    /// Anchors widgets to the screen edges using half-width dx and half-height dy around the
    /// centre. For example, width 1024 gives dx 512, so restart sits at x 317 and garage at x -317.
    /// </summary>
    private void PositionThis()
    {
        float dx = GfxSettings.Instance().GetScreenWidth() / 2;
        float dy = GfxSettings.Instance().GetScreenHeight() / 2;

        // Cash info goes top right, restart bottom right, share bottom centre, garage bottom left
        // and the energy panel top left.
        userCashInfoGUI.transform.localPosition = new Vector3(dx - 180, dy - 50, -1);

        btn_restart.transform.localPosition = new Vector3(dx - 195, -(dy - 70), -1);
        btn_share.transform.localPosition = new Vector3(0, -(dy - 70), -1);
        btn_garage.transform.localPosition = new Vector3(-dx + 195, -(dy - 70), -1);
        energiePanelGUI.transform.localPosition = new Vector3(-dx + 110, dy - 100, -1);
    }

    /// <summary>
    /// Same pattern as the other touch handlers: TAP and RELEASE both count, and
    /// CGame.IsInputReleaseEnabled can veto the press for the touched object.
    /// </summary>
    void OnBtn_Garage_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                {
                    return;
                }
                CGame.Instance.StartCoroutine(OnGarage());
                break;
        }
    }

    /// <summary>
    /// Leaves for the garage scene. The loading GUI is shown and awaited before the road generator
    /// is destroyed and the scene changes.
    /// </summary>
    IEnumerator OnGarage()
    {
        CGame.lastGarageMenu = 1;
        SoundManager.Instance.PlayMenuButtonSound();
        CGame.menuLayer.CloseResultsGUI();
        // Frees assets before the loading screen is shown.
        Resources.UnloadUnusedAssets();

        yield return CGame.Instance.StartCoroutine(CGame.menuLayer.ShowGameLoadingGUI());

        if (RoadObjectGenerator.instance != null)
        {
            // Unity destroys objects at the end of the frame, so a frame is yielded before
            // UnloadUnusedAssets can release what the generator held, and another after it.
            Destroy(RoadObjectGenerator.instance.gameObject);
            yield return 0;
            Resources.UnloadUnusedAssets();
            yield return 0;
        }
        CGame.Instance.ChangeScene(CGame.eApplicationLevels.garage);
    }

    void OnBtn_Restart_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                {
                    return;
                }

                OnRestart();
                break;
        }
    }

    /// <summary>
    /// Priority order: a go-premium offer, then double cash, then a Facebook-like offer, otherwise
    /// a restart. Only the final branches close the HUD and restart; each offer opens a popup
    /// instead, and its flag makes the next press skip it.
    /// </summary>
    void OnRestart()
    {
        SoundManager.Instance.PlayMenuButtonSound();

        if (!_isShowedGoPremium && !CGame.Instance.player.Has_IAP_GoPremium)
        {
            // State 1 moves to 2 the first time, when the free refill is used and energy is 0.
            // From then on the offer repeats only on days that are multiples of 23.
            if (CGame.Instance.player.NeedGoPremiumNotification == 1 &&
                CGame.Instance.player.IsFreeEnergieRefillUsed &&
                CGame.Instance.player.GetEnergy() == 0)
            {
                CGame.Instance.player.NeedGoPremiumNotification = 2;
                CGame.popupLayer.ShowOfferGoPremiumGUI();
                _isShowedGoPremium = true;
                return;
            }
            else if (CGame.Instance.player.NeedGoPremiumNotification == 2 &&
                CGame.Instance.player.Day > 0 &&
                CGame.Instance.player.Day % 23 == 0)
            {
                CGame.popupLayer.ShowOfferGoPremiumGUI();
                _isShowedGoPremium = true;
                return;
            }
        }

        // Day > 0 is needed because 0 % 27 is 0. For example, day 54 qualifies if double coins
        // have not been bought.
        if (!_isShowedOfferDoubleCash && 
            !CGame.Instance.player.Has_IAP_DoubleCoins &&
            CGame.Instance.player.Day > 0 && 
            CGame.Instance.player.Day % 27 == 0)
        {
            _isShowedOfferDoubleCash = true;
            CGame.popupLayer.ShowOfferDoubleCashGUI();
        }
        else if (!_isShowedOfferFacebookLike && 
            !CGame.Instance.player.IsFacebookLiked &&
            ServerData.RewardEnabled && 
            ServerData.Reward_FacebookLike > 0)
        {
            // The like offer appears only on days 30, 60 and 120. On other days this branch
            // restarts directly, exactly like the final else.
            if (CGame.Instance.player.Day == 30 || 
                CGame.Instance.player.Day == 60 || 
                CGame.Instance.player.Day == 120)
            {
                _isShowedOfferFacebookLike = true;
                CGame.popupLayer.ShowOfferFacebookLikeGUI();
            }
            else
            {
                CGame.menuLayer.CloseHUD();
                CGame.menuLayer.CloseResultsGUI();
                Gamelogic.Instance.RestartGameMode();
            }
        }
        else
        {
            CGame.menuLayer.CloseHUD();
            CGame.menuLayer.CloseResultsGUI();
            Gamelogic.Instance.RestartGameMode();
        }
    }

    void OnBtn_Share_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                {
                    return;
                }
                OnShare();
                break;
        }
    }

    /// <summary>
    /// Without a network connection only an info popup is shown.
    /// </summary>
    void OnShare()
    {
        SoundManager.Instance.PlayMenuButtonSound();
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_no_internet"));
        }
        else
        {
            // Set before sharing so the reward type is known when the share result comes back.
            PluginHelper.LastFacebookCoinType = eFacebookShareType.highScore;

            PluginHelper.FacebookShare(eFacebookShareType.highScore, Localization.Localize("FB_SHARE_CAPTION"), string.Format(Localization.Localize("FB_SHARE_MESSAGE"), Util.FormatCash(_results.Score)));
            // Hiding the button allows one share per screen instance.
            btn_share.gameObject.SetActive(false);
        }
    }


    void OnBtn_GameCenter_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                {
                    return;
                }
                OnGameCenter();
                break;
        }
    }

    /// <summary>
    /// Stops the coin spin-up sound, then opens the leaderboards.
    /// </summary>
    void OnGameCenter()
    {
        SoundManager.Instance.stopSound(SoundManager.eSounds.Ingame_Coin_Spin_Up);
        PluginManager.social.ShowLeaderboards();
    }


    #region GarageButtonsUpgradeButtons
    void OnBtn_Armor_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                {
                    return;
                }

                OnArmor();
                break;
        }
    }

    /// <summary>
    /// Both armor tutorials are marked complete before any check, so they end even when the
    /// purchase fails.
    /// </summary>
    void OnArmor()
    {
        TutorialSystem.Complete(Tutorial.eID.buy_upgrade_armor);
        TutorialSystem.Complete(Tutorial.eID.buy_upgrade_armor2);

        if (!CGame.Instance.player.HasVehicle(_selectedVehicleParams.ID))
        {
            CGame.popupLayer.ShowInfoPopupGUI(string.Format(Localization.Localize("POPUP_vehicle_not_owned"), _selectedVehicleParams.Name));
        }
        else if (CGame.Instance.player.GetVehicleUpgrade(_selectedVehicleParams.ID, 1) < Vehicle.MAX_VEHICLE_UPGRADE)
        {
            // A false result is treated as too little cash. On success the screen is redrawn
            // through Refresh.
            if (CGame.Instance.player.UpgradeVehicle(_selectedVehicleParams.ID, 1))
            {
                SoundManager.Instance.Play2DSound(SoundManager.eSounds.Menu_Upgrade, SoundManager.Instance.transform, 1f, 1f, false);
                Refresh();
            }
            else
            {
                CGame.popupLayer.ShowNotEnoughMoneyGUI();
            }
        }
        else
        {
            CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_vehicleupgrade_maxed"));
        }
    }

    void OnBtn_Fuel_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                {
                    return;
                }
                OnFuel();
                break;
        }
    }

    /// <summary>
    /// Mirrors OnArmor for upgrade slot 2. The not-owned popup here does not include the vehicle
    /// name.
    /// </summary>
    void OnFuel()
    {
        TutorialSystem.Complete(Tutorial.eID.buy_upgrade_fuel);
        TutorialSystem.Complete(Tutorial.eID.buy_upgrade_fuel2);

        if (!CGame.Instance.player.HasVehicle(_selectedVehicleParams.ID))
        {
            CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_upgrade_own"));
        }
        else if (CGame.Instance.player.GetVehicleUpgrade(_selectedVehicleParams.ID, 2) < Vehicle.MAX_VEHICLE_UPGRADE)
        {
            if (CGame.Instance.player.UpgradeVehicle(_selectedVehicleParams.ID, 2))
            {
                SoundManager.Instance.Play2DSound(SoundManager.eSounds.Menu_Upgrade, SoundManager.Instance.transform, 1f, 1f, false);
                Refresh();
            }
            else
            {
                CGame.popupLayer.ShowNotEnoughMoneyGUI();
            }
        }
        else
        {
            CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_vehicleupgrade_maxed"));
        }
    }
    #endregion
}
