/*
 * Tests the daily bonus by writing the last check time, as DateTime ticks, and the streak straight
 * into PlayerPrefs, then checking what DailyBonus pays and saves.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class DailyBonusTests : EngineTest
    {
        /// <summary>
        /// Each test calls this before DailyBonus reads the keys; the time is set daysAgo days
        /// before now.
        /// </summary>
        static void LastCheck(int daysAgo, int streak)
        {
            PlayerPrefs.SetString("z_lastdailybonustime", DateTime.Now.AddDays(-daysAgo).Ticks.ToString());
            PlayerPrefs.SetInt("z_dailybonusdays", streak);
        }

        [Fact]
        public void MissedDayPaysNothingAndResetsTheStreak()
        {
            LastCheck(2, 4);
            Assert.Null(DailyBonus.GetActualDailyBonus());
            DailyBonus.ChangeActualDailyBonus();
            // The default of -1 tells a key that is missing apart from a streak reset to 0.
            Assert.Equal(0, PlayerPrefs.GetInt("z_dailybonusdays", -1));
        }

        [Fact]
        public void LongStreaksStayAtTheLastReward()
        {
            // Day 9 is past the last reward, and it still pays 2000.
            Assert.Equal(2000, DailyBonus.GetDailyBonusByDay(9).RewardCash);
            Assert.Equal(500, DailyBonus.GetDailyBonusByDay(1).RewardCash);
        }
    }
}
