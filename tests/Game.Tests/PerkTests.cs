using Xunit;

namespace Game.Tests
{
    /// <summary>The perks on the desert map's start screen.</summary>
    public class PerkTests : HostTest
    {
        [Fact]
        public void APerkIsPaidWhileSelectedFromItsLevelOnAndADeselectionIsKept()
        {
            OpenDesertStartScreen();
            Assert.Contains("[perkGUIPrefab/btn_bgr_inactive#5]", GameHost.Screen());   // level 1: all five locked
            Assert.DoesNotContain("[perkGUIPrefab/btn_bgr]", GameHost.Screen());

            player.Level = 5;   // where the first one, instant beast (200), unlocks
            player.Cash = 1000;
            Assert.True(GameHost.Start());
            OpenDesertStartScreen();
            Assert.Contains("[perkGUIPrefab/btn_bgr_inactive#4]", GameHost.Screen());
            Tap("perkGUIPrefab/btn_bgr");
            Assert.Equal(800, player.Cash);
            Tap("perkGUIPrefab/btn_bgr");
            Assert.Equal(1000, player.Cash);

            GameHost.Execute("quit");
            Assert.True(GameHost.Start());
            OpenDesertStartScreen();
            Assert.Equal(1000, player.Cash);   // not selected, not charged again
            Tap("perkGUIPrefab/btn_bgr");
            Assert.Equal(800, player.Cash);
            Tap("btn_garage");   // no run: the price comes back
            Assert.Equal(1000, player.Cash);
        }
    }
}
