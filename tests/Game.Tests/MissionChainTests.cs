/*
 * Exercises the mission chain from the desert map's start screen. Missions are skipped with cash,
 * a run is started, and its end is waited for. The screens that follow are checked: the level-up,
 * an unlock popup and the results. Missions.LoadMissions reads back what the taps saved.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The missions through the screens: skipped on the desert map's start screen, finished by a run.</summary>
    public class MissionChainTests : HostTest
    {
        // Level 1: drive 0.5 km, score 1,500 in one run, die twice; each skip costs 500.
        static void ToTheStartScreen(int cash)
        {
            // All four in-game tutorial flags are set before the start screen opens.
            player.IngameTutorialStart = player.IngameTutorialSteering = player.IngameTutorialCrash = player.IngameTutorialBeastMode = true;
            player.Cash = cash;
            OpenDesertStartScreen();
            Assert.Contains("== StartGameModeGUI ==", GameHost.Screen());
        }

        [Fact]
        public void ASkipPaysItsValueAndCompletesTheMissionWhileTheCashLasts()
        {
            // 1200 cash covers two skips at 500 each and leaves the 200 checked below.
            ToTheStartScreen(1200);
            Tap("btn_buy_mission_1");
            Tap("btn_buy_mission_2");
            Assert.Equal(200, player.Cash);
            string screen = GameHost.Screen();
            Assert.Contains("lbl_mission_1_completed: Completed", screen);
            Assert.Contains("lbl_mission_2_completed: Completed", screen);
            // A completed mission's skip button is no longer shown.
            Assert.DoesNotContain("[btn_buy_mission_1]", screen);

            // 200 is less than a skip's 500, so the not-enough-money popup comes, and neither cash
            // nor level changes.
            Tap("btn_buy_mission_3");
            screen = GameHost.Screen();
            Assert.Contains("== NotEnoughMoneyGUI ==", screen);
            Assert.Equal(200, player.Cash);
            Assert.Equal(1, player.Level);

            // The skips are kept.
            Missions.LoadMissions(1);
            // The buttons count from 1 and currentMissions from 0: [1] is mission 2, skipped, and
            // [2] is mission 3, not skipped.
            Assert.True(Missions.currentMissions[1].IsCompleted());
            Assert.False(Missions.currentMissions[2].IsCompleted());
        }

        [Fact]
        public void ARunFinishingTheLastMissionsLeadsToTheNextLevel()
        {
            // 500 pays exactly for skipping mission 3, so the run has only the first two missions
            // left to finish.
            ToTheStartScreen(500);
            Tap("btn_buy_mission_3");
            Tap("btn_start");
            GameHost.Wait(60);
            Assert.Equal(4, player.GetEnergy());
            Assert.Contains("== LevelUpGUI ==", GameHost.Screen());
            // The level stays 1 while LevelUpGUI shows. It changes only after btn_close.
            Assert.Equal(1, player.Level);

            Tap("btn_close");
            GameHost.Wait(8);   // the mission bars, then the run's records one after another
            // Cash was 0 after the skip, so it now holds exactly level 2's reward.
            Assert.Equal(Player.GetRewardCoinOnLevel(2), player.Cash);
            Assert.Equal(2, player.Level);
            // The level-up refills energy to the maximum.
            Assert.Equal(player.GetMaxEnergy(), player.GetEnergy());
            string screen = GameHost.Screen();
            Assert.Contains("== Results1GUI ==", screen);
            Assert.Contains("lbl_level: LEVEL 2\n", screen);
            Assert.Contains("lbl_mission_1_info: Play 3 runs in Wasteland", screen);
            Assert.Contains("lbl_mission_1_remaining: 3 to go", screen);
            Assert.Contains("[btn_continue]", screen);
            Missions.LoadMissions(2);
            // currentMissions[0] is the one shown as mission_1 on the results.
            Assert.Equal(Missions.eMissionType.PlayOnMap, Missions.currentMissions[0].type);
        }

        [Fact]
        public void TheResultsGoOnOnlyWhenTheLevelUpsUnlockPopupIsClosed()
        {
            // Starting at level 2 means this run reaches level 3, whose unlock popup stands
            // between the level-up and the results.
            player.Level = 2;   // level 3 unlocks the jeep
            Assert.True(GameHost.Start());
            ToTheStartScreen(2000);
            Tap("btn_buy_mission_1");
            Tap("btn_buy_mission_3");   // left: drive 0.8 km
            Tap("btn_start");
            GameHost.Wait(60);
            Tap("btn_close");
            GameHost.Wait(10);
            Assert.Contains("== UnlockPopupGUI ==", GameHost.Screen());
            // The results' records and buttons come only after the popup: not yet right after it is closed.
            Tap("btn_ok");
            string screen = GameHost.Screen();
            Assert.Contains("== Results1GUI ==", screen);
            // Right after btn_ok the results screen is there, but its continue button is not yet.
            Assert.DoesNotContain("[btn_continue]", screen);
            GameHost.Wait(8);
            Assert.Contains("[btn_continue]", GameHost.Screen());
        }
    }
}
