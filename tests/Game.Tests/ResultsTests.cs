/*
 * Drives a run to the results screen and checks its cash payout. The expected reward is rebuilt
 * from the distance record plus the coin count read off the rendered screen, then compared with
 * player.Cash after the count-in ends and after a tap cuts it short.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The second results screen (ResultsGUI) after a run on the desert map ran out of fuel.</summary>
    public class ResultsTests : HostTest
    {
        // The run's cash: 0.075 a metre and the coins picked up as the screen shows them (the old car has no cash bonus).
        static int CashReward
        {
            get
            {
                // The coins come from the screen text, so this property only works while the
                // results screen is showing.
                string coins = Regex.Match(GameHost.Screen(), @"lbl_cash_coinpickup_value: (\d+)").Groups[1].Value;
                Assert.True(int.Parse(coins) > 0, "no coins picked up");
                // For example, a 1000 m record gives floor(75.0) = 75, plus the coins.
                return Mathf.FloorToInt(player.DistanceRecord * 0.075f) + int.Parse(coins);
            }
        }

        [Fact]
        public void TheRunsCashIsPaidOnceAndItsScoreShown()
        {
            DriveToResults();
            GameHost.Wait(10);
            string screen = GameHost.Screen();
            Assert.Contains("== ResultsGUI ==", screen);
            Assert.Contains("[btn_restart]", screen);
            Assert.True(CashReward > 50, "cash " + CashReward);
            Assert.Equal(CashReward, player.Cash);
            Assert.Contains("lbl_cash_val: " + Util.FormatCash(CashReward), screen);
            Assert.Contains("lbl_score_val: " + Util.FormatCash(player.HiScore), screen);
            Assert.Contains("lbl_newhiscore:", screen);
            // A second wait confirms the payout is not repeated.
            GameHost.Wait(10);
            Assert.Equal(CashReward, player.Cash);
        }

        [Fact]
        public void ATapWhileTheCashCountsInPaysTheRestAtOnce()
        {
            DriveToResults();
            // Steps single frames, up to 600, until the count-in has paid something.
            for (int i = 0; i < 600 && player.Cash == 0; i++) Engine.Frame();
            // A partial amount shows the count-in is still running when the tap lands.
            Assert.InRange(player.Cash, 1, CashReward - 1);
            // Pressing for one frame and then releasing makes a tap.
            Input.SimulateTouch(500, 300);
            Engine.Frame();
            Input.SimulateRelease();
            Engine.RunFrames(3);
            Assert.Equal(CashReward, player.Cash);
            Assert.Contains("lbl_score_val: " + Util.FormatCash(player.HiScore), GameHost.Screen());
            GameHost.Wait(10);
            Assert.Equal(CashReward, player.Cash);
            Assert.Contains("[btn_restart]", GameHost.Screen());
        }
    }
}
