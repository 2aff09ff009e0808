using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlayerTests : EngineTest
    {
        [Fact]
        public void VehicleBuyNeedsTheCashAndEarlyCostsTwice()
        {
            Player player = new Player();
            int price = Vehicle.vehicleParams[Vehicle.eVehicleID.Jeep].price;
            player.Cash = price * 2 - 1;
            Assert.False(player.BuyVehicle(Vehicle.eVehicleID.Jeep, Player.eBuyType.early));
            Assert.False(player.HasVehicle(Vehicle.eVehicleID.Jeep));
            Assert.True(player.BuyVehicle(Vehicle.eVehicleID.Jeep, Player.eBuyType.normal));
            Assert.Equal(price - 1, player.Cash);

            player.Cash = Vehicle.vehicleParams[Vehicle.eVehicleID.Buggy].price * 2;
            Assert.True(player.BuyVehicle(Vehicle.eVehicleID.Buggy, Player.eBuyType.early));
            Assert.Equal(0, player.Cash);
        }

        [Fact]
        public void ArmourUpgradesStopAtTheMaximum()
        {
            Player player = new Player();
            player.Cash = 1000000;
            for (int i = 0; i < Vehicle.MAX_VEHICLE_UPGRADE; i++)
                Assert.True(player.UpgradeVehicle(Vehicle.eVehicleID.OldCar, 1));
            int cash = player.Cash;
            Assert.False(player.UpgradeVehicle(Vehicle.eVehicleID.OldCar, 1));
            Assert.Equal(cash, player.Cash);
            Assert.Equal(Vehicle.MAX_VEHICLE_UPGRADE, player.GetVehicleUpgrade(Vehicle.eVehicleID.OldCar, 1));
            Assert.Equal(0, player.GetVehicleUpgrade(Vehicle.eVehicleID.OldCar, 2));
        }

        [Fact]
        public void WeaponIsBoughtThenUpgradedAtItsMagazinePrice()
        {
            Player player = new Player();
            Weapon.WeaponParams shotgun = Weapon.weaponParams[Weapon.eWeaponID.ShotGun];
            player.Cash = shotgun.price + shotgun.magazinePrices[0];
            Assert.True(player.BuyWeapon(Weapon.eWeaponID.ShotGun));
            Assert.True(player.UpgradeWeapon(Weapon.eWeaponID.ShotGun));
            Assert.Equal(1, player.GetWeaponUpgrade(Weapon.eWeaponID.ShotGun));
            Assert.Equal(0, player.Cash);
            Assert.False(player.UpgradeWeapon(Weapon.eWeaponID.ShotGun));
        }

        [Fact]
        public void EnergyComesBackOverTimeAndByFullRecharge()
        {
            Player player = new Player();
            int max = player.GetMaxEnergy();
            player.ConsumeEnergy(2);
            Assert.Equal(max - 2, player.GetEnergy());
            Assert.InRange(player.GetRechargeCountdown(), Player.ENERGY_RECHARGE_TIME - 5, Player.ENERGY_RECHARGE_TIME);

            // one recharge period and a bit passed, as if the program was closed meanwhile
            PlayerPrefs.SetString("player_EnergyTime", DateTime.Now.AddSeconds(-Player.ENERGY_RECHARGE_TIME - 10).Ticks.ToString());
            Assert.Equal(max - 1, new Player().GetEnergy());

            player.FullRechargeEnergy();
            Assert.Equal(max, player.GetEnergy());
            Assert.Equal(0f, player.GetRechargeCountdown());
        }

        [Fact]
        public void SavedGameIsReadBackAfterARestart()
        {
            Player player = new Player();
            player.Level = 4;
            player.Cash = 5000;
            player.BuyVehicle(Vehicle.eVehicleID.Jeep, Player.eBuyType.normal);
            player.ownedMaps[Map.eMapId.city] = true;
            player.SaveData();

            Engine.Reset();   // a new start of the program reads the file again
            Player again = new Player();
            Assert.Equal(4, again.Level);
            Assert.Equal(5000 - Vehicle.vehicleParams[Vehicle.eVehicleID.Jeep].price, again.Cash);
            Assert.True(again.HasVehicle(Vehicle.eVehicleID.Jeep));
            Assert.True(again.ownedMaps[Map.eMapId.city]);
        }

        [Fact]
        public void CloudMergeKeepsTheBetterOfBoth()
        {
            Player player = new Player();
            player.Level = 2;
            player.Cash = 100;
            string cloud = player.GetSaveDataStr();
            player.Level = 1;
            player.Cash = 900;
            player.MergeData(cloud);
            Assert.Equal(2, player.Level);
            Assert.Equal(900, player.Cash);
        }
    }
}
