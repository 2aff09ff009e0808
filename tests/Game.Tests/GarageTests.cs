/*
 * Drives the garage by tapping buttons by name, then checks both the player object and the text
 * that GameHost.Screen returns. In that text a screen shows as an "== Name ==" header, a label as
 * "name: value" and a button as "[name] text". Each test sets the level and cash it needs before
 * it opens the garage. Vehicle prices and upgrade steps are checked through the cash left over.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The garage economy through its screens: vehicles, upgrades, energy, the saved game.</summary>
    public class GarageTests : HostTest
    {
        const Vehicle.eVehicleID Jeep = Vehicle.eVehicleID.Jeep;   // next after the old car, level 3, 4000
        const Vehicle.eVehicleID OldCar = Vehicle.eVehicleID.OldCar;

        /// <summary>
        /// Every check of the screen reads this text again, so it always shows the state after the
        /// last tap.
        /// </summary>
        static string Screen() { return GameHost.Screen(); }
        /// <summary>
        /// The first-start popups are dismissed first, so the tap reaches the main menu's play
        /// button. The garage then shows the old car, and btn_right steps to the jeep.
        /// </summary>
        static void OpenGarage() { SkipFirstStartPopups(); Tap("btn_play"); }

        [Fact]
        public void VehicleIsBoughtOnlyWithEnoughCash()
        {
            player.Level = 3;
            OpenGarage();
            Tap("btn_right");
            Tap("btn_buy_vehicle");
            Assert.Contains("== NotEnoughMoneyGUI ==", Screen());
            Assert.False(player.HasVehicle(Jeep));
            Tap("btn_ok");

            // 5000 less the jeep's 4000 leaves the 1000 checked below.
            player.Cash = 5000;
            Tap("btn_buy_vehicle");
            Assert.True(player.HasVehicle(Jeep));
            Assert.Equal(1000, player.Cash);
            // A purchase opens the share popup, and btn_cancel closes it before the garage is
            // checked.
            Assert.Contains("== SharePopupGUI ==", Screen());
            Tap("btn_cancel");
            // The old car and the jeep make 2 owned vehicles out of 5.
            Assert.Contains("lbl_stat_vehicles_owned_value: 2/5", Screen());
            Assert.Contains("[btn_play] Drive", Screen());
        }

        [Fact]
        public void LockedVehicleIsBoughtOnlyByEarlyUnlockAtTwiceThePrice()
        {
            player.Cash = 4000;
            OpenGarage();
            Tap("btn_right");
            Assert.Contains("lbl_lock_level: LEVEL 3 REQUIRED", Screen());
            Assert.False(GameHost.Tap("btn_buy_vehicle"));   // shown, but disabled below its level
            Tap("btn_early_unlock_vehicle");
            Assert.Contains("== NotEnoughMoneyGUI ==", Screen());
            Tap("btn_ok");

            // An early unlock costs twice the price, 2 × 4000 = 8000, so it leaves 0.
            player.Cash = 8000;
            Tap("btn_early_unlock_vehicle");
            Assert.True(player.HasVehicle(Jeep));
            Assert.Equal(0, player.Cash);
            Tap("btn_cancel");
            Assert.DoesNotContain("lbl_lock_level", Screen());
        }

        [Fact]
        public void UpgradesArePaidUpToTheMaximumAndNeedTheVehicle()
        {
            player.Cash = 12500;   // the old car's five armour steps and its first fuel step
            OpenGarage();
            Tap("btn_fuel");
            // Upgrade slot 2 is fuel. Its first step costs 500, so 12500 becomes 12000, and the
            // label shows the next price, 1,000.
            Assert.Equal(1, player.GetVehicleUpgrade(OldCar, 2));
            Assert.Equal(12000, player.Cash);
            Assert.Contains("lbl_upgrade_fuel_price: 1,000", Screen());
            Assert.Contains("lbl_carstat_fuel_value: 115  (+15)", Screen());

            // The maximum number of armour steps spends the remaining 12000 exactly, down to 0.
            for (int i = 0; i < Vehicle.MAX_VEHICLE_UPGRADE; i++) Tap("btn_armor");
            Assert.Equal(0, player.Cash);
            Assert.Contains("lbl_carstat_armor_value: 200", Screen());
            // A tap past the maximum shows the maxed popup and charges nothing.
            Tap("btn_armor");
            Assert.Contains(Localization.Localize("POPUP_vehicleupgrade_maxed"), Screen());
            Tap("btn_ok");

            // With no cash the second fuel step is refused, and the fuel level stays at 1.
            Tap("btn_fuel");
            Assert.Contains("== NotEnoughMoneyGUI ==", Screen());
            Assert.Equal(1, player.GetVehicleUpgrade(OldCar, 2));
            Tap("btn_ok");

            player.Cash = 5000;
            Tap("btn_right");
            // The jeep is not owned here, so the upgrade is refused: slot 1 stays at 0 and the
            // 5000 cash is untouched.
            Tap("btn_armor");
            Assert.Contains(Localization.Localize("POPUP_upgrade_own"), Screen());
            Assert.Equal(0, player.GetVehicleUpgrade(Jeep, 1));
            Assert.Equal(5000, player.Cash);
        }

        [Fact]
        public void StartingARunSpendsTheVehiclesEnergy()
        {
            OpenDesertStartScreen();
            Tap("btn_start");
            Assert.Contains("== HUD ==", Screen());
            // Starting a run costs the selected old car its energyConsume and raises Day from 0 to
            // 1.
            Assert.Equal(player.GetMaxEnergy() - Vehicle.vehicleParams[OldCar].energyConsume, player.GetEnergy());
            Assert.Equal(1, player.Day);
        }

        [Fact]
        public void ShortEnergyOffersARefillWhoseFirstIsFree()
        {
            int max = player.GetMaxEnergy();
            player.ConsumeEnergy(max);
            OpenDesertStartScreen();
            Tap("btn_start");
            Assert.Contains("== EnergieBuyGUI ==", Screen());
            // The coin refill button is hidden while the free refill is offered.
            Assert.DoesNotContain("btn_buy_coin", Screen());   // only the free refill on offer
            // The run did not start, so Day is still 0.
            Assert.Equal(0, player.Day);
            Tap("btn_free");
            Assert.Equal(max, player.GetEnergy());
            Assert.DoesNotContain("EnergieBuyGUI", Screen());

            player.ConsumeEnergy(max);
            Tap("btn_start");
            Tap("btn_free");   // used: now a video, and the ads have none
            Assert.Contains(Localization.Localize("POPUP_no_videoads"), Screen());
            Tap("btn_ok");
            Tap("btn_buy_coin");
            Assert.Contains("== NotEnoughMoneyGUI ==", Screen());
            Tap("btn_ok");
            // Cash of exactly the refill price leaves 0 after the buy.
            player.Cash = Player.GetRefillCoinValue();
            Tap("btn_buy_coin");
            Assert.Equal(max, player.GetEnergy());
            Assert.Equal(0, player.Cash);
        }

        [Fact]
        public void TheGarageIsKeptOverARestartOfTheProgram()
        {
            // 4750 less the jeep's 4000 leaves 750. The later armour tap spends this, which the
            // restart shows as cash 0 and armour "155 (+25)".
            player.Level = 3;
            player.Cash = 4750;
            OpenGarage();
            Tap("btn_right");
            Tap("btn_buy_vehicle");
            Tap("btn_cancel");
            Tap("btn_armor");

            Assert.True(GameHost.Start());   // the same GAME_DATA_DIR
            // After a restart neither the what's-new popup nor the age check comes back.
            Assert.DoesNotContain("WhatsNewGUI", Screen());
            Assert.DoesNotContain("Check18GUI", Screen());
            Tap("btn_play");
            string garage = Screen();
            Assert.Contains("lbl_carname: OFF-ROADER", garage);   // still selected: still owned
            Assert.Contains("[btn_play] Drive", garage);
            Assert.Contains("lbl_usercash: 0", garage);
            Assert.Contains("lbl_carstat_armor_value: 155  (+25)", garage);
            Assert.Contains("lbl_user_level: LEVEL 3", garage);
        }
    }
}
