using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, as the engine's scripts do: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>A fresh engine and an empty save folder for each test.</summary>
    public abstract class EngineTest
    {
        protected EngineTest()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
            Engine.Reset();
        }
    }
}

namespace Game.Tests
{
    /// <summary>The game started as the start command starts it, up to its main menu.</summary>
    public abstract class HostTest : EngineTest
    {
        protected HostTest()
        {
            Xunit.Assert.True(GameHost.Start(), "the main menu did not come up");
        }

        protected static Player player { get { return CGame.Instance.player; } }

        /// <summary>Answers the popups of a first start (what's new, the 18+ check) with OK.</summary>
        protected static void SkipFirstStartPopups()
        {
            while (GameHost.Screen().Contains("== WhatsNewGUI ==") || GameHost.Screen().Contains("== Check18GUI =="))
                Tap("btn_ok");
        }

        /// <summary>From the main menu through the garage and the map list to the desert map's start screen.</summary>
        protected static void OpenDesertStartScreen()
        {
            SkipFirstStartPopups();
            Tap("btn_play"); Tap("btn_play"); Tap("MapItemGUI_desert/btn_bgr");
        }

        /// <summary>From the desert map's start screen into a run, the in-run tutorials (which pause it) seen before.</summary>
        protected static void Drive()
        {
            player.IngameTutorialStart = player.IngameTutorialSteering = player.IngameTutorialCrash = player.IngameTutorialBeastMode
                = player.IngameTutorialCombo = player.IngameTutorialJumper = true;
            OpenDesertStartScreen();
            Tap("btn_start");
        }

        /// <summary>A first run on the desert map until the fuel runs out, past the first results screen to the second.</summary>
        protected static void DriveToResults()
        {
            Drive();
            GameHost.Wait(60);
            Xunit.Assert.Equal(0, player.Cash);
            Tap("btn_continue");
        }

        /// <summary>Taps a visible button; the test fails when there is none or it takes no tap.</summary>
        protected static void Tap(string name)
        {
            Xunit.Assert.True(GameHost.Tap(name), "could not tap " + name + " on:\n" + GameHost.Screen());
        }
    }
}
