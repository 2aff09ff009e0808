using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>A run on the desert map, started from its start screen's Drive button.</summary>
    public class RunTests : HostTest
    {
        static GameMode game { get { return Gamelogic.GameMode(); } }

        static void Drive()
        {
            // The in-run tutorials (which pause the run) were seen.
            player.IngameTutorialStart = player.IngameTutorialSteering = player.IngameTutorialCrash = player.IngameTutorialBeastMode = true;
            OpenDesertStartScreen();
            Tap("btn_start");
        }

        // A road object placed as RoadObjectGenerator places one, the given way ahead of the car.
        static RoadObject Place(RoadObject.eType type, float ahead)
        {
            GameObject g = new GameObject(type.ToString());
            g.SetActive(false);
            g.AddComponent<CapsuleCollider>();
            RoadObject ro = g.AddComponent<RoadObject>();
            ro.type = type;
            g.SetActive(true);
            if (ro.zombie != null) game.roadObjectGenerator.zombieList.Add(ro);
            ro.Activate();
            ro.transform.position = game.vehicle.transform.position + new Vector3(0, 0, ahead);
            ro.LateActivate();
            return ro;
        }

        static RoadObject Zombie(float ahead) { return Place(RoadObject.eType.zombie_normal, ahead); }

        // The car drives into it: the engine tells both of the contact.
        static void RunOver(RoadObject ro)
        {
            ro.SendMessage("OnTriggerEnter", game.vehicle.GetComponent<CapsuleCollider>());
            game.vehicle.SendMessage("OnTriggerEnter", ro._collider);
        }

        static void Hit(RoadObject.eType type) { RunOver(Place(type, 3)); }

        static void WaitForDeath()
        {
            for (int i = 0; i < 6000 && game.vehicle.GetAlive; i++) Engine.Frame();
        }

        [Fact]
        public void ARunOutOfFuelEndsOnTheResultsWithItsDistanceAndScore()
        {
            Drive();
            GameHost.Wait(30);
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
            // 5 points a metre, plus 5% at level 1.
            Assert.InRange(player.HiScore, distance * 5.25f - 1, distance * 5.25f + 6);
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

            player.Control = GfxSettings.eControl.tilt;
            Input.SimulateAcceleration(new Vector3(-0.5f, 0, -1));
            GameHost.Wait(4);
            Assert.InRange(game.vehicle.transform.position.x, -6f, -5f);
        }

        [Fact]
        public void PickupsRefuelRepairBoostAndPayCoins()
        {
            Drive();
            GameHost.Wait(20);
            float fuel = game.vehicle.Fuel;
            Hit(RoadObject.eType.powerup_fuel);
            Assert.Equal(fuel + 30, game.vehicle.Fuel, 0.01f);   // 30% of the tank
            Hit(RoadObject.eType.roadblock_brick);
            Assert.Equal(85f, game.vehicle.Life);
            Hit(RoadObject.eType.powerup_repairkit);
            Assert.Equal(100f, game.vehicle.Life);   // 25% of the armour, up to full
            Hit(RoadObject.eType.powerup_nitro);
            Hit(RoadObject.eType.powerup_nitro);
            Hit(RoadObject.eType.roadblock_brick);   // in beast mode
            Assert.Equal(100f, game.vehicle.Life);
            Hit(RoadObject.eType.powerup_coin);

            GameHost.Wait(60);
            Tap("btn_continue");
            GameHost.Wait(10);
            Assert.Contains("lbl_cash_coinpickup_value: 5", GameHost.Screen());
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

        [Fact]
        public void ZombiesShotByTheWeaponCountAsKillsInACombo()
        {
            player.RefreshUnlockedWeapons();
            player.SelectedWeaponID = Weapon.eWeaponID.MachineGun;
            Drive();
            GameHost.Wait(1.5f);
            // The opening jump lands on the road.
            GameObject road = new GameObject("road");
            road.tag = "Floor";
            game.vehicle.SendMessage("OnCollisionEnter", new Collision { collider = road.AddComponent<BoxCollider>(), relativeVelocity = new Vector3(0, -5, 10) });

            RoadObject first = Zombie(40);
            GameHost.Wait(0.5f);
            Assert.False(first.isActive);
            RoadObject second = Zombie(40);
            GameHost.Wait(0.5f);
            Assert.False(second.isActive);
            Assert.Contains("lbl_combo_val: X2", GameHost.Screen());

            GameHost.Wait(60);
            string screen = GameHost.Screen();
            Assert.Contains("lbl_kills_value: 2", screen);
            Assert.Contains("lbl_comboMax_value: 2", screen);
            Assert.Equal(2, player.ZombiesKilled);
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
            GameHost.Wait(2);
            float z0 = game.vehicle.transform.position.z;
            int score0 = game.GetScore();
            RunOver(Zombie(5));
            GameHost.Wait(1);
            RunOver(Zombie(5));
            Assert.Contains("lbl_combo_val: X2", GameHost.Screen());

            GameHost.Wait(GameMode.COMBO_DEADTIME + 1.5f);
            Assert.False(CGame.menuLayer.hud.go_combo_comp.activeSelf);
            // Distance at 5.25 points a metre, and the two kills: 100 and 105 points, plus 5% at level 1.
            float banked = game.GetScore() - score0 - (game.vehicle.transform.position.z - z0) * 5.25f;
            Assert.InRange(banked, 215.25f - 2, 215.25f + 2);
            RunOver(Zombie(5));
            Assert.Contains("lbl_combo_val: X1", GameHost.Screen());
        }

        [Fact]
        public void TheEngineRunsAgainInARunRestartedFromThePauseMenu()
        {
            Drive();
            GameHost.Wait(2);
            Tap("btn_pause");
            Tap("btn_restart");
            GameHost.Wait(1);
            AudioSource engine = game.vehicle.vPhysics.vSound.engineSource;
            engine.clip = new AudioClip { name = "engine" };
            Tap("btn_start");
            Assert.True(engine.isPlaying);
        }
    }
}
