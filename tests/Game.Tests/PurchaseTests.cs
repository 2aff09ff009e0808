/*
 * Tests in-app purchases from the store, the premium offer and a pending share reward. Pay has the
 * billing plugin report a paid purchase for an id, then waits half a second for the game to react.
 * A successful purchase is recognised by the localized success text on screen. Some tests restart
 * the host with GameHost.Start to check what is kept in PlayerPrefs.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Purchases through the billing stand-in, which pays only when the test says so.</summary>
    public class PurchaseTests : HostTest
    {
        static string Screen() { return GameHost.Screen(); }
        /// <summary>
        /// This is the localized text of the success popup, and the tests use its presence to tell
        /// whether a purchase was paid.
        /// </summary>
        static string Paid() { return Localization.Localize("POPUP_purchase_successful"); }

        static void Pay(eIAP id)
        {
            ((BillingStandIn)PluginManager.iap).SimulatePaidPurchase(id);
            // The half second lets the game answer the purchase before the screen is read.
            GameHost.Wait(0.5f);
        }

        static void OpenStore() { SkipFirstStartPopups(); Tap("btn_play"); Tap("btn_iap"); }

        [Fact]
        public void ABuyMeetsTheNoInternetPopupOfflineAndIsAnsweredUnpaidOnline()
        {
            SkipFirstStartPopups();
            Tap("btn_play");
            // With the network off, the buy stops at the no-internet popup.
            GameHost.Execute("network off");
            Tap("btn_upgrade");   // the energy panel's premium offer
            Tap("btn_buynow");
            Assert.Contains(Localization.Localize("POPUP_no_internet"), Screen());
            Tap("btn_ok");
            Tap("btn_cancel");

            GameHost.Execute("network on");
            Tap("btn_upgrade");
            Assert.Contains("lbl_value: $6.99", Screen());
            // No payment is reported, so nothing is granted: cash 0, no premium, and the energy
            // system still on.
            Tap("btn_buynow");   // the request reaches billing and the offer closes
            GameHost.Wait(1);
            Assert.DoesNotContain("OfferGoPremiumGUI", Screen());
            Assert.DoesNotContain(Paid(), Screen());
            Assert.DoesNotContain(Localization.Localize("POPUP_no_internet"), Screen());
            Assert.Equal(0, player.Cash);
            Assert.False(player.Has_IAP_GoPremium);
            Assert.True(CGame.HasEnergySystem);
        }

        [Fact]
        public void PaidPackAddsItsCoinsOnceAlsoAfterASceneChange()
        {
            OpenStore();
            Pay(eIAP.pack_2);
            // The player starts with 0 cash, so cash is exactly pack_2's reward; the label shows
            // it as 140,000.
            Assert.Equal(IAPPackage.GetIAPPackage(eIAP.pack_2).CashReward, player.Cash);
            Assert.Contains(Paid(), Screen());
            Tap("btn_ok");
            Assert.Contains("lbl_usercash: 140,000", Screen());

            // the garage's CGame is replaced by the next scene's; only the new one may answer
            CGame.Instance.ChangeScene(CGame.eApplicationLevels.garage);
            GameHost.Wait(1);
            Pay(eIAP.pack_0);
            // Only one pack_0 reward is added, by the new scene's CGame.
            Assert.Equal(140000 + IAPPackage.GetIAPPackage(eIAP.pack_0).CashReward, player.Cash);
        }

        [Fact]
        public void DoubleCoinsIsOwnedOnceAndLeavesTheStore()
        {
            OpenStore();
            // The store offers double coins only while they are not owned.
            Assert.Contains("lbl_cash: Double coins", Screen());
            Pay(eIAP.pack_double_cash);
            Assert.True(player.Has_IAP_DoubleCoins);
            Assert.Contains(Paid(), Screen());
            Tap("btn_ok");
            Assert.DoesNotContain("lbl_cash: Double coins", Screen());

            Pay(eIAP.pack_double_cash);   // answered again, e.g. by a restore
            // A repeat answer brings no second success popup and adds no cash.
            Assert.DoesNotContain(Paid(), Screen());
            Assert.Equal(0, player.Cash);
        }

        [Fact]
        public void PremiumSwitchesTheEnergySystemOff()
        {
            SkipFirstStartPopups();
            Tap("btn_play");
            Assert.Contains("lbl_energie_val", Screen());
            Pay(eIAP.go_premium);
            Tap("btn_ok");
            Assert.False(CGame.HasEnergySystem);
            // Once premium is bought, the garage no longer shows the energy label.
            Assert.DoesNotContain("lbl_energie_val", Screen());   // the garage's energy panel is gone

            player.ConsumeEnergy(player.GetMaxEnergy());
            Tap("btn_play");
            Tap("MapItemGUI_desert/btn_bgr");
            Tap("btn_start");   // no refill popup, and the run costs nothing
            Assert.Contains("== HUD ==", Screen());
            // Energy stays at 0 because the run started without spending any.
            Assert.Equal(0, player.GetEnergy());
        }

        [Fact]
        public void PendingShareRewardIsPaidOnceAtTheNextStart()
        {
            SkipFirstStartPopups();
            PlayerPrefs.SetInt("LLtgfbr", 1);   // a share went through, the program closed before the reward
            PlayerPrefs.SetInt("LLlfbct", (int)eFacebookShareType.levelUp);
            PlayerPrefs.Save();
            // The reward is read before the restart, to compare with the cash paid out at startup.
            int reward = Player.GetFacebookShareReward(eFacebookShareType.levelUp);

            Assert.True(GameHost.Start());
            Assert.Contains("== CoinRewardGUI ==", Screen());
            Tap("btn_ok");
            GameHost.Wait(5);
            Assert.Equal(reward, player.Cash);
            Assert.DoesNotContain("CoinRewardGUI", Screen());

            // A second start pays nothing more, so the reward is paid only once.
            Assert.True(GameHost.Start());
            Assert.DoesNotContain("CoinRewardGUI", Screen());
            Assert.Equal(reward, player.Cash);
        }
    }
}
