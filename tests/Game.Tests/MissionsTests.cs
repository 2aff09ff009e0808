/*
 * Drives the static Missions class straight through OnEvent, EndRun and currentMap, with no
 * screens. It watches completion both through the OnMissionCompleted event and through each
 * mission's state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MissionsTests : EngineTest
    {
        [Fact]
        public void EventsOfARunCompleteAMissionOnceAndRaiseTheEvent()
        {
            Missions.InitMissionsForLevel(3);   // FireBullets 25, ReachScore 4000, RefuelAfterDeath 1
            List<Missions.Mission> completed = new List<Missions.Mission>();
            System.Action<Missions.Mission> handler = m => completed.Add(m);
            // The handler is removed in the finally block, so it does not stay on the static event
            // for later tests.
            Missions.OnMissionCompleted += handler;
            try
            {
                // 30 shots pass the 25 needed, yet the event is raised only once.
                for (int i = 0; i < 30; i++)
                    Missions.OnEvent(Missions.eMissionType.FireBullets, 1);
                // 3000 before EndRun and 3000 after it never reach 4000 within one run.
                Missions.OnEvent(Missions.eMissionType.ReachScore, 3000);
                Missions.EndRun();
                Missions.OnEvent(Missions.eMissionType.ReachScore, 3000);
            }
            finally { Missions.OnMissionCompleted -= handler; }

            Assert.Single(completed);
            Assert.Equal(Missions.eMissionType.FireBullets, completed[0].type);
            Assert.True(Missions.currentMissions[0].IsCompleted());
            Assert.False(Missions.currentMissions[1].IsCompleted());   // a score is reached within one run
            Assert.False(Missions.IsAllCompleted());
        }

        [Fact]
        public void MapMissionsCountOnlyOnTheirMap()
        {
            Missions.InitMissionsForLevel(2);   // PlayOnMap desert 3
            Missions.currentMap = Map.eMapId.city;
            // While the map is the city, the PlayOnMap event is not counted.
            Missions.OnEvent(Missions.eMissionType.PlayOnMap, 1);
            Missions.currentMap = Map.eMapId.desert;
            Missions.OnEvent(Missions.eMissionType.PlayOnMap, 1);
            // Progress here is a count: only the desert event adds 1 of 3.
            Assert.Equal(1f, Missions.currentMissions[0].progress);
        }
    }
}
