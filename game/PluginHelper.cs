using UnityEngine;
using System.Collections;

/// <summary>
/// The game's own steps around the services: Facebook share (with its coin reward) and like,
/// and the rating prompt.
/// </summary>
public class PluginHelper
{
    // The page FacebookLike opens.
    public static string FacebookPageURL = "FACEBOOK_PAGE_URL";

    // The share type whose reward the next successful share pays.
    public static eFacebookShareType LastFacebookCoinType;

    public static void FacebookShare(eFacebookShareType type, string caption, string message)
    {
        LastFacebookCoinType = type;
        PluginManager.social.Share(eSocialAdapter.Facebook, caption, message, delegate {
            CGame.Instance.StartCoroutine(OnFacebookShareSuccessEnumerator(null));
        });
    }

    public static void FacebookLike()
    {
        Application.OpenURL(FacebookPageURL);
    }

    // Every fifth call asks for a rating, until the player rated or chose never.
    public static void RateAsk()
    {
        int count = PlayerPrefs.GetInt("RateAskCount", 0) + 1;
        PlayerPrefs.SetInt("RateAskCount", count);
        if (PlayerPrefs.GetInt("RateAskDone", 0) != 0 || count % 5 != 0)
            return;

        CGame.popupLayer.ShowRateNowPopupGUI(Localization.Localize("RATENOW_TITLE"), Localization.Localize("RATENOW_MESSAGE"),
            delegate { PlayerPrefs.SetInt("RateAskDone", 1); PluginManager.core.ReviewNow(); },
            null,
            delegate { PlayerPrefs.SetInt("RateAskDone", 1); });
    }

    /// <summary>
    /// A share went through: its reward is kept as pending ("LLtgfbr", type in "LLlfbct"), so that
    /// CGame.Start pays it after a restart, and is paid through the coin reward popup once the
    /// splash is gone; then the pending mark is cleared.
    /// </summary>
    public static IEnumerator OnFacebookShareSuccessEnumerator(object result)
    {
        PlayerPrefs.SetInt("LLtgfbr", 1);
        PlayerPrefs.SetInt("LLlfbct", (int)LastFacebookCoinType);
        PlayerPrefs.Save();

        while (Splash.instance != null)
            yield return null;

        int reward = Player.GetFacebookShareReward(LastFacebookCoinType);
        if (ServerData.RewardEnabled && reward > 0)
            CGame.popupLayer.ShowCoinRewardGUI(Localization.Localize("COINREWARD_title").ToUpper(), reward);

        PlayerPrefs.SetInt("LLtgfbr", 0);
        PlayerPrefs.Save();
    }
}
