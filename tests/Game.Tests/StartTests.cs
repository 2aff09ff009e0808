using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The start, from the splash to the main menu, and the main menu's ways out.
    public class StartTests : HostTest
    {
        [Fact]
        public void MainMenuOpensAfterTheSplashBehindTheFirstStartPopups()
        {
            Assert.Contains("== WhatsNewGUI ==", GameHost.Screen());
            Tap("btn_ok");
            Assert.StartsWith("== Check18GUI ==", GameHost.Screen());
            Tap("btn_ok");
            Assert.Contains("[btn_play]", GameHost.Screen());
            Assert.True(player.Is18Checked && player.IsBloodEnabled);

            // The next start of the same save asks nothing.
            Assert.True(GameHost.Start());
            Assert.StartsWith("== MainMenuGUI ==", GameHost.Screen());
        }

        [Fact]
        public void AnsweringNoToTheAgeCheckTurnsTheBloodOff()
        {
            Tap("btn_ok");
            Tap("btn_cancel");
            Assert.StartsWith("== MainMenuGUI ==", GameHost.Screen());
            Assert.True(player.Is18Checked);
            Assert.False(player.IsBloodEnabled);
        }

        [Fact]
        public void PlayOpensTheGarageWithADayOldDailyBonusPaidOnce()
        {
            SkipFirstStartPopups();
            PlayerPrefs.SetString("z_lastdailybonustime", DateTime.Now.AddDays(-1).Ticks.ToString());
            PlayerPrefs.SetInt("z_dailybonusdays", 0);
            Tap("btn_play");
            Assert.Contains("== DailyBonusGUI ==", GameHost.Screen());

            Tap("btn_getIt");
            Tap("btn_getIt");  // a second tap while the coins run pays nothing more
            GameHost.Wait(3);
            Assert.Equal(500, player.Cash);
            Assert.StartsWith("== GarageGUI ==", GameHost.Screen());

            // The claim is remembered: back to the menu and in again, no bonus.
            Tap("btn_back");
            Tap("btn_play");
            Assert.DoesNotContain("DailyBonusGUI", GameHost.Screen());
            Assert.Equal(500, player.Cash);
        }

        [Fact]
        public void BackOnTheMainMenuAsksToQuitAndNoStays()
        {
            SkipFirstStartPopups();
            GameHost.Key("Escape");
            Assert.Contains("== QuitPopupGUI ==", GameHost.Screen());
            Tap("btn_cancel");
            Assert.StartsWith("== MainMenuGUI ==", GameHost.Screen());
            Assert.False(Application.quitRequested);

            GameHost.Key("Escape");
            Tap("btn_ok");
            Assert.True(Application.quitRequested);
        }
    }
}
