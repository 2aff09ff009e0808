using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>A run on the desert map, started from its start screen's Drive button.</summary>
    public class RunTests : HostTest
    {
        static GameMode game { get { return Gamelogic.GameMode(); } }

        // A road object from the generator's pool, put the given way ahead of the car as the generator puts one.
        static RoadObject Place(RoadObject.eType type, float ahead)
        {
            RoadObject ro = System.Array.Find(game.roadObjectGenerator.GetComponentsInChildren<RoadObject>(true), r => r.type == type && !r.isActive);
            ro.Activate();
            ro.transform.position = game.vehicle.transform.position + new Vector3(0, 0, ahead);
            ro.LateActivate();
            ro.ActivateCollider();
            return ro;
        }

        // The car drives into one and the engine tells both of the contact; a roadblock left standing goes back to the pool.
        static void Hit(RoadObject.eType type)
        {
            RoadObject ro = Place(type, 4);
            for (int i = 0; i < 120 && ro.isActive && ro.transform.position.z > game.vehicle.transform.position.z; i++) Engine.Frame();
            if (ro.isActive) ro.Deactivate();
        }

        static void WaitForDeath()
        {
            for (int i = 0; i < 6000 && game.vehicle.GetAlive; i++) Engine.Frame();
        }

        [Fact]
        public void ARunLandsMeetsTheRoadObjectsAndEndsOutOfFuelOnTheResults()
        {
            Drive();
            GameHost.Wait(3);
            Assert.True(game.vehicle.vPhysics.isGrounded, "the car did not land after its opening jump");
            Assert.Equal(0f, game.vehicle.transform.position.y);
            GameHost.Wait(27);
            Assert.True(game.vehicle.GetAlive);
            Assert.Contains("== HUD ==", GameHost.Screen());
            Assert.InRange(game.vehicle.Fuel, 1f, 99f);

            GameHost.Wait(30);
            string screen = GameHost.Screen();
            Assert.Equal(0f, game.vehicle.Fuel);
            Assert.Equal(GameMode.eDeathType.out_of_fuel, game.deathType);
            Assert.Contains("== Results1GUI ==", screen);
            Assert.DoesNotContain("== HUD ==", screen);
            int distance = player.DistanceRecord;
            Assert.True(distance > 500, "distance " + distance);
            Assert.Equal(distance, player.DrivenDistance);
            Assert.Contains("lbl_distance_value: " + (distance / 1000f).ToString("0.00") + " km", screen);
            // The zombies that the generator put on the road, run over.
            Assert.True(player.ZombiesKilled > 5, "kills " + player.ZombiesKilled);
            Assert.Contains("lbl_kills_value: " + player.ZombiesKilled, screen);
            // 5 points a metre, plus 5% at level 1, and the kills on top.
            Assert.True(player.HiScore > distance * 5.25f + Zombie.KILL_SCORE * player.ZombiesKilled, "score " + player.HiScore);
        }

        [Fact]
        public void TheCarSteersToTheTouchedSideOrTheTiltWithinTheRoad()
        {
            Drive();
            GameHost.Wait(2);
            GameHost.Touch(100, 300);
            GameHost.Wait(1);
            Assert.InRange(game.vehicle.transform.position.x, -5.9f, -1f);
            GameHost.Release();
            GameHost.Touch(900, 300);
            GameHost.Wait(3);
            Assert.InRange(game.vehicle.transform.position.x, 5f, 6f);   // 6: the road's half width
            GameHost.Release();

            // Tilt control, chosen in the options of the pause menu: the device tilted to the left.
            Tap("btn_pause"); Tap("btn_options"); Tap("btn_control_tilt"); Tap("btn_back"); Tap("btn_back");
            Assert.Equal(GfxSettings.eControl.tilt, player.Control);
            GameHost.Execute("tilt -0.5");
            GameHost.Wait(4);
            Assert.InRange(game.vehicle.transform.position.x, -6f, -5f);
        }

        [Fact]
        public void PickupsRefuelRepairAndBoost()
        {
            Drive();
            GameHost.Wait(20);
            float fuel = game.vehicle.Fuel;
            Hit(RoadObject.eType.powerup_fuel);
            Assert.InRange(game.vehicle.Fuel, fuel + 29, fuel + 30);   // 30% of the tank, less what the frames burnt
            Hit(RoadObject.eType.roadblock_brick);
            Assert.Equal(85f, game.vehicle.Life);
            Hit(RoadObject.eType.powerup_repairkit);
            Assert.Equal(100f, game.vehicle.Life);   // 25% of the armour, up to full
            Hit(RoadObject.eType.powerup_nitro);
            Hit(RoadObject.eType.powerup_nitro);
            Hit(RoadObject.eType.roadblock_brick);   // in beast mode
            Assert.Equal(100f, game.vehicle.Life);
        }

        [Fact]
        public void RoadblocksWearTheArmourDownToACrashAndARepairRevive()
        {
            player.Cash = 500;
            Drive();
            GameHost.Wait(2);
            for (int i = 0; i < 6; i++) Hit(RoadObject.eType.roadblock_brick);
            Assert.Equal(10f, game.vehicle.Life);
            Assert.True(game.vehicle.GetAlive);
            Hit(RoadObject.eType.roadblock_brick);
            Assert.False(game.vehicle.GetAlive);
            GameHost.Wait(1);
            string screen = GameHost.Screen();
            Assert.Contains("[btn_revive_repair]", screen);
            Assert.DoesNotContain("[btn_revive_refuel]", screen);

            Tap("btn_revive_repair");
            Assert.Equal(0, player.Cash);
            Assert.True(game.vehicle.GetAlive);
            Assert.Equal(100f, game.vehicle.Life);
            GameHost.Wait(5);
            Assert.Equal(GameMode.eState.inprogress, game.State);
        }

        static Weapon Mounted { get { return game.vehicle.GetComponentsInChildren<Weapon>()[0]; } }

        static int Ammo { get { return int.Parse(Regex.Match(GameHost.Screen(), @"lbl_ammo_3: (\d+)").Groups[1].Value); } }

        [Fact]
        public void ANewGamesRunHasTheMachineGunAndTheCardChosenInTheWeaponPopupTheNext()
        {
            Drive();
            Assert.Equal(Weapon.eWeaponID.MachineGun, Mounted.ID);
            Assert.Equal(30, Ammo);
            GameHost.Wait(8);
            Assert.InRange(Ammo, 1, 29);   // fired at the zombies ahead

            Tap("btn_pause");
            Tap("btn_garage");
            GameHost.Wait(2);
            player.Level = 7;   // where the shotgun, the second card, unlocks
            player.Cash = 11500;
            Tap("btn_weapon_select");
            Assert.True(player.HasWeapon(Weapon.eWeaponID.ShotGun));
            Tap("p_WeaponInfoGUI/btn_buy_weapon#1");   // the flamethrower (level 14) unlocked now, at its price
            Assert.True(player.HasWeapon(Weapon.eWeaponID.FlameThrower));
            Assert.Equal(1500, player.Cash);
            Tap("p_WeaponInfoGUI/btn_ammo_buy#2");   // the shotgun's ammo, at its first magazine price
            Assert.Equal(0, player.Cash);
            Tap("p_WeaponInfoGUI/btn_ammo_buy#2");
            Assert.Contains("== NotEnoughMoneyGUI ==", GameHost.Screen());
            Tap("btn_ok");
            Tap("p_WeaponInfoGUI/btn_bgr#2");
            Tap("btn_close");
            Tap("btn_play"); Tap("MapItemGUI_desert/btn_bgr"); Tap("btn_start");
            Assert.Equal(Weapon.eWeaponID.ShotGun, Mounted.ID);
            Assert.Equal(9, Ammo);   // the upgraded magazine
        }

        [Fact]
        public void ARevivePaidFromCashRefuelsAndTheRunGoesOn()
        {
            Drive();
            WaitForDeath();
            GameHost.Wait(1);
            // Too little cash: the not-enough-money popup, the offer waits meanwhile.
            Tap("btn_revive_refuel");
            Assert.Contains("== NotEnoughMoneyGUI ==", GameHost.Screen());
            Assert.False(game.vehicle.GetAlive);
            player.Cash = 600;
            Tap("btn_ok");
            Tap("btn_revive_refuel");

            Assert.Equal(100, player.Cash);
            Assert.True(game.vehicle.GetAlive);
            Assert.InRange(game.vehicle.Fuel, 98f, 100f);   // full, less the settle after the tap
            GameHost.Wait(10);
            Assert.True(game.vehicle.GetAlive);
            Assert.Equal(GameMode.eState.inprogress, game.State);
            Assert.Contains("== HUD ==", GameHost.Screen());
        }

        [Fact]
        public void AComboNotExtendedInTimeIsLostAndItsScoreBanked()
        {
            Drive();
            // Along the road's right edge the car meets none of the first patterns' objects: once the machine gun
            // is out of ammo, no zombie dies any more.
            GameHost.Touch(900, 300);
            for (int i = 0; i < 6000 && CGame.menuLayer.hud.lbl_ammo_3.Text != ""; i++) Engine.Frame();
            GameHost.Wait(1);
            Assert.Contains("lbl_combo_val: X", GameHost.Screen());
            float z0 = game.vehicle.transform.position.z;
            int score0 = game.GetScore();
            int comboScore = int.Parse(Regex.Match(GameHost.Screen(), @"lbl_plusscore: \+([\d,]+)").Groups[1].Value.Replace(",", ""));

            GameHost.Wait(GameMode.COMBO_DEADTIME + 1);   // lost, and its score paid a second later
            Assert.False(CGame.menuLayer.hud.go_combo_comp.activeSelf);
            // Distance at 5.25 points a metre, and the combo's score banked when it was lost.
            float banked = game.GetScore() - score0 - (game.vehicle.transform.position.z - z0) * 5.25f;
            Assert.InRange(banked, comboScore - 3, comboScore + 3);
            Hit(RoadObject.eType.zombie_normal);
            Assert.Contains("lbl_combo_val: X1", GameHost.Screen());

            // A single kill's score, still pending when the next kill comes too late for a combo, is banked too.
            int killScore = int.Parse(Regex.Match(GameHost.Screen(), @"lbl_plusscore: \+([\d,]+)").Groups[1].Value.Replace(",", ""));
            GameHost.Wait(GameMode.COMBO_DEADTIME + 1);
            z0 = game.vehicle.transform.position.z;
            score0 = game.GetScore();
            Hit(RoadObject.eType.zombie_normal);
            GameHost.Wait(1.5f);
            banked = game.GetScore() - score0 - (game.vehicle.transform.position.z - z0) * 5.25f;
            Assert.InRange(banked, killScore - 3, killScore + 3);
        }

        [Fact]
        public void ThePauseMenuResumesRestartsOrGoesToTheGarage()
        {
            Drive();
            GameHost.Wait(2);
            Tap("btn_pause");
            Assert.Equal(GameMode.eState.paused, game.State);
            float z = game.vehicle.transform.position.z;
            GameHost.Wait(1);
            Assert.Equal(z, game.vehicle.transform.position.z);
            Tap("btn_back");   // Resume
            GameHost.Wait(1);
            Assert.Equal(GameMode.eState.inprogress, game.State);
            Assert.True(game.vehicle.transform.position.z > z + 10);

            Tap("btn_pause");
            Tap("btn_restart");
            GameHost.Wait(1);
            Assert.Contains("== StartGameModeGUI ==", GameHost.Screen());
            AudioSource engine = game.vehicle.vPhysics.vSound.engineSource;
            engine.clip = new AudioClip { name = "engine" };
            Tap("btn_start");
            Assert.True(engine.isPlaying);   // the engine runs again in the new run

            GameHost.Wait(2);
            Tap("btn_pause");
            Tap("btn_garage");
            GameHost.Wait(2);
            Assert.StartsWith("== GarageGUI ==", GameHost.Screen());
        }

        // What the game writes to the log while the command runs.
        static string Log(string command)
        {
            var log = new System.IO.StringWriter();
            System.IO.TextWriter error = System.Console.Error;
            System.Console.SetError(log);
            try { GameHost.Execute(command); }
            finally { System.Console.SetError(error); }
            return log.ToString();
        }

        [Fact]
        public void TheHomeButtonPausesTheRunAndSchedulesTheNotificationsAsQuittingDoes()
        {
            Drive();
            GameHost.Wait(2);
            string log = Log("background");
            Assert.Contains("== PauseGUI ==", GameHost.Screen());
            Assert.Equal(GameMode.eState.paused, game.State);
            foreach (int days in new[] { 1, 2, 3 })
                Assert.Contains("Notification in " + days * 86400 + " s: ", log);

            GameHost.Execute("foreground");
            Assert.Contains("Notification in 86400 s: ", Log("quit"));
        }

        [Fact]
        public void ARunWithTheInstantBeastPerkStartsInBeastMode()
        {
            player.Level = 5;   // where the perk unlocks
            player.Cash = 200;
            player.IngameTutorialStart = player.IngameTutorialSteering = player.IngameTutorialBeastMode = true;
            OpenDesertStartScreen();
            Tap("perkGUIPrefab/btn_bgr");
            Tap("btn_start");
            GameHost.Wait(2);
            Assert.True(CGame.menuLayer.hud.fx_nitro.isPlaying);
            Hit(RoadObject.eType.roadblock_brick);   // smashed unharmed
            Assert.Equal(100f, game.vehicle.Life);
        }

        [Fact]
        public void ARoadblockHitStartsTheNoHitDistanceAgain()
        {
            player.Level = 4;   // whose missions hold "drive 1 km without hitting a roadblock"
            Assert.True(GameHost.Start());
            Drive();
            Missions.Mission noHit = Missions.currentMissions[1];
            Assert.Equal(Missions.eMissionType.DontHitRoadObjectForXKMeters, noHit.type);
            while (game.vehicle.transform.position.z < 600) Engine.Frame();
            Hit(RoadObject.eType.roadblock_brick);
            float before = noHit.progress;
            Assert.InRange(before, 0.6f, 0.62f);
            while (game.vehicle.transform.position.z < 1100) Engine.Frame();
            Assert.False(noHit.IsCompleted());
            Assert.Equal(before, noHit.progress);
        }
    }
}
