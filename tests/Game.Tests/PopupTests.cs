using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The popups: the special offer, the perk unlock, the store closed by back, the double cash offer.
    public class PopupTests : HostTest
    {
        public PopupTests() { SkipFirstStartPopups(); }

        [Fact]
        public void SpecialOfferShowsTheDiscountedPriceAndSellsAtIt()
        {
            // The offer of a car bought at its level (price 4000), then of one unlocked early too (2 x 4000).
            CGame.popupLayer.ShowSpecialOfferPopupGUI(Vehicle.eVehicleID.Jeep, Weapon.eWeaponID.None, Player.eBuyType.special_offer_buy);
            GameHost.Wait(0.5f);
            Assert.Contains("lbl_value: 2,000\n", GameHost.Screen());
            Assert.Contains("lbl_original_value: 4,000\n", GameHost.Screen());
            Tap("btn_cancel");

            CGame.popupLayer.ShowSpecialOfferPopupGUI(Vehicle.eVehicleID.Jeep, Weapon.eWeaponID.None, Player.eBuyType.special_offer_unlock_and_buy);
            GameHost.Wait(0.5f);
            Assert.Contains("lbl_value: 4,000\n", GameHost.Screen());
            Assert.Contains("lbl_original_value: 8,000\n", GameHost.Screen());
            player.Cash = 4000;
            Tap("btn_buynow");
            Assert.True(player.HasVehicle(Vehicle.eVehicleID.Jeep));
            Assert.Equal(0, player.Cash);
        }

        [Fact]
        public void PerkUnlockPopupOpensWithoutAWeapon()
        {
            CGame.popupLayer.ShowUnlockPopupGUI("New boost", Vehicle.eVehicleID.None, Weapon.eWeaponID.None, PerkItem.eID.rage);
            GameHost.Wait(0.5f);
            string screen = GameHost.Screen();
            Assert.StartsWith("== UnlockPopupGUI ==", screen);
            Assert.Contains("lbl_text2: " + PerkItem.GetPerkItem(PerkItem.eID.rage).Name.ToUpper() + "\n", screen);
            Assert.DoesNotContain("btn_buy", screen);
            Tap("btn_ok");
            Assert.StartsWith("== MainMenuGUI ==", GameHost.Screen());
        }

        [Fact]
        public void BackAfterTheStoreClosedReachesTheScreenBelow()
        {
            Tap("btn_play");
            Tap("btn_iap");
            Assert.StartsWith("== IAPScreenGUI ==", GameHost.Screen());
            Tap("btn_back");
            GameHost.Key("Escape");  // the garage goes back to the main menu
            Assert.StartsWith("== MainMenuGUI ==", GameHost.Screen());
            // The closed store neither stays in the layers nor answers (its back would turn the menu's camera on).
            Assert.DoesNotContain(GUILayer.layers, l => l is IAPScreenGUI);
            Assert.False(MenuLayer.mainCamera.enabled);
        }

        [Fact]
        public void TheDoubleCashOfferComesWithDriveOnTheResultsOfEvery27thDay()
        {
            player.Day = 26;   // the run makes it the 27th
            Drive();
            for (int i = 0; i < 300 && !GameHost.Screen().Contains("[btn_continue] Continue\n  [btn_moregames]"); i++) GameHost.Wait(1);
            Tap("btn_continue");
            GameHost.Wait(10);
            Tap("btn_restart");
            Assert.StartsWith("== OfferDoubleCashGUI ==", GameHost.Screen());
            GameHost.Execute("network off");
            Tap("btn_buynow");
            Assert.Contains(Localization.Localize("POPUP_no_internet"), GameHost.Screen());
            Tap("btn_ok");
            Tap("btn_cancel");
            Assert.Equal("== ResultsGUI ==", GameHost.Screen().Split('\n')[0]);
            Assert.DoesNotContain("OfferDoubleCashGUI", GameHost.Screen());
            Assert.False(player.Has_IAP_DoubleCoins);

            Tap("btn_restart");   // now it drives again
            Assert.StartsWith("== StartGameModeGUI ==", GameHost.Screen());
        }
    }
}
