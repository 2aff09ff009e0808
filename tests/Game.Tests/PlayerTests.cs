/*
 * Tests Player's energy timer, which is saved in PlayerPrefs under "player_EnergyTime", and the
 * merge of cloud save data.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlayerTests : EngineTest
    {
        [Fact]
        public void EnergyComesBackOverTimeAndByFullRecharge()
        {
            Player player = new Player();
            int max = player.GetMaxEnergy();
            player.ConsumeEnergy(2);
            Assert.Equal(max - 2, player.GetEnergy());
            // Right after the use, the countdown starts at a full recharge period, allowing 5
            // seconds of slack.
            Assert.InRange(player.GetRechargeCountdown(), Player.ENERGY_RECHARGE_TIME - 5, Player.ENERGY_RECHARGE_TIME);

            // one recharge period and a bit passed, as if the program was closed meanwhile
            PlayerPrefs.SetString("player_EnergyTime", DateTime.Now.AddSeconds(-Player.ENERGY_RECHARGE_TIME - 10).Ticks.ToString());
            // A new Player reads the backdated time: one period and 10 seconds give back one unit,
            // so max − 2 becomes max − 1.
            Assert.Equal(max - 1, new Player().GetEnergy());

            player.FullRechargeEnergy();
            Assert.Equal(max, player.GetEnergy());
            // At full energy the countdown is 0.
            Assert.Equal(0f, player.GetRechargeCountdown());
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
            // The cloud copy has level 2 and cash 100, the local one level 1 and cash 900. The
            // merge keeps the higher of each, level 2 and cash 900.
            player.MergeData(cloud);
            Assert.Equal(2, player.Level);
            Assert.Equal(900, player.Cash);
        }
    }
}
