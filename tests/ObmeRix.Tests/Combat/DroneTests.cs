using System.Collections.Generic;
using ObmeRix;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // The player's drone.
    public class DroneTests : Combat2bTest
    {
        // The selected drone comes with the player (its DroneSystem spawns it) and follows the player's drone point;
        // deselected, it goes.
        [Fact]
        public void SelectedDroneSpawnsWithThePlayerFollowsItAndGoesWhenDeselected()
        {
            PlayerCharacter player = StartStageWithDrone(CharacterNames.Bit);
            DroneCharacter drone = player.droneSystem.MyDrone;
            Assert.NotNull(drone);
            Assert.Same(player, drone.Owner);
            Assert.Equal(CharacterTypes.Drone, drone.Type);
            // The drone is within 1 unit of the drone point.
            Assert.InRange(Vector2.Distance(drone.position, player.DronePoint.position), 0f, 1f);

            Input.SetKey(KeyCode.RightArrow, true);
            // 60 frames of walking, then 30 more for the drone to catch up with the point.
            Step(60);
            Input.SetKey(KeyCode.RightArrow, false);
            Step(30);
            Assert.InRange(Vector2.Distance(drone.position, player.DronePoint.position), 0f, 1f);

            GameApp.data.drone.Deselect(BitConvert.Enum32ToInt(CharacterNames.Bit));
            Step(2);
            Assert.Null(player.droneSystem.MyDrone);
            // The held drone object stays, inactive.
            Assert.False(drone.gameObject.activeSelf);
        }

        // The attack drones (the sub machine gun drone, 2 a hit; the red drone, 3) find the monster near the player (their
        // detect circle) and their pattern attacks it: the Attack clip's event hits it again and again.
        [Theory]
        [InlineData(CharacterNames.SubMachineGunDrone, 3)]
        [InlineData(CharacterNames.RedDrone, 2)]
        public void AttackDroneShootsTheMonsterNearThePlayer(CharacterNames droneName, int hitCount)
        {
            PlayerCharacter player = StartStageWithDrone(droneName);
            DroneCharacter drone = player.droneSystem.MyDrone;
            List<XDamage> hits = Listen<XDamage>(GlobalEventType.MONSTER_CHARACTER_DAMAGED);

            // 2 right and 1 up of the player, inside the drone's detect circle.
            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, player.position + new Vector3(2f, 1f, 0f));
            // 100 health, so the 6 damage doesn't kill it and the count stops at hitCount.
            monster.MyVital.health.SetMaxAndCurrentValue(100);
            StepWhile(180, () => hits.Count < hitCount);

            Assert.Same(monster.MyVital, drone.TargetVital);
            Assert.Equal(hitCount, hits.Count);
            Assert.All(hits, hit => Assert.Same(drone, hit.Attacker));
            Assert.Equal(94, monster.MyVital.CurrentHealth);
        }

        // A target that falls out of the drone's detect circle (the player walks away from it) is dropped, and the drone
        // looks again: it finds the monster still near the player and shoots it.
        [Fact]
        public void DroneTurnsToTheMonsterStillNearWhenItsTargetFallsBehind()
        {
            PlayerCharacter player = StartStageWithDrone(CharacterNames.RedDrone);
            DroneCharacter drone = player.droneSystem.MyDrone;
            MonsterCharacter ahead = SpawnMonster(CharacterNames.RedHairRat, player.position + new Vector3(3f, 1f, 0f));
            MonsterCharacter behind = SpawnMonster(CharacterNames.RedHairRat, player.position + new Vector3(-4f, 1f, 0f));
            ahead.MyVital.health.SetMaxAndCurrentValue(100);
            behind.MyVital.health.SetMaxAndCurrentValue(100);
            // The behind monster is the target at the start, so walking right is what drops it.
            Assert.Same(behind.MyVital, drone.TargetVital);

            Input.SetKey(KeyCode.RightArrow, true);
            // Walks right only until the drone drops the behind monster, so ahead stays near.
            StepWhile(120, () => drone.TargetVital == behind.MyVital);
            Input.SetKey(KeyCode.RightArrow, false);
            StepWhile(120, () => ahead.MyVital.CurrentHealth == 100);

            Assert.Same(ahead.MyVital, drone.TargetVital);
            // Two RedDrone hits of 3: 100 -> 94.
            Assert.Equal(94, ahead.MyVital.CurrentHealth);
        }

        // The medic drone's target is the player: its pattern heals him (5) when he is hurt, then waits out its cooldown.
        [Fact]
        public void MedicDroneHealsThePlayer()
        {
            PlayerCharacter player = StartStageWithDrone(CharacterNames.MedicDrone);
            // At 50 the player is hurt, so the medic drone's pattern heals.
            player.MyVital.health.SetCurrentValue(50);
            int before = player.MyVital.CurrentHealth;
            // Up to 330 frames for the heal to land.
            StepWhile(330, () => player.MyVital.CurrentHealth == before);

            Assert.Same(player.MyVital, player.droneSystem.MyDrone.TargetVital);
            // One heal of 5: 50 -> 55.
            Assert.Equal(55, player.MyVital.CurrentHealth);
        }

        // The drone bought and selected, then the stage started with the player (and his drone) in it.
        private static PlayerCharacter StartStageWithDrone(CharacterNames drone)
        {
            GameApp.data.drone.Add(drone);
            // The drone has to be bought and selected before the stage starts, since the
            // DroneSystem spawns it with the player.
            GameApp.data.drone.Select(drone);
            PlayerCharacter player = StartStage();
            // 150 frames for the 2 s input lock and the drone's arrival.
            Step(150);
            return player;
        }
    }
}
