/*
 * Drives the game's menus end to end through the host. The tests tap buttons by name, press keys
 * and read the printed screen text, which starts with the topmost GUI's "== Name ==" line and
 * shows each button as [name] with its label. Tests that call GameHost.Start check which settings
 * survive a restart.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The menus: the garage tutorial, the back button, the language and the other options, buying a map, the controller.
    public class MenuTests : HostTest
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test begins past the first-start
        /// popups.
        /// </summary>
        public MenuTests() { SkipFirstStartPopups(); }

        /// <summary>
        /// True when the button has a child named "TutorialArrow(Clone)", the name an instantiated
        /// tutorial arrow gets.
        /// </summary>
        static bool ArrowOn(UIButton button) { return button.transform.Find("TutorialArrow(Clone)") != null; }

        [Fact]
        public void GarageTutorialIsShownUntilDoneAndNotAgain()
        {
            Tap("btn_play");
            Assert.True(ArrowOn(CGame.menuLayer.GetComponentsInChildren<GarageGUI>()[0].btn_play));
            Tap("btn_back");  // leaving takes the arrows away, the tutorial stays open
            Tap("btn_play");
            Assert.True(ArrowOn(CGame.menuLayer.GetComponentsInChildren<GarageGUI>()[0].btn_play));

            Tap("btn_play");  // drive: the tutorial is done, the map list opens
            Assert.Contains("== MapGUI ==", GameHost.Screen());
            // Once the tutorial was completed by driving, coming back to the garage must show no
            // arrow on the Drive button.
            Tap("btn_back");
            Assert.False(ArrowOn(CGame.menuLayer.GetComponentsInChildren<GarageGUI>()[0].btn_play));
        }

        [Fact]
        public void BackClosesThePopupOnTopAndTheMenuBelowStays()
        {
            GameHost.Execute("network off");
            Tap("btn_moregames");  // offline: the "no internet" popup over the main menu
            Assert.StartsWith("== InfoPopupGUI ==", GameHost.Screen());
            // Escape acts as the back button. It must close only the popup, leaving the main menu
            // on top and no popup anywhere on the screen.
            GameHost.Key("Escape");
            Assert.Equal("== MainMenuGUI ==", GameHost.Screen().Split('\n')[0]);
            Assert.DoesNotContain("Popup", GameHost.Screen());
        }

        [Fact]
        public void TheOptionsLanguageButtonSwitchesTheScreensToTheNextLanguageKeptAfterARestart()
        {
            Tap("btn_options");
            Tap("btn_change_language");
            // One tap moves from the starting language to German. The title shows the open screen
            // was re-texted at once, and the restart below shows the choice was saved.
            Assert.Contains("[btn_change_language] Deutsch\n", GameHost.Screen());
            Assert.Contains("lbl_title: OPTIONEN\n", GameHost.Screen());
            Assert.True(GameHost.Start());
            Assert.Contains("[btn_moregames] Mehr Spiele\n", GameHost.Screen());

            // Three more taps pass through Russian and Japanese and wrap back to English, so the
            // cycle has four languages.
            Tap("btn_options");
            Tap("btn_change_language");
            Assert.Contains("lbl_title: НАСТРОЙКИ\n", GameHost.Screen());
            Tap("btn_change_language");
            Assert.Contains("lbl_title: オプション\n", GameHost.Screen());
            Tap("btn_change_language");
            Assert.Contains("lbl_title: OPTIONS\n", GameHost.Screen());
        }

        [Fact]
        public void MapIsBoughtOnlyWithEnoughCash()
        {
            // The first tap opens the garage and the second drives, which opens the map list.
            Tap("btn_play");
            Tap("btn_play");
            Tap("MapItemGUI_city/btn_bgr");
            // With the starting cash the city map can't be bought: the not-enough-money popup
            // appears and the map stays locked.
            Assert.StartsWith("== NotEnoughMoneyGUI ==", GameHost.Screen());
            Assert.False(Map.GetMap(Map.eMapId.city).IsUnlocked);
            Tap("btn_ok");

            // 15001 leaves exactly 1 after the purchase, which fixes the city's price at 15000 and
            // shows the cash was taken once.
            player.Cash = 15001;
            Tap("MapItemGUI_city/btn_bgr");
            Assert.True(Map.GetMap(Map.eMapId.city).IsUnlocked);
            Assert.Equal(1, player.Cash);
            Tap("btn_cancel");  // the share offer
            Assert.StartsWith("== MapGUI ==", GameHost.Screen());
            // The bought map no longer shows its 15,000 price on the map list.
            Assert.DoesNotContain("15,000", GameHost.Screen());
        }

        [Fact]
        public void MusicBloodAndControlsSetInTheOptionsAreKeptAfterARestart()
        {
            Tap("btn_options");
            // Each tap changes a setting. After the restart, both the options screen and the
            // player object must show music off, blood off and tilt control.
            Tap("btn_music_on");
            Tap("btn_blood_on");
            Tap("btn_control_tilt");
            Assert.True(GameHost.Start());
            Tap("btn_options");
            string screen = GameHost.Screen();
            Assert.Contains("[btn_music_off]", screen);
            Assert.Contains("[btn_blood_off]", screen);
            Assert.Contains("[btn_control_tilt_selected]", screen);
            Assert.False(player.IsBloodEnabled);
            Assert.Equal(GfxSettings.eControl.tilt, player.Control);
        }

        [Fact]
        public void AConnectedControllerMovesTheHighlightAndPressesTheHighlightedButton()
        {
            GameHost.Key("RightArrow");
            Assert.DoesNotContain("<- highlighted", GameHost.Screen());   // no controller yet
            // Connecting a controller highlights btn_play straight away. RightArrow then moves the
            // highlight to btn_options, and Return presses it.
            GameHost.Execute("controller on");
            Assert.Contains("[btn_play]  <- highlighted", GameHost.Screen());
            GameHost.Key("RightArrow");
            Assert.Contains("[btn_options]  <- highlighted", GameHost.Screen());
            GameHost.Key("Return");
            Assert.Contains("== OptionsGUI ==", GameHost.Screen());

            // in the garage the arrows wait for the shown Drive tutorial, not for the buy arrow on the hidden buy button
            GameHost.Key("Escape");
            Tap("btn_play");
            GameHost.Key("RightArrow");
            // The first RightArrow in the garage must land on the Drive button, where the tutorial
            // arrow is shown.
            Assert.Contains("[btn_play] Drive  <- highlighted", GameHost.Screen());
            GameHost.Key("Return");
            Tap("btn_back");
            // After the tutorial is finished with Return and the player goes back, some button is
            // still highlighted, but no longer the Drive button.
            GameHost.Key("RightArrow");
            Assert.DoesNotContain("[btn_play] Drive  <- highlighted", GameHost.Screen());
            Assert.Contains("<- highlighted", GameHost.Screen());
        }

        [Fact]
        public void TheControllerSkipsTheEarlyUnlockHiddenWithTheLockOfAnOwnedCar()
        {
            DriveToResults();
            GameHost.Wait(10);
            Tap("btn_garage");
            // Cash is noted so the test can show that Return bought nothing.
            int cash = player.Cash;
            GameHost.Execute("controller on");
            // Four LeftArrows must end on btn_left, passing over the hidden early-unlock button.
            // Pressing Return there must leave the cash and the single owned vehicle unchanged.
            for (int i = 0; i < 4; i++) GameHost.Key("LeftArrow");
            Assert.Contains("[btn_left]  <- highlighted", GameHost.Screen());
            GameHost.Key("Return");
            Assert.Equal(cash, player.Cash);
            Assert.Single(player.ownedVehicles);
        }
    }
}
