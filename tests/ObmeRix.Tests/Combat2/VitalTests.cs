using UnityEngine;
using Xunit;

namespace ObmeRix.Tests
{
    public class VitalTests : Combat2Test
    {
        [Fact]
        public void FallingOutOfTheWorldKillsThePlayerWhoIsDespawnedWhenTheDeadStateStarts()
        {
            StartStage();
            Listen(GlobalEventType.PLAYER_CHARACTER_DIED, GlobalEventType.PLAYER_CHARACTER_DESPAWNED);
            Player.position = new Vector3(0f, GameDefine.DEFAULT_PHYSICS_MIN_POSITION_Y - 1f, 0f);
            Step(2);

            Assert.Equal(0, Player.MyVital.CurrentHealth);
            Assert.True(Player.IsDied);
            Assert.Equal(new[] { GlobalEventType.PLAYER_CHARACTER_DIED }, Events);
            Assert.True(Player.characterAnimator.CheckPlayingAnimation(PlayingAnimationStates.Suicide));
            Assert.False(Player.MyVital.vitalCollider.boxCollider2D.enabled);
            Assert.Equal(0, Player.MyVital.gameObject.layer);

            // The suicide clip ends in the Dead state, which despawns the character.
            Player.characterAnimator.Animator.Play("Dead");
            Step(1);
            StateEnter(Player.characterAnimator);
            Step(2);
            Assert.Null(CharacterManager.playerCharacter);
            Assert.False(Player.gameObject.activeSelf);
            Assert.Equal(GlobalEventType.PLAYER_CHARACTER_DESPAWNED, Events[1]);
        }
    }
}
