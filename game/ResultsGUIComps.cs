using System.Collections;
using UnityEngine;

/// <summary>
/// The score and cash blocks of the results screen, awaited in turn by PlayShowAnim.
/// </summary>
public partial class ResultsGUI
{
    /// <summary>
    /// Counts the run's score up on lbl_score_val, then shows the new-high-score mark when this
    /// run set one. A tap (_isSkipAnimation) drops the waits.
    /// </summary>
    IEnumerator InitScoreComps()
    {
        go_score_comps.SetActive(true);

        foreach (int i in Util.CreateIntList(_results.Score))
        {
            SpriteTextExtensions.SetText(lbl_score_val, Util.FormatCash(i));
            if (!_isSkipAnimation)
            {
                yield return new WaitForSeconds(0.05f);
            }
        }
        SpriteTextExtensions.SetText(lbl_score_val, Util.FormatCash(_results.Score));

        if (_results.IsHiScore)
        {
            lbl_newhiscore.borderColor = Smile.FONT_BORDER_COLOR;
            SpriteTextExtensions.SetText(lbl_newhiscore, Localization.Localize("RESULTS2_newhiscore"));
            lbl_newhiscore.gameObject.SetActive(true);
            ps_newhiscore.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the cash earned by distance, coin pick-ups and overtakes, then counts the total into
    /// the player's cash in steps while coins fly to the cash icon. The steps add up to
    /// CashReward, which is credited only here. A tap drops the waits but still credits the rest.
    /// </summary>
    IEnumerator InitCashComps()
    {
        go_cash_comps.SetActive(true);

        SpriteTextExtensions.SetText(lbl_cash_distance_value, Util.FormatCash(_results.CashReward_Distance));
        SpriteTextExtensions.SetText(lbl_cash_coinpickup_value, Util.FormatCash(_results.CashReward_CoinPickup));
        SpriteTextExtensions.SetText(lbl_cash_overtake_value, Util.FormatCash(_results.CashReward_Overtake));

        float waitForCoins = 0;
        if (_results.CashReward > 0)
        {
            Vector3 startPos = lbl_cash_val.transform.position + Vector3.back * 5 + Vector3.right * 50;
            Vector3 endPos = userCashInfoGUI.btn_cash_icon.transform.position + Vector3.back * 5;
            waitForCoins = coinParticlesScript.Activate(_results.CashReward, startPos, endPos);
            SoundManager.Instance.PlaySound(SoundManager.eSounds.Ingame_Coin_Spin_Up, true);
        }
        // Turned into an absolute end time, 0.3 s after the coin flight.
        waitForCoins += Time.time + 0.3f;

        int lastCash = 0;
        foreach (int i in Util.CreateIntList(_results.CashReward))
        {
            CGame.Instance.player.Cash += (i - lastCash);
            lastCash = i;
            SpriteTextExtensions.SetText(lbl_cash_val, Util.FormatCash(i));
            if (!_isSkipAnimation)
            {
                yield return new WaitForSeconds(0.05f);
            }
        }
        SpriteTextExtensions.SetText(lbl_cash_val, Util.FormatCash(_results.CashReward));

        if (!_isSkipAnimation)
        {
            yield return new WaitForSeconds(Mathf.Max(waitForCoins - Time.time, 0f));
        }
        SoundManager.Instance.stopSound(SoundManager.eSounds.Ingame_Coin_Spin_Up);
    }
}
