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
            GameApp.data.drone.Add(CharacterNames.Bit);
            GameApp.data.drone.Select(CharacterNames.Bit);
            PlayerCharacter player = StartStage();
            Step(150);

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
    }
}
