using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class PlayerCommandTests : Combat2Test
    {
        [Fact]
        public void ArrowsMoveAndFlipZJumpsOnceMoreInTheAir()
        {
            StartStage();
            Vector3 start = Player.position;

            Hold(KeyCode.RightArrow, 30);
            Assert.True(Player.position.x > start.x + 2f);
            Assert.True(Player.FacingRight);

            Hold(KeyCode.LeftArrow, 5);
            Assert.False(Player.FacingRight);

            // Jump: the first press leaves the ground, the second is the one air jump, the third does nothing.
            Player.attackSystem.WeaponAttackOrder.Set(2);
            Input.SetKey(KeyCode.Z, true);
            Step(10);
            Assert.False(Player.collisionController.IsGrounded);
            Assert.Equal(Player.attackSystem.WeaponAttackOrder.min, Player.attackSystem.WeaponAttackOrder.current);
            Input.SetKey(KeyCode.Z, false);
            Step(20);
            float fallingVelocity = Player.physicsController.Velocity.y;
            Press(KeyCode.Z);
            Assert.True(Player.physicsController.Velocity.y > 0f && fallingVelocity < Player.physicsController.Velocity.y);
            Assert.False(Player.abilitySystem.TryAirJump());
            Step(30);
            float velocity = Player.physicsController.Velocity.y;
            Press(KeyCode.Z);
            Assert.True(Player.physicsController.Velocity.y < velocity);

            Step(120);
            Assert.True(Player.collisionController.IsGrounded);
            Assert.True(Player.abilitySystem.TryAirJump());
        }
    }
}
