using System.Collections.Generic;
using ObmeRix;
using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    // J45: the player's drone.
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
            Assert.InRange(Vector2.Distance(drone.position, player.DronePoint.position), 0f, 1f);

            Input.SetKey(KeyCode.RightArrow, true);
            Step(60);
            Input.SetKey(KeyCode.RightArrow, false);
            Step(30);
            Assert.InRange(Vector2.Distance(drone.position, player.DronePoint.position), 0f, 1f);

            GameApp.data.drone.Deselect(BitConvert.Enum32ToInt(CharacterNames.Bit));
            Step(2);
            Assert.Null(player.droneSystem.MyDrone);
            Assert.False(drone.gameObject.activeSelf);
        }

        // The sub machine gun drone finds the monster near the player (its detect circle) and its pattern attacks it: the
        // Attack clip's event hits it (2) again and again.
        [Fact]
        public void GunDroneShootsTheMonsterNearThePlayer()
        {
            PlayerCharacter player = StartStageWithDrone(CharacterNames.SubMachineGunDrone);
            DroneCharacter drone = player.droneSystem.MyDrone;
            List<XDamage> hits = Listen<XDamage>(GlobalEventType.MONSTER_CHARACTER_DAMAGED);

            MonsterCharacter monster = SpawnMonster(CharacterNames.RedHairRat, player.position + new Vector3(2f, 1f, 0f));
            monster.MyVital.health.SetMaxAndCurrentValue(100);
            StepWhile(120, () => hits.Count < 3);

            Assert.Same(monster.MyVital, drone.TargetVital);
            Assert.Equal(3, hits.Count);
            Assert.All(hits, hit => Assert.Same(drone, hit.Attacker));
            Assert.Equal(94, monster.MyVital.CurrentHealth);
        }

        // The drone bought and selected, then the stage started with the player (and his drone) in it.
        private static PlayerCharacter StartStageWithDrone(CharacterNames drone)
        {
            GameApp.data.drone.Add(drone);
            GameApp.data.drone.Select(drone);
            PlayerCharacter player = StartStage();
            Step(150);
            return player;
        }
    }
}
