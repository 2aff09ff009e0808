/*
 * Shows three mission slots with their progress, animates each slot from the progress shown last
 * time (lastProgress) to the current progress, then commits the new progress through Missions and
 * runs a level-up when all three are complete. Init is the entry point: it styles the labels,
 * wires the skip buttons, draws the starting state with InitMissionInfos, saves, and then reveals
 * the three panels one after another. InitMissionInfos starts AnimateMissionProgress as a separate
 * coroutine on CGame.Instance, and that coroutine raises isAllAnimationsCompleted when it
 * finishes. The _forceShow and _dontLevelup flags are set by Init and read by all later steps,
 * including re-renders triggered by skip purchases.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class MissionInfoGUI : MonoBehaviour
{
    /// <summary>
    /// Each slot has the same seven scene references. Slot 1 is driven by
    /// Missions.currentMissions[0], slot 2 by [1] and slot 3 by [2].
    /// </summary>
    [SerializeField] public GameObject go_mission_comp_1;
    [SerializeField] public UIProgressBar pb_mission_1 = null;
    [SerializeField] public SpriteText lbl_mission_1_info = null;
    [SerializeField] public SpriteText lbl_mission_1_remaining = null;
    [SerializeField] public UIButton btn_buy_mission_1 = null;
    [SerializeField] public SpriteText lbl_mission_1_skipvalue = null;
    [SerializeField] public SpriteText lbl_mission_1_completed = null;

    [SerializeField] public GameObject go_mission_comp_2;
    [SerializeField] public UIProgressBar pb_mission_2 = null;
    [SerializeField] public SpriteText lbl_mission_2_info = null;
    [SerializeField] public SpriteText lbl_mission_2_remaining = null;
    [SerializeField] public UIButton btn_buy_mission_2 = null;
    [SerializeField] public SpriteText lbl_mission_2_skipvalue = null;
    [SerializeField] public SpriteText lbl_mission_2_completed = null;

    [SerializeField] public GameObject go_mission_comp_3;
    [SerializeField] public UIProgressBar pb_mission_3 = null;
    [SerializeField] public SpriteText lbl_mission_3_info = null;
    [SerializeField] public SpriteText lbl_mission_3_remaining = null;
    [SerializeField] public UIButton btn_buy_mission_3 = null;
    [SerializeField] public SpriteText lbl_mission_3_skipvalue = null;
    [SerializeField] public SpriteText lbl_mission_3_completed = null;

    /// <summary>
    /// Seconds between the panel reveals in PlayShowAnim. Init sets it to 0 when forceShow is
    /// requested and back to 0.065 otherwise, so the value never carries over from one Init call to
    /// the next.
    /// </summary>
    private float _showAnimSpeed = 0.065f;
    /// <summary>
    /// When set, the reveal delay and the progress animation time are both zero, and the frame
    /// yields in the progress loops are skipped.
    /// </summary>
    private bool _forceShow = false;
    /// <summary>
    /// When set, the screen only displays progress. SetLastProgress, EndRun and the level-up
    /// sequence are all skipped, so the same change can be animated again on a later Init.
    /// </summary>
    private bool _dontLevelup = false;

    /// <summary>
    /// False from the start of Init until the progress coroutine finishes. The all-completed branch
    /// of InitMissionInfos sets it true right away, and the level-up path holds it false until the
    /// unlock popups are done.
    /// </summary>
    public bool isAllAnimationsCompleted = false;
    
    /// <summary>
    /// The order matters: InitButtons hides the skip buttons before InitMissionInfos starts the
    /// progress coroutine, which shows them again only after progress is committed. A caller that
    /// yields on Init waits for the panel reveal only, not for the progress animation.
    /// </summary>
    public IEnumerator Init(bool forceShow, bool dontLevelup)
    {
        isAllAnimationsCompleted = false;

        _forceShow = forceShow;
        if (_forceShow)
        {
            _showAnimSpeed = 0.0f;
        }
        else
        {
            _showAnimSpeed = 0.065f;
        }

        _dontLevelup = dontLevelup;

        InitLabels();
        InitButtons();
        InitMissionInfos(false);

        Missions.SaveMissions();

        // The reveal runs on CGame.Instance, not on this component, and this coroutine waits for
        // it to finish.
        yield return CGame.Instance.StartCoroutine(PlayShowAnim());
    }

    /// <summary>
    /// Hides all three panels, then turns them on one at a time, playing both menu-layer effects on
    /// each reveal. At the default 0.065 s delay, the third panel appears after about 0.195 s.
    /// </summary>
    private IEnumerator PlayShowAnim()
    {
        go_mission_comp_1.SetActive(false);
        go_mission_comp_2.SetActive(false);
        go_mission_comp_3.SetActive(false);

        yield return new WaitForSeconds(_showAnimSpeed);
        go_mission_comp_1.SetActive(true);
        CGame.menuLayer.PlayResultsRemeges();
        CGame.menuLayer.PlayResults1Remeges();
        yield return new WaitForSeconds(_showAnimSpeed);
        go_mission_comp_2.SetActive(true);
        CGame.menuLayer.PlayResultsRemeges();
        CGame.menuLayer.PlayResults1Remeges();
        yield return new WaitForSeconds(_showAnimSpeed);
        go_mission_comp_3.SetActive(true);
        CGame.menuLayer.PlayResultsRemeges();
        CGame.menuLayer.PlayResults1Remeges();
    }

    /// <summary>
    /// Each button gets both an input delegate and an OnPressInput handler, and both lead to the
    /// same OnSkipN. All buttons start hidden, and AnimateMissionProgress later shows only those
    /// whose mission is not complete.
    /// </summary>
    private void InitButtons()
    {
        btn_buy_mission_1.AddInputDelegate(OnBtn_BuyMission1_Input);
        btn_buy_mission_2.AddInputDelegate(OnBtn_BuyMission2_Input);
        btn_buy_mission_3.AddInputDelegate(OnBtn_BuyMission3_Input);

        btn_buy_mission_1.gameObject.SetActive(false);
        btn_buy_mission_2.gameObject.SetActive(false);
        btn_buy_mission_3.gameObject.SetActive(false);

        btn_buy_mission_1.OnPressInput = OnSkip1;
        btn_buy_mission_2.OnPressInput = OnSkip2;
        btn_buy_mission_3.OnPressInput = OnSkip3;
    }

    /// <summary>
    /// Gives the info labels a 450 by 60 box and a default size of 30. InitMissionInfos overrides
    /// that size based on text length whenever missions are present.
    /// </summary>
    private void InitLabels()
    {
        lbl_mission_1_info.maxWidth = 450;
        lbl_mission_2_info.maxWidth = 450;
        lbl_mission_3_info.maxWidth = 450;

        lbl_mission_1_info.SetCharacterSize(30);
        lbl_mission_2_info.SetCharacterSize(30);
        lbl_mission_3_info.SetCharacterSize(30);

        lbl_mission_1_info.maxHeight = 60;
        lbl_mission_2_info.maxHeight = 60;
        lbl_mission_3_info.maxHeight = 60;
        

        lbl_mission_1_info.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_mission_1_completed.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_mission_1_remaining.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_mission_1_skipvalue.borderColor = Smile.FONT_BORDER_COLOR;

        lbl_mission_2_info.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_mission_2_completed.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_mission_2_remaining.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_mission_2_skipvalue.borderColor = Smile.FONT_BORDER_COLOR;

        lbl_mission_3_info.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_mission_3_completed.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_mission_3_remaining.borderColor = Smile.FONT_BORDER_COLOR;
        lbl_mission_3_skipvalue.borderColor = Smile.FONT_BORDER_COLOR;

        SpriteTextExtensions.SetText(lbl_mission_1_completed, Localization.Localize("MISSIONINFO_completed"));
        SpriteTextExtensions.SetText(lbl_mission_2_completed, Localization.Localize("MISSIONINFO_completed"));
        SpriteTextExtensions.SetText(lbl_mission_3_completed, Localization.Localize("MISSIONINFO_completed"));

        btn_buy_mission_1.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        btn_buy_mission_2.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        btn_buy_mission_3.spriteText.borderColor = Smile.FONT_BORDER_COLOR;

        SpriteTextExtensions.SetText(btn_buy_mission_1.spriteText, Localization.Localize("BUTTON_skip"));
        SpriteTextExtensions.SetText(btn_buy_mission_2.spriteText, Localization.Localize("BUTTON_skip"));
        SpriteTextExtensions.SetText(btn_buy_mission_3.spriteText, Localization.Localize("BUTTON_skip"));
    }

    /// <summary>
    /// Draws the static state and then starts the progress animation. When skip is true, or
    /// _forceShow is set, the animation time is zero and the display jumps straight to the final
    /// values. Requires Missions.currentMissions to hold at least three entries unless it is null,
    /// empty or starts with null.
    /// </summary>
    private void InitMissionInfos(bool skip)
    {
        // With no usable first mission, every slot shows the all-completed text with a full bar.
        // The flag is raised at once, no progress coroutine is started, and the skip buttons keep
        // whatever state they had.
        if (Missions.currentMissions == null || Missions.currentMissions.Count == 0 || Missions.currentMissions[0] == null)
        {
            lbl_mission_1_remaining.gameObject.SetActive(false);
            lbl_mission_1_completed.gameObject.SetActive(true);
            lbl_mission_1_info.gameObject.SetActive(true);

            SpriteTextExtensions.SetText(lbl_mission_1_info, Smile.FONT_COLOR_RESULTS_YELLOW + Localization.Localize("MISSION_all_completed"));
            SpriteTextExtensions.SetText(lbl_mission_1_completed, Smile.FONT_COLOR_RESULTS_YELLOW + Localization.Localize("MISSIONINFO_completed"));

            pb_mission_1.Value = 1.0f;

            lbl_mission_2_remaining.gameObject.SetActive(false);
            lbl_mission_2_completed.gameObject.SetActive(true);
            lbl_mission_2_info.gameObject.SetActive(true);

            SpriteTextExtensions.SetText(lbl_mission_2_info, Smile.FONT_COLOR_RESULTS_YELLOW + Localization.Localize("MISSION_all_completed"));
            SpriteTextExtensions.SetText(lbl_mission_2_completed, Smile.FONT_COLOR_RESULTS_YELLOW + Localization.Localize("MISSIONINFO_completed"));

            pb_mission_2.Value = 1.0f;

            lbl_mission_3_remaining.gameObject.SetActive(false);
            lbl_mission_3_completed.gameObject.SetActive(true);
            lbl_mission_3_info.gameObject.SetActive(true);

            SpriteTextExtensions.SetText(lbl_mission_3_info, Smile.FONT_COLOR_RESULTS_YELLOW + Localization.Localize("MISSION_all_completed"));
            SpriteTextExtensions.SetText(lbl_mission_3_completed, Smile.FONT_COLOR_RESULTS_YELLOW + Localization.Localize("MISSIONINFO_completed"));

            pb_mission_3.Value = 1.0f;

            isAllAnimationsCompleted = true;
            CGame.menuLayer.RefreshResults1OkButtons();
            CGame.menuLayer.RefreshStartGameModeGUIOkButtons();
            return;
        }

        bool wasCompleted = false;

        // This uses lastProgress, the value before this run, so the labels first show the old
        // state. AnimateMissionProgress switches them to the state based on current progress
        // later.
        wasCompleted = Missions.currentMissions[0].lastProgress >= Missions.currentMissions[0].goal;

        SpriteTextExtensions.SetText(lbl_mission_1_info, Missions.currentMissions[0].info);
        // Longer info text gets a smaller font. For example, a 30-character text uses size 34, a
        // 38-character text uses 31, and a 50-character text uses 27.
        if (SpriteTextExtensions.GetText(lbl_mission_1_info).Length < 35) 
        {
            lbl_mission_1_info.SetCharacterSize(34);
        }
        else if (SpriteTextExtensions.GetText(lbl_mission_1_info).Length < 42) 
        {
            lbl_mission_1_info.SetCharacterSize(31);
        } 
        else 
        {
            lbl_mission_1_info.SetCharacterSize(27);
        }

        // For ReachScore the remaining amount is cast to int, which truncates toward zero, before
        // formatting. Every other type passes the raw difference to Util.FormatCash.
        SpriteTextExtensions.SetText(lbl_mission_1_remaining, string.Format(Localization.Localize("MISSION_to_go"), (Missions.currentMissions[0].type == Missions.eMissionType.ReachScore ? (Util.FormatCash((int)(Missions.currentMissions[0].goal - Missions.currentMissions[0].lastProgress))) : (Util.FormatCash(Missions.currentMissions[0].goal - Missions.currentMissions[0].lastProgress)))));
        // The bar fills to the share of the goal reached before this run.
        pb_mission_1.Value = Missions.currentMissions[0].lastProgress / Missions.currentMissions[0].goal;

        SpriteTextExtensions.SetText(lbl_mission_1_skipvalue, Smile.FONT_COLOR_RESULTS_YELLOW + string.Empty + Util.FormatCash(Missions.currentMissions[0].skipValue));

        lbl_mission_1_info.gameObject.SetActive(true);
        // The remaining and completed labels are mutually exclusive for a slot.
        lbl_mission_1_remaining.gameObject.SetActive(!wasCompleted);
        lbl_mission_1_completed.gameObject.SetActive(wasCompleted);

        wasCompleted = Missions.currentMissions[1].lastProgress >= Missions.currentMissions[1].goal;
        SpriteTextExtensions.SetText(lbl_mission_2_info, Missions.currentMissions[1].info);
        if (SpriteTextExtensions.GetText(lbl_mission_2_info).Length < 35)
        {
            lbl_mission_2_info.SetCharacterSize(34);
        }
        else if (SpriteTextExtensions.GetText(lbl_mission_2_info).Length < 42)
        {
            lbl_mission_2_info.SetCharacterSize(31);
        }
        else
        {
            lbl_mission_2_info.SetCharacterSize(27);
        }
        SpriteTextExtensions.SetText(lbl_mission_2_remaining, string.Format(Localization.Localize("MISSION_to_go"), (Missions.currentMissions[1].type == Missions.eMissionType.ReachScore ? (Util.FormatCash((int)(Missions.currentMissions[1].goal - Missions.currentMissions[1].lastProgress))) : (Util.FormatCash(Missions.currentMissions[1].goal - Missions.currentMissions[1].lastProgress)))));
        pb_mission_2.Value = Missions.currentMissions[1].lastProgress / Missions.currentMissions[1].goal;
        SpriteTextExtensions.SetText(lbl_mission_2_skipvalue, Smile.FONT_COLOR_RESULTS_YELLOW + string.Empty + Util.FormatCash(Missions.currentMissions[1].skipValue));
        lbl_mission_2_info.gameObject.SetActive(true);
        lbl_mission_2_remaining.gameObject.SetActive(!wasCompleted);
        lbl_mission_2_completed.gameObject.SetActive(wasCompleted);

        wasCompleted = Missions.currentMissions[2].lastProgress >= Missions.currentMissions[2].goal;
        SpriteTextExtensions.SetText(lbl_mission_3_info, Missions.currentMissions[2].info);
        if (SpriteTextExtensions.GetText(lbl_mission_3_info).Length < 35)
        {
            lbl_mission_3_info.SetCharacterSize(34);
        }
        else if (SpriteTextExtensions.GetText(lbl_mission_3_info).Length < 42)
        {
            lbl_mission_3_info.SetCharacterSize(31);
        }
        else
        {
            lbl_mission_3_info.SetCharacterSize(27);
        }
        SpriteTextExtensions.SetText(lbl_mission_3_remaining, string.Format(Localization.Localize("MISSION_to_go"), (Missions.currentMissions[2].type == Missions.eMissionType.ReachScore ? (Util.FormatCash((int)(Missions.currentMissions[2].goal - Missions.currentMissions[2].lastProgress))) : (Util.FormatCash(Missions.currentMissions[2].goal - Missions.currentMissions[2].lastProgress)))));
        pb_mission_3.Value = Missions.currentMissions[2].lastProgress / Missions.currentMissions[2].goal;
        SpriteTextExtensions.SetText(lbl_mission_3_skipvalue, Smile.FONT_COLOR_RESULTS_YELLOW + string.Empty + Util.FormatCash(Missions.currentMissions[2].skipValue));
        lbl_mission_3_info.gameObject.SetActive(true);
        lbl_mission_3_remaining.gameObject.SetActive(!wasCompleted);
        lbl_mission_3_completed.gameObject.SetActive(wasCompleted);

        // The coroutine is started without being awaited, so the two refresh calls below run
        // before any animation frame. It runs 0.75 s per mission unless this is a forced or skip
        // render.
        CGame.Instance.StartCoroutine(AnimateMissionProgress(_forceShow || skip ? 0.0f : 0.75f));
        CGame.menuLayer.RefreshResults1OkButtons();
        CGame.menuLayer.RefreshStartGameModeGUIOkButtons();
    }

    /// <summary>
    /// Finishes the presentation and commits progress. It first checks whether any mission changed
    /// since the last commit. If none did, it only commits, sets up the buttons and possibly levels
    /// up. Otherwise it animates each changed slot in turn, snaps to the final values, commits, and
    /// possibly levels up.
    /// </summary>
    private IEnumerator AnimateMissionProgress(float animTime)
    {
        // A nonzero animation time means a normal showing, and a one-second pause comes before it.
        // Forced and skip renders start at once.
        if (animTime != 0.0f)
        {
            yield return new WaitForSeconds(1.0f);
        }

        float elapsedTime = 0.0f;
        float[] progress = new float[3];
        bool wasChange = false;

        // Seeds the per-slot animated values from lastProgress and marks a change if any slot's
        // lastProgress differs from its progress.
        for (int i = 0; i < 3; ++i)
        {
            progress[i] = Missions.currentMissions[i].lastProgress;
            if (Missions.currentMissions != null && Missions.currentMissions[i].lastProgress != Missions.currentMissions[i].progress)
            {
                wasChange = true;
            }
        }

        // No-change path: nothing moves on screen, but the commit, the skip buttons and the
        // level-up check still run, so the screen ends in the same state as after an animation.
        if (!wasChange)
        {
            if (!_dontLevelup)
            {
                // Commits the run: these Missions calls run before the buttons and the level-up
                // check read IsCompleted and IsAllCompleted.
                Missions.SetLastProgress();
                Missions.EndRun();
                Missions.SaveMissions();
            }
            btn_buy_mission_1.gameObject.SetActive(!Missions.currentMissions[0].IsCompleted());
            btn_buy_mission_2.gameObject.SetActive(!Missions.currentMissions[1].IsCompleted());
            btn_buy_mission_3.gameObject.SetActive(!Missions.currentMissions[2].IsCompleted());
            if (Missions.IsAllCompleted() && !_dontLevelup)
            {
                // Level-up sequence: it waits for the level-up popup, then refills energy and
                // increments the level. Level++ comes before InitMissionsForLevel, so the new
                // missions are loaded for the new level.
                yield return CGame.Instance.StartCoroutine(CGame.popupLayer.ShowLevelUpGUI());

                CGame.Instance.player.FullRechargeEnergy();
                CGame.Instance.player.Level++;
                CGame.menuLayer.ReInitStartGameModeGUI();
                CGame.menuLayer.RefreshResults1GUILevel();
                CGame.menuLayer.RefreshResultsGUILevel();
                Missions.InitMissionsForLevel(CGame.Instance.player.Level);
                // This re-renders the new missions with zero animation time. That starts another
                // AnimateMissionProgress, which sets the skip buttons for the new set; the
                // completion flag it raises waits for the unlock popups below.
                InitMissionInfos(true);
                // Cleared after the nested render so the flag stays false while the unlock popups
                // below are shown. It is raised at the end of this branch.
                isAllAnimationsCompleted = false;
                Gamelogic.Instance.gameMode.vehicle.UpdateAvailableWeapons();

                // Players with the all-items unlock purchase get no per-item unlock popups.
                if (!CGame.Instance.player.Has_IAP_UnlockedAllItem)
                {
                    yield return CGame.Instance.StartCoroutine(ShowUnlockedItems(CGame.Instance.player.Level));
                }
            }
            // Raised on every exit from the no-change path, whether or not a level-up happened.
            isAllAnimationsCompleted = true;
            yield break;
        }

        // Reused for each slot's completed state after its animation and again in the final snap.
        bool completed = false;

        // Animated path: the three slots animate one after another, each for animTime seconds, so
        // the default of 0.75 s gives about 2.25 s plus the initial one-second pause.
        if (animTime > 0.0f)
        {
            bool isMissionCompletedSfxPlayed = false;
            while (elapsedTime <= animTime)
            {
                // Pulses the completed label only while it is active. Its scale factor is 1 - |(t
                // - T/2)/(T/2)|, which is 0 at the start, 1 at the midpoint and 0 at the end. With
                // T = 0.75 and t = 0.375 the scale is 1.2, and at t = 0.1875 it is 1.1.
                if (lbl_mission_1_completed.gameObject.activeSelf)
                {
                    lbl_mission_1_completed.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.2f, 1.0f - Mathf.Abs((elapsedTime - animTime / 2.0f) / (animTime / 2.0f)));
                }
                // Mathf.Lerp clamps its fraction to 0..1, so the last frame, where elapsedTime may
                // exceed animTime, still lands on progress. For example, from 100 to 400 with T =
                // 0.75 and t = 0.25, the value is 200.
                progress[0] = Mathf.Lerp(Missions.currentMissions[0].lastProgress, Missions.currentMissions[0].progress, elapsedTime / animTime);
                // During the animation, the km types ReachDistance and DontHitRoadObjectForXKMeters show
                // the fractional remainder. Every other type is truncated to int. The static text
                // elsewhere instead truncates only ReachScore.
                SpriteTextExtensions.SetText(lbl_mission_1_remaining, string.Format(Localization.Localize("MISSION_to_go"), ((Missions.currentMissions[0].type == Missions.eMissionType.ReachDistance || Missions.currentMissions[0].type == Missions.eMissionType.DontHitRoadObjectForXKMeters) ? (Util.FormatCash(Missions.currentMissions[0].goal - progress[0])) : (Util.FormatCash((int)(Missions.currentMissions[0].goal - progress[0]))))));
                pb_mission_1.Value = progress[0] / Missions.currentMissions[0].goal;

                elapsedTime += Time.deltaTime;
                // The completion sound is suppressed when all three missions are complete. It
                // plays only if this mission is complete and its progress changed in this run.
                if (!Missions.IsAllCompleted())
                {
                    if(!isMissionCompletedSfxPlayed)
                    {
                        if(Missions.currentMissions[0].IsCompleted())
                        {
                            if(Missions.currentMissions[0].lastProgress != Missions.currentMissions[0].progress)
                            {
                                SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Mission_Completed, false);
                            }
                        }
                    }
                    
                }
                // Set after the first frame whether or not the sound played, so the sound check
                // runs only on the loop's first frame.
                isMissionCompletedSfxPlayed = true;
                // Yielding one frame per step lets Time.deltaTime advance elapsedTime in real
                // time. Without the yield, every step would run within a single frame.
                if (!_forceShow)
                {
                    yield return 0;
                }
            }
            // Snaps to the exact final values using the static formatting, where only ReachScore
            // is truncated. The label state now follows IsCompleted on current progress instead of
            // lastProgress.
            SpriteTextExtensions.SetText(lbl_mission_1_remaining, string.Format(Localization.Localize("MISSION_to_go"), (Missions.currentMissions[0].type == Missions.eMissionType.ReachScore ? (Util.FormatCash((int)(Missions.currentMissions[0].goal - Missions.currentMissions[0].progress))) : (Util.FormatCash(Missions.currentMissions[0].goal - Missions.currentMissions[0].progress)))));
            pb_mission_1.Value = Missions.currentMissions[0].progress / Missions.currentMissions[0].goal;
            completed = Missions.currentMissions[0].IsCompleted();

            lbl_mission_1_info.gameObject.SetActive(true);
            lbl_mission_1_remaining.gameObject.SetActive(!completed);
            lbl_mission_1_completed.gameObject.SetActive(completed);

            // Reset so the next slot's animation starts from zero.
            elapsedTime = 0.0f;

            isMissionCompletedSfxPlayed = false;
            while (elapsedTime <= animTime)
            {
                if (lbl_mission_2_completed.gameObject.activeSelf)
                {
                    lbl_mission_2_completed.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.2f, 1.0f - Mathf.Abs((elapsedTime - animTime / 2.0f) / (animTime / 2.0f)));
                }
                progress[1] = Mathf.Lerp(Missions.currentMissions[1].lastProgress, Missions.currentMissions[1].progress, elapsedTime / animTime);
                SpriteTextExtensions.SetText(lbl_mission_2_remaining, string.Format(Localization.Localize("MISSION_to_go"), ((Missions.currentMissions[1].type == Missions.eMissionType.ReachDistance || Missions.currentMissions[1].type == Missions.eMissionType.DontHitRoadObjectForXKMeters) ? (Util.FormatCash(Missions.currentMissions[1].goal - progress[1])) : (Util.FormatCash((int)(Missions.currentMissions[1].goal - progress[1]))))));
                pb_mission_2.Value = progress[1] / Missions.currentMissions[1].goal;
                elapsedTime += Time.deltaTime;
                if (!Missions.IsAllCompleted())
                {
                    if (!isMissionCompletedSfxPlayed)
                    {
                        if (Missions.currentMissions[1].IsCompleted())
                        {
                            if (Missions.currentMissions[1].lastProgress != Missions.currentMissions[1].progress)
                            {
                                SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Mission_Completed, false);
                            }
                        }
                    }
                    
                }
                isMissionCompletedSfxPlayed = true;
                if (!_forceShow)
                {
                    yield return 0;
                }
            }
            SpriteTextExtensions.SetText(lbl_mission_2_remaining, string.Format(Localization.Localize("MISSION_to_go"), (Missions.currentMissions[1].type == Missions.eMissionType.ReachScore ? (Util.FormatCash((int)(Missions.currentMissions[1].goal - Missions.currentMissions[1].progress))) : (Util.FormatCash(Missions.currentMissions[1].goal - Missions.currentMissions[1].progress)))));
            pb_mission_2.Value = Missions.currentMissions[1].progress / Missions.currentMissions[1].goal;
            completed = Missions.currentMissions[1].IsCompleted();

            lbl_mission_2_info.gameObject.SetActive(true);
            lbl_mission_2_remaining.gameObject.SetActive(!completed);
            lbl_mission_2_completed.gameObject.SetActive(completed);

            elapsedTime = 0.0f;

            isMissionCompletedSfxPlayed = false;
            while (elapsedTime <= animTime)
            {
                if (lbl_mission_3_completed.gameObject.activeSelf)
                {
                    lbl_mission_3_completed.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.2f, 1.0f - Mathf.Abs((elapsedTime - animTime / 2.0f) / (animTime / 2.0f)));
                }
                progress[2] = Mathf.Lerp(Missions.currentMissions[2].lastProgress, Missions.currentMissions[2].progress, elapsedTime / animTime);
                SpriteTextExtensions.SetText(lbl_mission_3_remaining, string.Format(Localization.Localize("MISSION_to_go"), ((Missions.currentMissions[2].type == Missions.eMissionType.ReachDistance || Missions.currentMissions[2].type == Missions.eMissionType.DontHitRoadObjectForXKMeters) ? (Util.FormatCash(Missions.currentMissions[2].goal - progress[2])) : (Util.FormatCash((int)(Missions.currentMissions[2].goal - progress[2]))))));
                pb_mission_3.Value = progress[2] / Missions.currentMissions[2].goal;
                elapsedTime += Time.deltaTime;
                if (!Missions.IsAllCompleted())
                {
                    if (!isMissionCompletedSfxPlayed)
                    {
                        if (Missions.currentMissions[2].IsCompleted())
                        {
                            if (Missions.currentMissions[2].lastProgress != Missions.currentMissions[2].progress)
                            {
                                SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Mission_Completed, false);
                            }
                        }
                    }
                    
                }
                isMissionCompletedSfxPlayed = true;
                if (!_forceShow)
                {
                    yield return 0;
                }
            }
            SpriteTextExtensions.SetText(lbl_mission_3_remaining, string.Format(Localization.Localize("MISSION_to_go"), (Missions.currentMissions[2].type == Missions.eMissionType.ReachScore ? (Util.FormatCash((int)(Missions.currentMissions[2].goal - Missions.currentMissions[2].progress))) : (Util.FormatCash(Missions.currentMissions[2].goal - Missions.currentMissions[2].progress)))));
            pb_mission_3.Value = Missions.currentMissions[2].progress / Missions.currentMissions[2].goal;
            completed = Missions.currentMissions[2].IsCompleted();

            lbl_mission_3_info.gameObject.SetActive(true);
            lbl_mission_3_remaining.gameObject.SetActive(!completed);
            lbl_mission_3_completed.gameObject.SetActive(completed);
        }

        // The final snap for all three slots is reached both after the animated loops and directly
        // on a zero-time render, so both end in the same state.
        SpriteTextExtensions.SetText(lbl_mission_1_remaining, string.Format(Localization.Localize("MISSION_to_go"), (Missions.currentMissions[0].type == Missions.eMissionType.ReachScore ? (Util.FormatCash((int)(Missions.currentMissions[0].goal - Missions.currentMissions[0].progress))) : (Util.FormatCash(Missions.currentMissions[0].goal - Missions.currentMissions[0].progress)))));
        pb_mission_1.Value = Missions.currentMissions[0].progress / Missions.currentMissions[0].goal;
        SpriteTextExtensions.SetText(lbl_mission_2_remaining, string.Format(Localization.Localize("MISSION_to_go"), (Missions.currentMissions[1].type == Missions.eMissionType.ReachScore ? (Util.FormatCash((int)(Missions.currentMissions[1].goal - Missions.currentMissions[1].progress))) : (Util.FormatCash(Missions.currentMissions[1].goal - Missions.currentMissions[1].progress)))));
        pb_mission_2.Value = Missions.currentMissions[1].progress / Missions.currentMissions[1].goal;
        SpriteTextExtensions.SetText(lbl_mission_3_remaining, string.Format(Localization.Localize("MISSION_to_go"), (Missions.currentMissions[2].type == Missions.eMissionType.ReachScore ? (Util.FormatCash((int)(Missions.currentMissions[2].goal - Missions.currentMissions[2].progress))) : (Util.FormatCash(Missions.currentMissions[2].goal - Missions.currentMissions[2].progress)))));
        pb_mission_3.Value = Missions.currentMissions[2].progress / Missions.currentMissions[2].goal;

        completed = Missions.currentMissions[0].IsCompleted();

        lbl_mission_1_info.gameObject.SetActive(true);
        lbl_mission_1_remaining.gameObject.SetActive(!completed);
        lbl_mission_1_completed.gameObject.SetActive(completed);

        completed = Missions.currentMissions[1].IsCompleted();

        lbl_mission_2_info.gameObject.SetActive(true);
        lbl_mission_2_remaining.gameObject.SetActive(!completed);
        lbl_mission_2_completed.gameObject.SetActive(completed);

        completed = Missions.currentMissions[2].IsCompleted();

        lbl_mission_3_info.gameObject.SetActive(true);
        lbl_mission_3_remaining.gameObject.SetActive(!completed);
        lbl_mission_3_completed.gameObject.SetActive(completed);

        // Commits the new progress so the next showing starts from it, unless the screen is in
        // display-only mode.
        if (!_dontLevelup)
        {
            Missions.SetLastProgress();
            Missions.EndRun();
        }
        // The buttons are shown for incomplete missions here, and set again after the level-up
        // below, so they match whatever mission set is current at the end.
        btn_buy_mission_1.gameObject.SetActive(!Missions.currentMissions[0].IsCompleted());
        btn_buy_mission_2.gameObject.SetActive(!Missions.currentMissions[1].IsCompleted());
        btn_buy_mission_3.gameObject.SetActive(!Missions.currentMissions[2].IsCompleted());
        // The same level-up sequence as in the no-change path. The nested InitMissionInfos(true)
        // renders the new level's missions with zero animation time.
        if (Missions.IsAllCompleted() && !_dontLevelup)
        {
            yield return CGame.Instance.StartCoroutine(CGame.popupLayer.ShowLevelUpGUI());

            CGame.Instance.player.FullRechargeEnergy();
            CGame.Instance.player.Level++;
            CGame.menuLayer.ReInitStartGameModeGUI();
            CGame.menuLayer.RefreshResults1GUILevel();
            CGame.menuLayer.RefreshResultsGUILevel();
            Missions.InitMissionsForLevel(CGame.Instance.player.Level);    
            InitMissionInfos(true);     
            isAllAnimationsCompleted = false;
            Gamelogic.Instance.gameMode.vehicle.UpdateAvailableWeapons();

            if (!CGame.Instance.player.Has_IAP_UnlockedAllItem)
            {
                yield return CGame.Instance.StartCoroutine(ShowUnlockedItems(CGame.Instance.player.Level));
            }
        }
        // When no mission list exists at this point, the save and the button update are skipped,
        // but the flag is still raised so nothing waits forever.
        if (Missions.currentMissions == null)
        {
            isAllAnimationsCompleted = true;
            yield break;
        }

        // Saves after the commit and any level-up, so the stored state includes the new level's
        // missions.
        Missions.SaveMissions();
        btn_buy_mission_1.gameObject.SetActive(!Missions.currentMissions[0].IsCompleted());
        btn_buy_mission_2.gameObject.SetActive(!Missions.currentMissions[1].IsCompleted());
        btn_buy_mission_3.gameObject.SetActive(!Missions.currentMissions[2].IsCompleted());

        // Raised last, after the save and the button update.
        isAllAnimationsCompleted = true;
    }

    /// <summary>
    /// Hides all three skip buttons. A later AnimateMissionProgress run can show them again for
    /// incomplete missions.
    /// </summary>
    public void HideSkipButtons()
    {
        btn_buy_mission_1.gameObject.SetActive(false);
        btn_buy_mission_2.gameObject.SetActive(false);
        btn_buy_mission_3.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows one unlock popup per item whose unlock level equals newLevel, in order: vehicles, then
    /// weapons, then perks. Vehicles and weapons the player already owns are skipped, but matching
    /// perks are always shown.
    /// </summary>
    IEnumerator ShowUnlockedItems(int newLevel)
    {
        foreach (Vehicle.VehicleParams vhc in Vehicle.vehicleParams.Values)
        {
            if (vhc.unlockLevel == newLevel && !CGame.Instance.player.HasVehicle(vhc.ID))
            {
                CGame.popupLayer.ShowUnlockPopupGUI(Localization.Localize("UNLOCKPOPUP_vehicle_title"), vhc.ID, Weapon.eWeaponID.None, PerkItem.eID.none);
                // Polls every 0.2 s until no info popup or unlock popup is active, so only one
                // popup is open at a time and the next item waits for the player to close the
                // current one.
                while(CGame.popupLayer.HasActiveInfoPopup() || CGame.popupLayer.HasActiveUnlockPopupGUI())
                {
                    yield return new WaitForSeconds(0.2f);
                }

            }
        }
        foreach (Weapon.WeaponParams weapon in Weapon.weaponParams.Values)
        {
            if (weapon.unlockLevel == newLevel && !CGame.Instance.player.ownedWeapons.ContainsKey(weapon.ID))
            {
                CGame.popupLayer.ShowUnlockPopupGUI(Localization.Localize("UNLOCKPOPUP_weapon_title"), Vehicle.eVehicleID.None, weapon.ID, PerkItem.eID.none);
                while (CGame.popupLayer.HasActiveInfoPopup() || CGame.popupLayer.HasActiveUnlockPopupGUI())
                {
                    yield return new WaitForSeconds(0.2f);
                }
            }
        }

        foreach (PerkItem perk in PerkItem.PerkItems)
        {
            if (perk.RequiredLevel == newLevel)
            {
                CGame.popupLayer.ShowUnlockPopupGUI(Localization.Localize("UNLOCKPOPUP_perk_title"), Vehicle.eVehicleID.None, Weapon.eWeaponID.None, perk.ID);
                while (CGame.popupLayer.HasActiveInfoPopup() || CGame.popupLayer.HasActiveUnlockPopupGUI())
                {
                    yield return new WaitForSeconds(0.2f);
                }
            }
        }
    }

    /// <summary>
    /// Both TAP and RELEASE trigger the skip, and every other pointer event is ignored.
    /// </summary>
    private void OnBtn_BuyMission1_Input(ref POINTER_INFO ptr)
    {
        switch(ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            {
                OnSkip1();
            }
            break;
        }
    }

    /// <summary>
    /// Reached both from the input delegate and from the button's OnPressInput.
    /// </summary>
    private void OnSkip1()
    {
        SoundManager.Instance.PlayMenuButtonSound();
        SkipMission(0);
    }

    private void OnBtn_BuyMission2_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            {
                OnSkip2();
            }
            break;
        }
    }

    private void OnSkip2()
    {
        SoundManager.Instance.PlayMenuButtonSound();
        SkipMission(1);
    }

    private void OnBtn_BuyMission3_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
            {
                OnSkip3();
            }
            break;
        }
    }

    private void OnSkip3()
    {
        SoundManager.Instance.PlayMenuButtonSound();
        SkipMission(2);
    }

    /// <summary>
    /// Completes a mission for cash. The check uses &lt;=, so exact funds are enough: cash of 500
    /// with a skip value of 500 goes through and leaves 0. If the player cannot afford it, only the
    /// not-enough-money popup is shown and nothing changes.
    /// </summary>
    private void SkipMission(int index)
    {
        if (Missions.currentMissions[index].skipValue <= CGame.Instance.player.Cash)
        {
            // The mission is skipped before the cost is deducted, and skipValue is read after
            // Skip() has run.
            Missions.currentMissions[index].Skip();
            CGame.Instance.player.Cash -= Missions.currentMissions[index].skipValue;
            if (!Missions.IsAllCompleted())
            {
                SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Mission_Completed, false);
            }
            // Saves, then re-renders with zero animation time. That starts a new
            // AnimateMissionProgress, which commits the skip and can trigger the level-up if all
            // three missions are now complete.
            Missions.SaveMissions();
            InitMissionInfos(true);
        }
        else
        {
            CGame.popupLayer.ShowNotEnoughMoneyGUI();
        }
    }
}
